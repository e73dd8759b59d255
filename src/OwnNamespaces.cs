// The game's own namespaces that files here name in `using` lines while the code they held is not part of these scripts.
namespace DORROLIXNetwork { }
namespace ElvaNia { }
namespace QuameVio { }
namespace Books2.Battle { }
namespace Elysia { }
namespace BattleDecalSystem { }
namespace BattleCanvas { }
namespace AutoBattleSystem { }
namespace Assets.Scripts.UI.Extensions { }

// Stand-in for outside products that the game's files only name in `using` lines and use nothing from:
// ArabicSupport, Racing Game Starter Kit (RGSK), Full Inspector, Coffee's UIEffect, TextMesh Pro and Dark Tonic's Master Audio.
namespace ArabicSupport { }
namespace RGSK { }
namespace FullInspector { }
namespace Coffee.UIEffects { }
namespace TMPro { }
namespace DarkTonic.MasterAudio { }

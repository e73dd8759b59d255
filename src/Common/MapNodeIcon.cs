/// <summary>
/// Names sixteen map node icon kinds, each with an explicit integer from 0 to 15, so reordering
/// members leaves their values unchanged.
/// </summary>
public enum MapNodeIcon
{
    CASTLE = 0,
    CATACOMB = 1,
    CAVE = 2,
    CITY = 3,
    DESTROYEDCITY = 4,
    FOREST = 5,
    GREENFIELD = 6,
    HIGHWALL = 7,
    MOUNTAIN = 8,
    RUIN = 9,
    SNOW = 10,
    SWAMP = 11,
    UNDERGROUND = 12,
    WASTELAND = 13,
    CAPITAL = 14,
    FINAL = 15,
}

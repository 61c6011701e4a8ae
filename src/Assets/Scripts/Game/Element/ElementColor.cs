// NONE lets ElementCreator pick a colour; 1..6 are the colour numbers of the level files (ELEMENT_01..ELEMENT_06).
public enum ElementColor
{
    NONE = 0,
    RED = 1,
    BLUE = 2,
    ORANGE = 3,
    PURPLE = 4,
    GREEN = 5,
    YELLOW = 6,
}

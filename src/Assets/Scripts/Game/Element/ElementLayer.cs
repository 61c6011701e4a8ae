// Ordered from the bottom up: GridView stacks a layer per value.
public enum ElementLayer
{
    SUBSTATE = 0,
    TOP = 1,
}

/// <summary>
/// Kinds of Bezier curve: quadratic, cubic, higher order, or firefly.
/// </summary>
public enum BezierType
{
    QUADRATIC,
    CUBIC,
    HIGHER_ORDER,
    FIREFLY,
}

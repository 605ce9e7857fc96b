/// <summary>
/// Two numbers (a size or an offset in pixels) kept free of the engine's types.
/// </summary>
public struct Vec2
{
    /// <summary>
    /// readonly stops zero from being changed in place.
    /// </summary>
    public static readonly Vec2 zero = new Vec2(0f, 0f);

    public float x;
    public float y;

    public Vec2(float x, float y)
    {
        this.x = x;
        this.y = y;
    }
}

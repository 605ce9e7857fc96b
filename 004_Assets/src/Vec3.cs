/// <summary>
/// Three numbers (a position, offset or colour) kept free of the engine's types.
/// </summary>
public struct Vec3
{
    public static readonly Vec3 zero = new Vec3(0f, 0f, 0f);
    /// <summary>
    /// readonly stops zero and one from being changed in place.
    /// </summary>
    public static readonly Vec3 one = new Vec3(1f, 1f, 1f);

    public float x;
    public float y;
    public float z;

    public Vec3(float x, float y, float z)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }
}

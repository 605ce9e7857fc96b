// The kind of graph a world map position belongs to (set in the scene on GraphPositionHolder; no kinds are named in the code).
public enum GraphType
{
}

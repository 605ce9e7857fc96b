/// <summary>
/// Map prop placement; position, y rotation and scale are kept as strings.
/// </summary>
public class ParsedDynamicMapElement
{
    public string type;

    public string x;
    public string y;
    public string z;

    public string rotation_y;
    public string scale;
}

/*
 * Converts a raw map prop, whose numbers arrive as text, into typed position, rotation and scale
 * values that are exposed only through getters.
 */
using System;
using System.Globalization;
using UnityEngine;
public class NewDynamicMapElement
{
    string _type;
    float _posX;
    float _posY;
    float _posZ;
    float _rotY;
    float _scale;

    public NewDynamicMapElement(NewParsedDynamicMapElement element)
    {
        _type = element.type;
        // Parsing uses the invariant culture and allows exponents and thousands separators, so
        // "1,234.5" gives 1234.5 and "1.5e2" gives 150. A null or unparseable string leaves the
        // field at 0.
        float.TryParse(element.x, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out _posX);
        float.TryParse(element.y, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out _posY);
        float.TryParse(element.z, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out _posZ);
        float.TryParse(element.rotation_y, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out _rotY);
        float.TryParse(element.scale, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out _scale);
    }

    public string Type
    {
        get { return _type; }
    }
    public float PosX
    {
        get { return _posX; }
    }
    public float PosY
    {
        get { return _posY; }
    }
    public float PosZ
    {
        get { return _posZ; }
    }
    public float RotY
    {
        get { return _rotY; }
    }
    public float Scale
    {
        get { return _scale; }
    }
}

/// <summary>
/// An effect bundle as parsed from configuration; it declares no fields.
/// </summary>
public class ParsedEffectBundle
{
}

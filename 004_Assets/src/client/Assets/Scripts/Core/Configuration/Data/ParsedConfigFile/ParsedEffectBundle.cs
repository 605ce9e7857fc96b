public class ParsedEffectBundle
{
}

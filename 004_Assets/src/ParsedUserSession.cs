/// <summary>
/// Pairs the parsed user state with the parsed config setup.
/// </summary>
public class ParsedUserSession
{
	public ParsedUserState user;
	public ParsedConfigSetup setup;
}

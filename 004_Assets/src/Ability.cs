// An ability as the configuration file defines it, for the screens: its id and the art package of its icon.
public class Ability
{
    public Ability(ParsedAbility config)
    {
        // Read once at construction. Later edits to the parsed entry do not show here.
        _Id = config.id;
        _ArtPackage = config.artPackage;
    }

    public string _Id { get; private set; }

    public int _ArtPackage { get; private set; }
}

/*
 * Holds one map point of interest built from a parsed config entry. LoadFromConfig copies the ids,
 * maps the config type text to a PointOfInterestType and copies the mission flag.
 * IsMissionDefeated is not set here; it stays false until it is set from outside.
 */
using System;
using HeroUI;

public class PointOfInterest
{
    private string _id;
    private string _shireId;
    private string _artId;
    private PointOfInterestType _type;

    public string Id { get { return _id; } }
    public string ShireId { get { return _shireId; } }
    public string ArtId { get { return _artId; } }
    public PointOfInterestType Type { get { return _type; } }
    public bool HasMission { get; set; }
    public bool IsMissionDefeated { get; set; }

    public void LoadFromConfig(ParsedPointOfInterestConfig config)
    {
        _id = config.id;
        _shireId = config.shire_id;
        _artId = config.art_id;
        _type = PointOfInterestType.Default;
        
        // The type text is lowercased before matching, so "Boss" and "BOSS" both give Boss, and
        // any unlisted text falls to Default. config.type must not be null, since ToLower is
        // called on it.
        switch(config.type.ToLower()){
            
            case "boss":
                _type = PointOfInterestType.Boss;
                break;

            case "harbour":
                _type = PointOfInterestType.Harbour;
                break;

            case "merchant":
                _type = PointOfInterestType.Merchant;
                break;

            case "pvse":
                _type = PointOfInterestType.PVSE;
                break;

            case "gatetopvp":
                _type = PointOfInterestType.GateToPvP;
                break;

            case "skyarch":
                _type = PointOfInterestType.SkyArch;
                break;

            default:
                _type = PointOfInterestType.Default;
                break;

        }
        HasMission = config.has_mission;
    }
}

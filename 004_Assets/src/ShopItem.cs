/*
 * Models a shop chest and its time-windowed availabilities. The constructor copies identity, art,
 * type, category and world-map spots from parsed chest data and starts with an empty availability
 * list, and LoadDetails then fills that list from parsed details. Each ShopItemAvailability holds
 * one cost entry and a from/until window in Unix timestamps. The item uses the first availability
 * whose window contains the current time for its costs and validity. When no window matches,
 * IsValid returns false and _Costs returns null.
 */
using System.Collections.Generic;

public class ShopItemAvailability
{
    public ShopItemAvailability()
    {
    }

    public Dictionary<string, int> _Costs { get; private set; }
    public bool _Substitutable { get; private set; }

    public int _ValidFrom { get; private set; }
    public int _ValidUntil { get; private set; }

    public void LoadFromConfig(ParsedShopItemAvailability availability)
    {
        _Costs = new Dictionary<string, int>();
        if (availability.cost != null && availability.cost.resource != null)
        {
            _Costs[availability.cost.resource] = availability.cost.amount;
            _Substitutable = availability.cost.substitutable;
        }
        else
        {
            // With no cost resource, the map gets a single hardCurrency entry of 0, so _Costs is
            // never empty after loading and the item reads as free.
            _Costs["hardCurrency"] = 0;
            _Substitutable = false;  //Not substitutable, because there is no costs.
        }

        // The @ prefix is needed because from is a C# keyword.
        _ValidFrom = availability.@from;
        _ValidUntil = availability.until;
    }
}

public class ShopItem
{
    private string _id;
    private string _artPackage;
    private List<ShopItemAvailability> _availabilities;
    private bool _substitutable;
    private List<string> _spotsOnWorldMap;

    public ShopItem(ParsedShopChest parsedData)
    {
        _id = parsedData.id;
        _artPackage = parsedData.artPackage;
        // The spots are copied into a new list, so later changes to the parsed array do not reach
        // the item; a null showOnWorldMap throws here.
        _spotsOnWorldMap = new List<string>(parsedData.showOnWorldMap);
        _Type = parsedData.type;
        _Category = parsedData.category;

        _availabilities = new List<ShopItemAvailability>();
        // Computed once from id and type, so loading details later does not change it.
        PlatformAdjustedId = NamingConventions.MetaGameConstants.PlatformAdjustedShopItemId(_id, _Type);
    }

    public string _Id
    {
        get { return _id; }
    }

    public string PlatformAdjustedId { get; private set; }

    public string _ArtPackage
    {
        get { return _artPackage; }
    }

    public Dictionary<string, int> _Costs
    {
        get
        {
            ShopItemAvailability currentAvailability = GetCurrentAvailability();
            return currentAvailability == null ? null : currentAvailability._Costs;
        }
    }

    public bool _Substitutable
    {
        get { return _substitutable; }
    }

    public List<string> _SpotsOnWorldMap
    {
        get { return _spotsOnWorldMap; }
    }

    public string _Type { get; private set; }
    public string _Category { get; private set; }

    public ShopItemAvailability GetCurrentAvailability()
    {
        // Windows are half-open: from 100 until 200 matches at 100 and 199 but not at 200. If
        // windows overlap, the earliest in list order wins.
        double now = TimerController.ConvertToUnixTimestamp(HeroTime.UtcNow);

        foreach (ShopItemAvailability availability in _availabilities)
        {
            if (availability._ValidFrom <= now &&
                availability._ValidUntil > now)
            {
                return availability;
            }
        }

        return null;
    }

    // Checks if there is a new availability after the current one
    public bool HasNextAvailability()
    {
        var current = GetCurrentAvailability();

        if (current != null)
        {
            double currentUntil = current._ValidUntil;
            // Any window starting at or after the current one's end counts, including one that
            // begins exactly when the current window closes; with nothing active the result is
            // false.
            foreach (ShopItemAvailability availability in _availabilities)
            {
                if (availability._ValidFrom >= currentUntil)
                {
                    return true;
                }
            }
        }

        return false;
    }

    public bool IsValid()
    {
        return GetCurrentAvailability() != null;
    }

    public void LoadDetails(ParsedShopItemDetails details)
    {
        if (_availabilities == null)
        {
            _availabilities = new List<ShopItemAvailability>();
        }

        // Clearing first means a repeated LoadDetails replaces the availabilities instead of
        // appending to them.
        _availabilities.Clear();

        foreach (ParsedShopItemAvailability availability in details.availabilities)
        {
            ShopItemAvailability itemAvailability = new ShopItemAvailability();
            itemAvailability.LoadFromConfig(availability);
            _availabilities.Add(itemAvailability);
        }
    }

    public bool IsShownOnWorldMap()
    {
        // True whenever the parsed chest data listed at least one spot.
        return _spotsOnWorldMap.Count > 0;
    }
}

/*
 * Builds an Ability for each parsed ability in the configuration and keeps them by id for lookup.
 * Clear and Destroy both empty the table.
 */
using System.Collections.Generic;

// The abilities of the configuration file, by id.
public class AbilitiesController
{
    private Dictionary<string, Ability> _abilities = new Dictionary<string, Ability>();

    public void LoadAbilities(ParsedAbility[] abilities)
    {
        foreach (ParsedAbility ability in abilities)
        {
            // A repeated id replaces the earlier ability.
            _abilities[ability.id] = new Ability(ability);
        }
    }

    public Ability GetAbility(string id)
    {
        Ability ability;
        // An unknown id leaves the out value null, so null is returned.
        _abilities.TryGetValue(id, out ability);
        return ability;
    }

    public void Clear()
    {
        _abilities.Clear();
    }

    public void Destroy()
    {
        Clear();
    }
}

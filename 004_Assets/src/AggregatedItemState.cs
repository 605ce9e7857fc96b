/*
 * Holds item state in two forms that both implement ParsedItemState. AggregatedItemState groups
 * several item instance ids that share one item id, level, timestamps and evolution, and
 * CloneForId splits one id off into its own state. JsonParsedItemState describes a single item
 * with no ids or key. Its getters for those return null, SetKey discards its argument, and
 * toNewParsedItemState carries only item id and level into a NewParsedItemState.
 */
using System;
using System.Collections.Generic;
using BattleExtension.Configuration;

#region Bandit Statics

public class AggregatedItemState : ParsedItemState
{
    /// <summary>
    /// Instance ids grouped under this state. CloneForId removes from this list, so it must be
    /// non-null before that call.
    /// </summary>
    public List<String> ids;
    public String itemId;
    public Int32 level;
    public Int32 availableAt;
    public Int32 createdAt;
    public ParsedItemState evolution;
    public String key = String.Empty;

    /// <summary>
    /// Moves one id out of this group and into a new state that copies every other field; the
    /// evolution reference is assigned, not cloned. For example, ids {"a","b"} with CloneForId("a")
    /// leaves this state with {"b"} and returns a state with {"a"}. List.Remove drops only the
    /// first match, so a duplicated id stays once in the original.
    /// </summary>
    public AggregatedItemState CloneForId(String id)
    {
        AggregatedItemState cloned = null;
        if (ids.Remove(id))
        {
            cloned = new AggregatedItemState();
            cloned.key = key;
            cloned.ids = new List<string> {id};
            cloned.itemId = itemId;
            cloned.level = level;
            cloned.availableAt = availableAt;
            cloned.createdAt = createdAt;
            cloned.evolution = evolution;
        }
        else
        {
            // An id that is not in the group changes nothing here; only this error is logged.
            DebugLog.Error("Could not remove item '{0}'", id);
        }

        // Null when the id was not found, so callers must check the result before using it.
        return cloned;
    }

    public string GetKey()
    {
        return key;
    }

    public void SetKey(string k)
    {
        key = k;
    }

    public List<string> GetIds()
    {
        return ids;
    }

    public string GetItemId()
    {
        return itemId;
    }

    public int GetLevel()
    {
        return level;
    }

    public int GetAvailableAt()
    {
        return availableAt;
    }

    public int GetCreatedAt()
    {
        return createdAt;
    }

    public ParsedItemState GetEvolution()
    {
        return evolution;
    }

    public void SetLevel(int l)
    {
        level = l;
    }
}

/// <summary>
/// Single parsed item state whose level and timestamps start at -1 until assigned; it has no key or
/// id list, and toNewParsedItemState converts it for NewParsedItemState consumers.
/// </summary>
public class JsonParsedItemState : ParsedItemState
{
    public string itemId = String.Empty;
    public int level = -1;
    public int availableAt = -1;
    public int createdAt = -1;
    public ParsedItemState evolution;

    /// <summary>
    /// Returns null, as does GetIds, so shared code reading either must allow for null from this
    /// type.
    /// </summary>
    public string GetKey()
    {
        return null;
    }

    /// <summary>
    /// Does nothing; the key cannot be stored on this type.
    /// </summary>
    public void SetKey(string k)
    {
    }

    public List<string> GetIds()
    {
        return null;
    }

    public string GetItemId()
    {
        return itemId;
    }

    public int GetLevel()
    {
        return level;
    }

    public int GetAvailableAt()
    {
        return availableAt;
    }

    public int GetCreatedAt()
    {
        return createdAt;
    }

    public ParsedItemState GetEvolution()
    {
        return evolution;
    }

    public void SetLevel(int l)
    {
        level = l;
    }

    /// <summary>
    /// Copies only itemId and level; availableAt, createdAt and evolution are not carried over.
    /// </summary>
    public NewParsedItemState toNewParsedItemState()
    {
        var ret = new NewParsedItemState();
        ret.itemId = GetItemId();
        ret.level = GetLevel();
        return ret;
    }
}

#endregion Status

using NamingConventions;
using Hero.Models;
using System.Collections.Generic;

// The item group that a regiment class can equip in each slot.
public class ClassItemMapElement {
    public Dictionary<ItemSlot, string> ItemTypes = new Dictionary<ItemSlot, string>();
}

public static class ClassItemMapElementExtensions {
    /// <summary>
    /// True only when the item's group matches the group mapped for its slot. The slot must have an
    /// entry, or the indexer throws KeyNotFoundException, here and in GetItemGroup.
    /// </summary>
    public static bool CanEquipItem(this ClassItemMapElement classItemMapElement, Item item) {
        return classItemMapElement.ItemTypes[item._Slot] == item._ItemGroup;
    }

    public static string GetItemGroup(this ClassItemMapElement classItemMapElement, ItemSlot slot) {
        return classItemMapElement.ItemTypes[slot];
    }
}

using NamingConventions;
using Hero.Models;

public static class ClassItemMapElementExtensions {
    public static bool CanEquipItem(this ClassItemMapElement classItemMapElement, Item item) {
        return classItemMapElement.ItemTypes[item._Slot] == item._ItemGroup;
    }

    public static string GetItemGroup(this ClassItemMapElement classItemMapElement, ItemSlot slot) {
        return classItemMapElement.ItemTypes[slot];
    }
}

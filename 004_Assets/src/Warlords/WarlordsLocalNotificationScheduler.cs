/*
 * Holds compile-time string constants: seven achievement identifiers and a package name. Because
 * they are const, their values are copied into any assembly that uses them when it compiles, so
 * changing one requires rebuilding that code.
 */
namespace Warlords {
    public static class GPGSIds {
        public const string achievement_hidden_3 = "YOUR_ACHIEVEMENT_ID_HIDDEN_3";
        public const string achievement_hidden_4 = "YOUR_ACHIEVEMENT_ID_HIDDEN_4";
        public const string achievement_hidden_5 = "YOUR_ACHIEVEMENT_ID_HIDDEN_5";
        public const string achievement_army_commander_i = "YOUR_ACHIEVEMENT_ID_ARMY_COMMANDER_I";
        public const string achievement_hidden_1 = "YOUR_ACHIEVEMENT_ID_HIDDEN_1";
        public const string achievement_grub_stompper = "YOUR_ACHIEVEMENT_ID_GRUB_STOMPPER";
        public const string achievement_hidden_2 = "YOUR_ACHIEVEMENT_ID_HIDDEN_2";
        public const string package_name = "net.norvalin.warlords";
    }
}

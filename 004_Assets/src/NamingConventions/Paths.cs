/*
 * Builds resource path and name strings for localization, configuration, map data, particles,
 * weapons, portraits, regiment illustrations and loading screens. Some paths come from
 * LoadingConstants helpers, while others join a fixed folder prefix with a name or with species,
 * class and head names from Assets. The class is static and holds no state apart from the
 * player-pref key string, so any method can be called at any time.
 */
using System;

using BattleExtension.Enumerations;

namespace NamingConventions
{
    public static class Paths
    {
        // Where we will store the video ads regimen id
        public static string VideoAdsRegimentPlayerPrefPath = "videoads_redeem_regiment_id";
        /// <summary>
        /// A null or empty locale falls back to English; for locale "de" the result is LOCALIZATION
        /// followed by ".de".
        /// </summary>
        public static string BundledLocalization(string locale = null)
        {
            if (String.IsNullOrEmpty(locale))
                return LoadingConstants.LOCALIZATION + ".en";

            return LoadingConstants.LOCALIZATION + "." + locale;
        }

        public static String BundledConfiguration
        {
            get { return LoadingConstants.CONFIGURATION; }
        }

        public static String MapDataPath(String sceneName)
        {
            return LoadingConstants.GetMapData(sceneName);
        }

        public static String MapSpawnDataPath(String sceneName)
        {
            return LoadingConstants.GetMapSpawnData(sceneName);
        }

        public static String MissileParticlePath(String particleName)
        {
            return "Particle/Prefabs/Missiles/" + particleName;
        }

        public static String NormalParticlePath(String particleName)
        {
            return "Particle/Prefabs/Particles/" + particleName;
        }

        public static String TrailParticlePath(String particleName)
        {
            return "Particle/Prefabs/Trails/" + particleName;
        }

        public static String WeaponPath(String weaponName)
        {
            return "Weapons/" + weaponName;
        }

        public static String EnvUnitPath(String envUnitName)
        {
            return LoadingConstants.GetEnvUnitModle(envUnitName);
        }

        /// <summary>
        /// SpecieTypes overload; it gives the same format as the UnitSpecies overload below, e.g. a
        /// species name X yields "UI/Atlases/Battle/Icons/Portraits_X".
        /// </summary>
        public static String PortraitAtlasPath(SpecieTypes species)
        {
            return string.Format("UI/Atlases/Battle/Icons/Portraits_{0}", Assets.SpeciesName(species));
        }

        public static String PortraitAtlasPath(UnitSpecies species)
        {
            return string.Format("UI/Atlases/Battle/Icons/Portraits_{0}", Assets.SpeciesName(species));
        }

        /// <summary>
        /// Gives "Illustrations/Regiment_{species}_{class}_{head}". Both branches for isEnemy add
        /// an empty string, so enemy and friendly regiments get the same path.
        /// </summary>
        public static String RegimentAtlasPath(SpecieTypes species, UnitTypes unitType, Int32 headID, Boolean isEnemy = false)
        {
            return String.Format("Illustrations/Regiment_{0}_{1}_{2}{3}",
                Assets.SpeciesName(species), Assets.ClassName(unitType), Assets.HeadName(headID), isEnemy ? String.Empty : String.Empty);
        }

        /// <summary>
        /// Same format as the overload above, taking the UnitSpecies and UnitType enums instead.
        /// </summary>
        public static String RegimentAtlasPath(UnitSpecies species, UnitType unitType, Int32 headID, Boolean isEnemy = false)
        {
            return String.Format("Illustrations/Regiment_{0}_{1}_{2}{3}",
                Assets.SpeciesName(species), Assets.ClassName(unitType), Assets.HeadName(headID), isEnemy ? String.Empty : String.Empty);
        }

        static public string RegimentGenericAtlasPath()
        {
            return "Illustrations/Regiment_Illustration";
        }

        public static String LoadingScreenPath(String textureId)
        {
            return "LoadingScreens/" + textureId;
        }

        /// <summary>
        /// Uses only the class name, e.g. "Illustrations/Regiment_" plus the ClassName of the unit
        /// type, with no species or head.
        /// </summary>
        public static String RegimentPlaceholderIllustrationAtlasPath(UnitType unitType)
        {
            return "Illustrations/Regiment_" + Assets.ClassName(unitType);
        }

        /// <summary>
        /// Returns a bare sprite name rather than a folder path, unlike the neighbouring methods.
        /// </summary>
        public static string RegimentGenericSprite()
        {
            return "Regiment_Placeholder";
        }

        public static string RegimentGenericTexture()
        {
            return "Illustrations/Regiment_Placeholder_Texture";
        }
    }
}

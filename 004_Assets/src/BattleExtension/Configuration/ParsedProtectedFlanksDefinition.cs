/*
 * Reuses every field and getter of ParsedEvasionDefinition and only overrides the virtual Type, so
 * the same evasion data reports the ProtectedFlanks ability type.
 */
namespace BattleExtension.Configuration {

    using Alsanor.LitJSON;

    using System;



    [Serializable]

    public class ParsedProtectedFlanksDefinition : ParsedEvasionDefinition, IProtectedFlanksDefinition {

        #region IEvasionDefinition implementation


        [JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
        public override BattleExtension.Enumerations.AbilityTypes Type {
            get {
                return BattleExtension.Enumerations.AbilityTypes.ProtectedFlanks;
            }
        }
        #endregion
    }
}

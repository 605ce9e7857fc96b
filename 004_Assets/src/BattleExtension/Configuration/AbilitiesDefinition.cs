/*
 * Holds one optional configuration slot per ability a unit can have, each typed by that ability's
 * definition interface, and can build a copy of any IAbilitiesDefinition. The copy constructor
 * walks every slot. Where the source slot is non-null, it wraps the slot in a new instance of the
 * matching concrete definition class, using that class's own copy constructor; null slots stay
 * null. The unit stat classes call this constructor whenever they take abilities from another
 * stats object, so each copied slot is a separate object from the source's.
 */
using System;
using BattleExtension.Enumerations;

namespace BattleExtension.Configuration{

    [Serializable]
    public class AbilitiesDefinition : IAbilitiesDefinition {

        /// <summary>
        /// Leaves every slot null, so a unit built from this has none of the abilities until a slot
        /// is assigned.
        /// </summary>
        public AbilitiesDefinition(){
            
        }

        /// <summary>
        /// copyFrom must be non-null, because its slots are read without a check. Each slot is
        /// copied on its own: a source with only Nova and Rush set yields a copy with just those
        /// two slots filled and every other slot null.
        /// </summary>
        public AbilitiesDefinition( IAbilitiesDefinition copyFrom ){
            if (copyFrom.Mortar != null) {
                Mortar = new MortarDefinition (copyFrom.Mortar);
            }

            if (copyFrom.ExplodeOnDeath != null) {
                ExplodeOnDeath = new ExplodeOnDeathDefinition (copyFrom.ExplodeOnDeath);
            }

            if( copyFrom.RainOfFire != null ){
                // The plain ability slots, RainOfFire through DualShot, are always rebuilt as
                // AbilityDefinition, whatever concrete class the source slot held.
                RainOfFire = new AbilityDefinition( copyFrom.RainOfFire );
            }

            if( copyFrom.Nova != null ){
                Nova = new AbilityDefinition( copyFrom.Nova );
            }

            if( copyFrom.PushBack != null ){
                PushBack = new AbilityDefinition( copyFrom.PushBack );
            }

            if( copyFrom.LanceDance != null ){
                LanceDance = new AbilityDefinition( copyFrom.LanceDance );
            }

            if( copyFrom.Retribution != null ){
                Retribution = new AbilityDefinition( copyFrom.Retribution );
            }

            if ( copyFrom.BattlefieldControl != null ){
                BattlefieldControl = new AbilityDefinition( copyFrom.BattlefieldControl );
            }

            if( copyFrom.PhysicalAttack != null ){
                PhysicalAttack = new AbilityDefinition( copyFrom.PhysicalAttack );
            }

            if( copyFrom.MagicalAttack != null ){
                MagicalAttack = new AbilityDefinition( copyFrom.MagicalAttack );
            }

            if( copyFrom.DualShot != null ){
                DualShot = new AbilityDefinition( copyFrom.DualShot );
            }

            if( copyFrom.CripplingShot != null ){
                // From here on each slot has its own definition class, whose copy constructor
                // copies that ability's parameters value by value.
                CripplingShot = new CripplingShotDefinition( copyFrom.CripplingShot );
            }

            if( copyFrom.FuriousWhirlwind != null){
                FuriousWhirlwind = new FuriousWhirlwindDefinition(copyFrom.FuriousWhirlwind);
            }

            if( copyFrom.Rush != null){
                Rush = new RushDefinition(copyFrom.Rush);
            }

            if( copyFrom.Evasion != null){
                Evasion = new EvasionDefinition(copyFrom.Evasion);
            }

            if( copyFrom.CounterShock != null){
                // CounterShockDefinition's copy constructor sets Type to CounterShock itself
                // rather than taking it from the source, unlike the neighbouring classes.
                CounterShock = new CounterShockDefinition(copyFrom.CounterShock);
            }

            if( copyFrom.ProtectedFlanks != null){
                ProtectedFlanks = new ProtectedFlanksDefinition(copyFrom.ProtectedFlanks);
            }

            if( copyFrom.LightningAttack != null){
                LightningAttack = new LightningAttackDefinition(copyFrom.LightningAttack);
            }

            if( copyFrom.MonsterSlayer != null){
                MonsterSlayer = new MonsterSlayerDefinition(copyFrom.MonsterSlayer);
            }

            if( copyFrom.Lock != null){
                Lock = new LockDefinition(copyFrom.Lock);
            }

            if( copyFrom.MasterOfPlains != null){
                MasterOfPlains = new MasterOfPlainsDefinition(copyFrom.MasterOfPlains);
            }

            if(copyFrom.HealingPresence!=null){
                HealingPresence = new HealingPresenceDefinition(copyFrom.HealingPresence);
            }

            if(copyFrom.TreeOfHealing!=null){
                TreeOfHealing = new TreeOfHealingDefinition(copyFrom.TreeOfHealing);
            }  
            if(copyFrom.Devour!=null){
                Devour = new DevourDefinition(copyFrom.Devour);
            }
            if(copyFrom.Slam != null){
                Slam = new SlamDefinition(copyFrom.Slam);
            }

            if(copyFrom.DeviousStrike != null){
                DeviousStrike = new DeviousStrikeDefinition(copyFrom.DeviousStrike);
            }
            if(copyFrom.Weakness != null){
                Weakness = new WeaknessDefinition(copyFrom.Weakness);
            }
            if(copyFrom.TreeOfCorruption !=null){
                TreeOfCorruption =  new TreeOfCorruptionDefinition(copyFrom.TreeOfCorruption);
            }
            if(copyFrom.ThickSkin != null){
                ThickSkin = new ThickSkinDefinition(copyFrom.ThickSkin);
            }
            if(copyFrom.DeviousStep != null){
                DeviousStep = new DeviousStepDefinition(copyFrom.DeviousStep);
            }

            if(copyFrom.MagicalAura != null){
                MagicalAura = new MagicalAuraDefinition(copyFrom.MagicalAura);
            }

            if(copyFrom.BloodFrenzy != null){
                BloodFrenzy = new BloodFrenzyDefinition(copyFrom.BloodFrenzy);
            }

            if(copyFrom.TaintingPresence != null){
                // A new ability slot added to the properties below also needs a branch in this
                // constructor, or copies will leave it null without any error.
                TaintingPresence = new TaintingPresenceDefinition(copyFrom.TaintingPresence);
            }
        }

        /// <summary>
        /// Every slot is a nullable reference, and null means the unit lacks that ability; the copy
        /// constructor relies on that meaning when it skips null slots.
        /// </summary>
        public IMortarDefinition Mortar { get; set; }     
        public IExplodeOnDeathDefinition ExplodeOnDeath { get; set; }     
        public IAbilityDefinition RainOfFire { get; set; }

        public IAbilityDefinition Nova { get; set; }

        public IAbilityDefinition PushBack { get; set; }

        public IAbilityDefinition LanceDance { get; set; }

        public IAbilityDefinition Retribution { get; set; }

        public IAbilityDefinition BattlefieldControl { get; set; }
        public IAbilityDefinition PhysicalAttack { get; set; }

        public IAbilityDefinition MagicalAttack { get; set; }

        public IAbilityDefinition DualShot { get; set; }

        /// <summary>
        /// Slots from here down use ability-specific interfaces, so readers get that ability's
        /// extra parameters without casting.
        /// </summary>
        public ICripplingShotDefinition CripplingShot { get; set; }

        public IFuriousWhirlwindDefinition FuriousWhirlwind { get; set; }

        public IRushDefinition Rush { get; set; }

        public IEvasionDefinition Evasion{get; set;}

        public IProtectedFlanksDefinition ProtectedFlanks {get; set;}

        public ICounterShockDefinition CounterShock {get; set;}

        public ILightningAttackDefinition LightningAttack {get; set;}

        public IMonsterSlayerDefinition MonsterSlayer {get; set;}

        public ILockDefinition Lock {get; set;}

        public IMasterOfPlainsDefinition MasterOfPlains {get; set;}

        public IHealingPresenceDefinition HealingPresence {get; set;}

        public ITreeOfHealingDefinition TreeOfHealing {get; set;}

        public IDevourDefinition Devour { get; set; }

        public ISlamDefinition Slam { get; set; }

        public IDeviousStrikeDefinition DeviousStrike { get; set; }

        public IWeaknessDefinition Weakness { get; set; }

        public ITreeOfCorruptionDefinition TreeOfCorruption { get; set; }

        public IThickSkinDefinition ThickSkin { get; set; }

        public IDeviousStepDefinition DeviousStep { get; set; }

        public IMagicalAuraDefinition MagicalAura { get; set; }

        public IBloodFrenzyDefinition BloodFrenzy { get; set; }

        public ITaintingPresenceDefinition TaintingPresence { get; set; }
    }
}

/*
 * Takes a snapshot of another IUnitVisualInfo: the constructor copies each value and collection
 * from the source, and every overridden property returns those copies, so later changes in the
 * source do not show here. The exception is the combined damage predictions, whose dictionaries
 * are stored exactly as returned. Targets and invalid actions are kept as dictionaries keyed by
 * ability–tile pairs and are turned back into enumerable pairs on each read. Combined damage
 * predictions are fetched once for each active ability of the source and afterwards looked up by
 * ability.
 */
using System.Collections.Generic;
using HeroLinq;
using BattleLogic.Abilities;
using BattleLogic.Tiles;
using BattleLogic;
using BattleExtension.Configuration;
using BLTiles = BattleLogic.Tiles;
using BLUnits = BattleLogic.Units;
using BLHeroGame = BattleLogic.BaseHeroGame;

namespace BattleExtension
{
    public class UnitVisualInfo : UnitVisualInfoQuery
    {
        /// <summary>
        /// Filled once in CopyFrom; no member here changes them afterwards.
        /// </summary>
        int residualHP;
        int stackSize;
        float averageDamage;
        bool isHindered;

        List<BuffTypes> buffs;
        List<BattleLogic.Tiles.ITile> movementTiles;
        /// <summary>
        /// Keyed by ability and tile together, so the same ability paired with two tiles gives two
        /// entries.
        /// </summary>
        Dictionary<KeyValuePair<BattleLogic.Abilities.IAbility, BattleLogic.Tiles.ITile>, List<BLTiles.ITargetable>> attackableTargets;
        Dictionary<KeyValuePair<BattleLogic.Abilities.IAbility, BattleLogic.Tiles.ITile>, List<BattleLogic.Abilities.IInvalidAction>> invalidTargets;
        List<BattleLogic.Abilities.IActiveAbility> activeAbilities;
        List<BattleLogic.Abilities.IActiveAbility> allAbilities;
        List<BattleLogic.Abilities.IPassiveAbility> passiveAbilities;
        List<BLUnits.BaseUnit> decimateUnits;
        List<BattleLogic.Tiles.ITile> battlefieldControlTiles;
        List<BLTiles.ITile> zoneOfTerror;

        /// <summary>
        /// Filled only for abilities in the source's ActiveAbilities; any other ability gets the
        /// empty result in GetCombinedDamagePredictionTargets.
        /// </summary>
        Dictionary<IAbility, Dictionary<BLUnits.BaseUnit, DamagePrediction>> combinedDamagePrediction;

        /// <summary>
        /// copyFrom is read only during construction, and no reference to it is kept.
        /// </summary>
        public UnitVisualInfo(IUnitVisualInfo copyFrom, BLHeroGame _game, BLUnits.BaseUnit _unit, IUnitStats _def) : base(_game, _unit, _def)
        {
            CopyFrom(copyFrom);
        }

        public override int StackSize
        {
            get { return stackSize; }
        }

        public override int ResidualHP
        {
            get { return residualHP; }
        }

        public override IEnumerable<BuffTypes> Buffs
        {
            get { return buffs; }
        }

        public override float AverageDamage
        {
            get { return averageDamage; }
        }

        public override IEnumerable<BLTiles.ITile> MovementTiles
        {
            get { return movementTiles; }
        }

        public override IEnumerable<KeyValuePair<KeyValuePair<BattleLogic.Abilities.IAbility, ITile>, IEnumerable<ITargetable>>> AttackableTargets
        {
            get 
            {
	            // Wraps each stored list as an IEnumerable in a new pair on every read; callers
	            // get the stored lists, not fresh copies.
	            return from kvp in attackableTargets
                    select new KeyValuePair<KeyValuePair<BattleLogic.Abilities.IAbility, ITile>, IEnumerable<ITargetable>>(kvp.Key, kvp.Value);
            }
        }

        public override IEnumerable<KeyValuePair<KeyValuePair<BattleLogic.Abilities.IAbility, ITile>, IEnumerable<IInvalidAction>>> InvalidTargets
        {
            get 
            {
                return from kvp in invalidTargets
                    select new KeyValuePair<KeyValuePair<BattleLogic.Abilities.IAbility, ITile>, IEnumerable<IInvalidAction>>(kvp.Key, kvp.Value);
            }
        }

        public override IEnumerable<IActiveAbility> AllAbilities
        {
            get { return allAbilities; }
        }

        public override IEnumerable<IPassiveAbility> PassiveAbilities
        {
            get { return passiveAbilities; }
        }

        public override IEnumerable<IActiveAbility> ActiveAbilities
        {
            get { return activeAbilities; }
        }

        public override IEnumerable<BLUnits.BaseUnit> DecimateUnits
        {
            get { return decimateUnits; }
        }

        public override IEnumerable<BLTiles.ITile> BattlefieldControlTiles
        {
            get { return battlefieldControlTiles; }
        }

        public override Dictionary<BattleLogic.Units.BaseUnit, DamagePrediction> GetCombinedDamagePredictionTargets(IActiveAbility ability)
        {
            Dictionary<BattleLogic.Units.BaseUnit, DamagePrediction> targets;
            // A missing ability yields a new empty dictionary rather than null, so callers can
            // iterate without checks, and filling that dictionary changes nothing stored here.
            if (this.combinedDamagePrediction.TryGetValue(ability, out targets))
                return targets;
            else
                return new Dictionary<BattleLogic.Units.BaseUnit, DamagePrediction>();
        }

        public override IEnumerable<ITile> ZoneOfTerror
        {
            get { return zoneOfTerror; }
        }

        public override bool IsHindered
        {
            get { return isHindered; }
        }

        void CopyFrom(IUnitVisualInfo copyFrom)
        {
            residualHP = copyFrom.ResidualHP;
            stackSize = copyFrom.StackSize;            
            // ToList and ToDictionary give the snapshot its own collections, so later changes to
            // the source's sequences are not seen.
            buffs = copyFrom.Buffs.ToList();

            movementTiles = copyFrom.MovementTiles.ToList();
            // Each target list is copied as well, not just the outer dictionary.
            attackableTargets = copyFrom.AttackableTargets.ToDictionary(t => t.Key, t => t.Value.ToList());
            invalidTargets = copyFrom.InvalidTargets.ToDictionary(t => t.Key, t => t.Value.ToList());          

            activeAbilities = copyFrom.ActiveAbilities.ToList();
            allAbilities = copyFrom.AllAbilities.ToList();
            passiveAbilities = copyFrom.PassiveAbilities.ToList();
            decimateUnits = copyFrom.DecimateUnits.ToList();
            battlefieldControlTiles = copyFrom.BattlefieldControlTiles.ToList();
            averageDamage = copyFrom.AverageDamage;
            zoneOfTerror = copyFrom.ZoneOfTerror.ToList();
            isHindered = copyFrom.IsHindered;

            combinedDamagePrediction = new Dictionary<BattleLogic.Abilities.IAbility, Dictionary<BattleLogic.Units.BaseUnit, DamagePrediction>>();
            // Entries are written with the indexer, so an ability listed twice keeps the last
            // result instead of throwing.
            foreach (BattleLogic.Abilities.IActiveAbility ability in copyFrom.ActiveAbilities)
            {
                Dictionary<BattleLogic.Units.BaseUnit, DamagePrediction> targets = copyFrom.GetCombinedDamagePredictionTargets(ability);
                // The dictionary returned by the source is stored as is, without copying.
                this.combinedDamagePrediction[ability] = targets;
            }
        }
    }
}

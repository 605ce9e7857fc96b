/*
 * Plays back a replay file. Load parses it into Records and starts an iterator over the top-level
 * action entries, and each Play call takes the next entry and turns it back into a
 * TileObjectAction. GetAction dispatches on the entry's type tag, parses the nested JSON into the
 * matching record class, and resolves units and tiles through BattleRunner at the recorded
 * coordinates. Attacks and abilities are not rebuilt directly; they are wrapped in
 * ReplayAttackAction, which asks the runner to generate the real action only when applied.
 * Placements and the definition are not replayed here; callers reach them through GetRecords.
 */
using System.Collections.Generic;
using BattleExtensions.Runner;
using System.IO;
using BattleLogic;
using BattleLogic.Abilities;
using BattleLogic.Actions;
using BattleLogic.Tiles;
using BattleLogic.Units;
using HeroLinq;
using Alsanor.LitJSON;

namespace BattleExtension.Replays
{
    /// <summary>
    /// Defers building an attack or ability action until Apply, so the runner generates it against
    /// the state at that moment. The caster is also passed to the base as the action's source.
    /// </summary>
    public class ReplayAttackAction : TileObjectAction
    {
        private IActiveAbility _ability;
        private BaseUnit _unit;
		private ITile _tile;
        private BattleRunner _runner;

        public ReplayAttackAction(IActiveAbility ability, BaseUnit unit, ITile tile, BattleRunner runner) : base(unit)
        {
            _ability = ability;
            _unit = unit;
            _tile = tile;
            _runner = runner;
        }

        public override void Apply(HeroBattleState state)
        {
            // Generera ny and spela upp!
            TileObjectAction attackAction = _runner.GetAbilityActions(_unit, _tile, _ability);
            attackAction.Apply(state);
        }
    }

    public class ReplayReproducer
    {
        private Records _records;
        private BattleRunner _runner;
        IEnumerator<ActionRecord> _recordIterator;

        public ReplayReproducer(BattleRunner runner)
        {
            _runner = runner;
        }

        public void Load(string filename)
        {
            string jsonString = File.ReadAllText(filename);

            _records = JsonMapper.ToObject<Records>(jsonString);
            // Each Load replaces the records and restarts play from the first entry.
            _recordIterator = _records.Records.GetEnumerator();
        }

        public Records GetRecords()
        {
            return _records;
        }

        /// <summary>
        /// Load must run first. Each call consumes one top-level entry, and a sequence entry comes
        /// back as one SequenceAction holding all its inner actions.
        /// </summary>
        public TileObjectAction Play()
        {
            _recordIterator.MoveNext();
            ActionRecord currRecord = _recordIterator.Current;

            TileObjectAction action =  GetAction(currRecord.Type, currRecord.Action);

            return action;
        }

        private TileObjectAction GetAction(string actionType, string currentRecord)
        {
            TileObjectAction action = null;

            // Tags must match those ReplayRecorder writes; an unknown tag yields null.
            switch (actionType)
            {
                case "attack":
                    action = DeserializeAttack(currentRecord);
                    break;

                case "move":
                    action = DeserializeMove(currentRecord);
                    break;

                case "sequence":
                    action = DeserializeSequence(currentRecord);
                    break;

                case "ability":
                    action = DeserializeAbility(currentRecord);
                    break;

                default:
                    break;
            }

            return action;
        }

        public TileObjectAction DeserializeSequence(string currentRecord)
        {
            var seqRecord = JsonMapper.ToObject<SequenceRecord>(currentRecord);

            var actions = new List<TileObjectAction>();

            // The owner and the units of every inner action are resolved now, before any inner
            // action applies. This matches the recorder, which read all inner positions at one
            // moment, so coordinates inside a sequence refer to the board before the sequence ran.
            BaseUnit unit = _runner.GetUnit(seqRecord.SourceX, seqRecord.SourceY);
            foreach (var record in seqRecord.Records.Records)
            {
                // An inner entry with an unknown tag adds a null to the list.
                var tileAction = GetAction(record.Type, record.Action);
                actions.Add(tileAction);
            }

            SequenceAction result = new SequenceAction(actions, unit);

            return result;
        }

        public TileObjectAction DeserializeMove(string currentRecord)
        {
            var moveRecord = JsonMapper.ToObject<MoveRecord>(currentRecord);

            // The unit is looked up at its starting tile and the destination tile at To.
            BaseUnit unit = _runner.GetUnit(moveRecord.FromX, moveRecord.FromY);
			ITile tile = _runner.GetTile(moveRecord.ToX, moveRecord.ToY);

            MoveAction result = new MoveAction(unit, tile);

            return result;
        }

        public TileObjectAction DeserializeAttack(string currentRecord)
        {
            var attackRecord = JsonMapper.ToObject<AttackRecord>(currentRecord);

            BaseUnit caster = _runner.GetUnit(attackRecord.CasterX, attackRecord.CasterY);
			ITile tile = _runner.GetTile(attackRecord.TargetX, attackRecord.TargetY);

			IActiveAbility ability = null;
            if (attackRecord.AbilityId == "magical")
            {
                // Takes the caster's first ability of the matching type. If AbilityId is neither
                // tag, or the caster has no such ability, a null ability is passed on.
                ability = caster.Abilities.FirstOrDefault((ab) => ab is MagicalAttackAbility) as IActiveAbility;
            }
            else if (attackRecord.AbilityId == "physical")
            {
                ability = caster.Abilities.FirstOrDefault((ab) => ab is AttackAbility) as IActiveAbility;
            }

            TileObjectAction result = new ReplayAttackAction(ability, caster, tile, _runner);

            return result;
        }

        public TileObjectAction DeserializeAbility(string currentRecord)
        {
            var attackRecord = JsonMapper.ToObject<AttackRecord>(currentRecord);

            BaseUnit caster = _runner.GetUnit(attackRecord.CasterX, attackRecord.CasterY);
            ITile tile = _runner.GetTile(attackRecord.TargetX, attackRecord.TargetY);

            IActiveAbility ability = null;
            // The four tags mirror SerializeAbility; any other value leaves the ability null.
            if (attackRecord.AbilityId == "nova")
            {
                ability = caster.Abilities.FirstOrDefault((ab) => ab is Nova) as IActiveAbility;
            }
            else if (attackRecord.AbilityId == "rain")
            {
                ability = caster.Abilities.FirstOrDefault((ab) => ab is RainOfFire) as IActiveAbility;
            }
            else if (attackRecord.AbilityId == "push")
            {
                ability = caster.Abilities.FirstOrDefault((ab) => ab is PushBack) as IActiveAbility;
            }
            else if (attackRecord.AbilityId == "lance")
            {
                ability = caster.Abilities.FirstOrDefault((ab) => ab is LanceDance) as IActiveAbility;
            }

            TileObjectAction result = new ReplayAttackAction(ability, caster, tile, _runner);

            return result;
        }
    }

}

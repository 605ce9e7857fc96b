/*
 * Records a battle for replay. Initialize stores a copy of the battle definition, RecordPlacement
 * appends placed units, and Record turns each action into a tagged JSON entry, all collected in
 * one Records object that Stop writes to the file named in Start. Every recording call and the
 * write happen only while _isEnabled is true. Positions are read from units' current tiles at the
 * moment of each call, and the reproducer finds units by those coordinates, so an action has to be
 * recorded before it moves anything.
 */
using System.IO;
using BattleExtension.Configuration;
using BattleLogic;
using BattleLogic.Abilities;
using BattleLogic.Actions;
using BattleLogic.Units;
using Alsanor.LitJSON;

namespace BattleExtension.Replays
{
    public class ReplayRecorder
    {
        private Records _records;
        private string _filename;

        /// <summary>
        /// Gates every method that touches _records or the file.
        /// </summary>
        private bool _isEnabled;

        public ReplayRecorder()
        {
            // _records exists only if recording was enabled when the recorder was built.
            if (_isEnabled)
            {
                _records = new Records();
            }
        }

        public void Start(string filename)
        {
            // Only stores the path; Stop writes to it, so Start must come first.
            _filename = filename;
        }

        public void Stop()
        {
            if (_isEnabled)
            {
                // The whole tree goes into one JSON document, replacing any existing file at that
                // path.
                string json = JsonMapper.ToJson(_records);
                File.WriteAllText(_filename, json);
            }
        }

        public void Initialize(IBattleDefinition definition, string mapName)
        {
            if (_isEnabled)
            {
                var record = new DefinitionRecord(definition, mapName);

                _records.Definition = record;
            }
        }

        public void RecordPlacement(BaseUnit unit, string name, int playerIndex)
        {
            if (_isEnabled)
            {
                var record = new PlacementRecord();

                record.UnitName = name;
                record.PlayerIndex = playerIndex;
                // Reads the unit's current tile, so the unit must already be on the board.
                record.X = unit.CurrentTile.X;
                record.Y = unit.CurrentTile.Y;

                _records.Placements.Add(record);
            }
        }

        public void Record(TileObjectAction action)
        {
            if (_isEnabled)
            {
                RecordInternal(action, _records);
            }
        }

        private void RecordInternal(TileObjectAction action, ActionRecords list)
        {
            // The first matching type wins, and an action of none of the four types adds no entry.
            // The list parameter lets a sequence put its inner entries into its own list rather
            // than the top level.
            if (action is SequenceAction)
            {
                list.AddRecord("sequence", SerializeSequence(action as SequenceAction));
            }
            else if (action is MoveAction)
            {
                list.AddRecord("move", SerializeMove(action as MoveAction));
            }
            else if (action is AttackAction)
            {
                list.AddRecord("attack", SerializeAttack(action as AttackAction));
            }
            else if (action is AbilityAction)
            {
                list.AddRecord("ability", SerializeAbility(action as AbilityAction));
            }
        }

        private string SerializeSequence(SequenceAction sequenceAction)
        {
            var record = new SequenceRecord();

            record.SourceX = sequenceAction.Source.CurrentTile.X;
            record.SourceY = sequenceAction.Source.CurrentTile.Y;

            foreach (var action in sequenceAction.Actions)
            {
                // Inner actions recurse into the sequence's own list, so nested sequences become
                // nested JSON strings.
                RecordInternal(action, record.Records);
            }

            return SerializeRecord(record);
        }

        private string SerializeMove(MoveAction moveAction)
        {
            var record = new MoveRecord();

            record.FromX = moveAction.Source.CurrentTile.X;
            record.FromY = moveAction.Source.CurrentTile.Y;
            record.ToX = moveAction.To.X;
            record.ToY = moveAction.To.Y;

            return SerializeRecord(record);
        }

        private string SerializeAbility(AbilityAction abilityAction)
        {
            var record = new AttackRecord();

            record.CasterX = abilityAction.Source.CurrentTile.X;
            record.CasterY = abilityAction.Source.CurrentTile.Y;
            record.TargetX = abilityAction.Target.X;
            record.TargetY = abilityAction.Target.Y;

            // These four tags must match the ones DeserializeAbility checks; any other ability
            // leaves AbilityId null.
            if (abilityAction.Ability is RainOfFire)
            {
                record.AbilityId = "rain";
            }
            else if (abilityAction.Ability is LanceDance)
            {
                record.AbilityId = "lance";
            }
            else if (abilityAction.Ability is Nova)
            {
                record.AbilityId = "nova";
            }
            else if (abilityAction.Ability is PushBack)
            {
                record.AbilityId = "push";
            }

            return SerializeRecord(record);
        }

        private string SerializeAttack(AttackAction attackAction)
        {
            var record = new AttackRecord();

            record.CasterX = attackAction.Attacker.CurrentTile.X;
            record.CasterY = attackAction.Attacker.CurrentTile.Y;
            record.TargetX = attackAction.Target.CurrentTile.X;
            record.TargetY = attackAction.Target.CurrentTile.Y;
            // A MagicalAttackAction is tagged "magical"; every other attack is tagged "physical".
            record.AbilityId = attackAction is MagicalAttackAction ? "magical" : "physical";

            return SerializeRecord(record);
        }

        private string SerializeRecord(Record record)
        {
            return JsonMapper.ToJson(record);
        }
    }
}

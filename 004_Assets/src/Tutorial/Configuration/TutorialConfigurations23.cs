/*
 * Builds battle tutorial Battle_Batch23, triggered in the Battle module with progress 15. Its
 * steps follow one battle script in order: a 3D arrow at tile (2,2) and a deploy message, a wait
 * for a turn change, a blocking move to tile (2,2), a second turn-change wait, three messages, and
 * a closing character line. Several steps pass literal sentences as text where other batches pass
 * identifier-style strings. The tile coordinates are repeated across steps and preconditions, so
 * they must be kept in step with each other.
 */
namespace Tutorial.Configuration
{
    using System.Collections.Generic;
    using Tutorial.Criterias;
    using Tutorial.Preconditions;
    using Tutorial.Steps;

    public class TutorialConfigBattle_Batch23 : ATutorialBatchConfig
    {
        public TutorialConfigBattle_Batch23(int prio) : base(prio)
        {

        }

        protected override void SetId()
        {
            _batchId = "Battle_Batch23";
        }

        protected override void SetTriggers()
        {
            AddTrigger(new Triggers.TutorialTriggerGameModule(GameModule.Battle));
            AddTrigger(new Triggers.TutorialTriggerProgress(15));
        }

        protected override void SetPreAndPostConditions()
        {
        }

        protected override void SetSteps()
        {
            // One arrow holder is shared by both 3D arrow steps.
            var tutorialOnrampArrowHolder = new Views.TutorialArrowHolder(0);

            // This builder takes no target name in its constructor. The tile is attached later
            // through SetAttachableName.
            var arrow2dBuilder = new TutorialStepArrowIn3dBuilder("infoEnemyMounted", false, tutorialOnrampArrowHolder);
            arrow2dBuilder.SetAction(TutorialGameAction.Any, string.Empty)
                .SetText("Look out, the enemy has an extremely strong mounted unit leading its attack..")
                .SetAttachableName(TileAt(2,2))
                .CreateAndAddToBatch(_batch);

            var infoBuilder = new TutorialStepMessageBuilder("placeYourUnits", false, "Luckily your Guards now have the Retribution ability. Go ahead and deploy your regiments.", TutorialGameAction.Any, string.Empty);
            infoBuilder.CreateAndAddToBatch(_batch);

            // Waiting for ChangeTurn places the move step after deployment ends.
            _batch.Add(CreateTutorialStepWaitForGameAction("waitForStart", true, TutorialGameAction.ChangeTurn, string.Empty)); 

            var gotHitBuilder = new TutorialStepArrowIn3dBuilder("blockPathStep", false, tutorialOnrampArrowHolder); 

            // The step completes by selecting the TileAt(2,2) tile, the same tile the arrow is
            // attached to and that SelectTilePrecondition(2,2) names. The precondition list also
            // selects the Guardian regiment with index 0.
            gotHitBuilder.SetAction(TutorialGameAction.SelectTile, TileAt(2,2))
                .SetText("Now, move the guards here to block the enemy’s path, regardless of taking the first hit.")
                .SetAttachableName(TileAt(2,2))
                .AddPrecondition(new SelectRegimentInBattlePrecondition(BattleExtension.Enumerations.UnitTypes.Guardian,0))
                .AddPrecondition(new SelectTilePrecondition(2,2))
                .CreateAndAddToBatch(_batch);

            _batch.Add(CreateTutorialStepWaitForGameAction("waitForChangeTurn", true, TutorialGameAction.ChangeTurn, string.Empty)); 

            var txtBuilder = new TutorialStepMessageBuilder("gotHit", false, "As you saw, your Guards got hit hard...", TutorialGameAction.Any, string.Empty);
            txtBuilder.CreateAndAddToBatch(_batch);
            
            var txtBuilder2 = new TutorialStepMessageBuilder("infoRetribution", false, "Luckily taking damage makes the Guards’ Retribution ability stronger!", TutorialGameAction.Any, string.Empty);
            txtBuilder2.CreateAndAddToBatch(_batch);
            
            // Unlike the earlier messages, which complete on Any, this one waits for AbilityUsed.
            var arrow2dBuilder2 = new TutorialStepMessageBuilder("useRetribution", false, "Use it on the enemy now to take it down with one hit.", TutorialGameAction.AbilityUsed, string.Empty);
            arrow2dBuilder2.CreateAndAddToBatch(_batch);

            // The queue holds one character line. It passes null as the fourth argument, where
            // other batches pass a funnel step.
            var characters = new Queue<TutorialCharacter>();
            characters.Enqueue(new TutorialCharacter(TutorialCharacterType.Gillie, TutorialCharacterPosition.Left,  "DIE, ORC SCUM!", null));  
            _batch.Add(CreateTutorialStepCharacter("batch23character",true ,characters));
        }
    }
}

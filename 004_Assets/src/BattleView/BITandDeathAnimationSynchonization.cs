/*
 * Holds an action until both completion callbacks have fired, in either order, and then runs it
 * once.
 */
using System;
namespace BattleView
{
    public class BITandDeathAnimationSynchonization
    {
        private Action actionToExecute;
        /// <summary>
        /// Both flags start false and are only ever set to true, never reset.
        /// </summary>
        private bool isBitQueueFinished = false;
        private bool isVisualStepFinished = false;

        public BITandDeathAnimationSynchonization(Action actionToExecute)
        {
            this.actionToExecute = actionToExecute;
        }

        public void HandleOnBITQueueFinished()
        {
            isBitQueueFinished = true;
            ExecuteActionIfConditionsMet();
        }

        public void HandleOnVisualStepFinished()
        {
            isVisualStepFinished = true;
            ExecuteActionIfConditionsMet();
        }

        void ExecuteActionIfConditionsMet()
        {
            if (isVisualStepFinished && isBitQueueFinished && actionToExecute != null)
            {
                actionToExecute();
                // Clearing the action makes repeated finish calls do nothing, so it never runs
                // twice.
                actionToExecute = null;
            }
        }
    }
}

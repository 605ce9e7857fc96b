/*
 * Wraps an optional Action as a step that runs it right away and finishes in the same call, so
 * plain code can be queued between animated steps; a null action just finishes.
 */
using BattleView;
using System;

namespace HeroUI.Consumables
{
    public class ExecuteActionVisualStep : VisualStep
    {
        private Action _action;

        public ExecuteActionVisualStep(Action action)
            : base(null)
        {
            _action = action;
        }

        protected override void ExecuteInternal()
        {
            if(_action != null)
            {
                _action();
            }
            Finish();
        }
    }
}

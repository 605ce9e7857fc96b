/*
 * A visual step started by Execute, which reports its progress through write-only callbacks and
 * through Finished.
 */
using System;

namespace BattleView
{
    public interface IVisualStep
    {
        void Execute();
        Action OnFinish { set; }
        Action OnExecuteStart { set; }
        Action OnExecuteFinish { set; }
        bool Finished { get; }
    }
}

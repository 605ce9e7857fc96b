/*
 * Runs visual steps one at a time in the order they are added, starting each only after the
 * previous one reports finishing through its OnFinish. Steps added between StartSequencing and
 * StopSequencing are buffered and then enqueued as a single SequentialVisualStep. Steps added
 * between StartParallelizing and StopParallelizing are handled the same way as a single
 * ParallelVisualStep.
 */
using System;
using System.Collections.Generic;

namespace BattleView
{
    public class VisualSteps : IVisualSteps
    {
        private Queue<IVisualStep> _pendingVisualSteps;
        private bool _isRunningVisualStep;

        private bool _isParallelizing;
        private bool _isSequencing;
        private List<IVisualStep> _parallelSteps;
        private Queue<IVisualStep> _sequentialSteps;

        private IVisualStep _lastEnqueued;

        public VisualSteps()
        {
            _pendingVisualSteps = new Queue<IVisualStep>();
        }

        public bool IsRunning
        {
            get
            {
                return _isRunningVisualStep || _pendingVisualSteps.Count > 0;
            }
        }

        public IVisualStep GetLatestEnqueuedStep()
        {
            return _lastEnqueued;
        }

        /// <summary>
        /// The sequencing buffer is checked first, so while sequencing is on, steps go there even
        /// if parallelizing was also started. Example: StartParallelizing, StartSequencing, add A
        /// and B, then StopSequencing puts one sequence of A and B into the parallel buffer. Only
        /// steps that reach the main queue start running.
        /// </summary>
        public void AddStep(IVisualStep step)
        {
            _lastEnqueued = step;

            if(_isSequencing)
            {
                _sequentialSteps.Enqueue(step);
            }
            else if(_isParallelizing)
            {
                _parallelSteps.Add(step);
            }
            else
            {
                _pendingVisualSteps.Enqueue(step);
                if (!_isRunningVisualStep)
                {
                    NextVisualStep();
                }
            }
        }

        private void FinishVisualStep()
        {
            _isRunningVisualStep = false;
            NextVisualStep();
        }

        /// <summary>
        /// Each started step gets FinishVisualStep as its OnFinish, which clears the running flag
        /// and pulls the next step. A step that finishes inside Execute makes the next one start
        /// within the same call.
        /// </summary>
        private void NextVisualStep()
        {
            if (!_isRunningVisualStep)
            {
                if (_pendingVisualSteps.Count > 0)
                {
                    _isRunningVisualStep = true;
                    var step = _pendingVisualSteps.Dequeue();
                    step.OnFinish = new Action(FinishVisualStep);
                    step.Execute();
                }
            }
        }

        public void StartParallelizing()
        {
            _isParallelizing = true;
            _parallelSteps = new List<IVisualStep>();
        }

        public void StopParallelizing()
        {
            _isParallelizing = false;
            var step = new ParallelVisualStep(_parallelSteps);
            AddStep(step);
            if (_parallelSteps != null)
            {
                _parallelSteps.Clear();
                _parallelSteps = null;
            }
        }

        public void StartSequencing()
        {
            _isSequencing = true;
            _sequentialSteps = new Queue<IVisualStep>();
        }

        /// <summary>
        /// The Queue constructor in SequentialVisualStep copies the buffer, so clearing the buffer
        /// afterwards leaves the new step intact.
        /// </summary>
        public void StopSequencing()
        {
            _isSequencing = false;
            var step = new SequentialVisualStep(_sequentialSteps);
            AddStep(step);
            if (_sequentialSteps != null)
            {
                _sequentialSteps.Clear();
                _sequentialSteps = null;
            }
        }
    }
}

/*
 * Keeps callbacks in insertion order and runs each one with the subject on Trigger. Duplicates are
 * allowed, and RemoveAction drops one occurrence.
 */
using System;
using System.Collections.Generic;
using HeroLinq;

namespace BattleLogic
{
    /// <summary>
    /// A simple event handler for our system.
    /// </summary>
    public class EventHandler<T>
    {
        private IList<Action<T>> actions;

        public EventHandler()
        {
            actions = new List<Action<T>>();
        }

        public void AddAction(Action<T> action)
        {
            actions.Add(action);
        }

        public void RemoveAction(Action<T> action)
        {
            actions.Remove(action);
        }

        public int ActionsCount()
        {
            return actions.Count;
        }

        public void Trigger(T subject)
        {
            // Iterating over a copy lets an action remove itself during a trigger, as FireEffect
            // does; an action removed this way still runs in the current round.
            foreach (var action in actions.ToList())
            {
                action(subject);
            }
        }
    }
}

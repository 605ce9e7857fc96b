/*
 * Exception for invalid operations on the battle model, such as moving onto an occupied tile.
 */
using System;

namespace BattleLogic
{
    public class HeroGameModelException : Exception
    {
        public HeroGameModelException(string msg) : base(msg)
        {
        }
    }
}

/*
 * Base of every action a player can apply to a battle; FinishTurn does nothing unless overridden.
 */
namespace BattleLogic.Actions
{
	public abstract class PlayerAction
	{        
		public abstract void Apply (HeroBattleState battle);

		public abstract BaseHeroPlayer Player { get; set; }

		protected PlayerAction ()
		{
		}

	    public virtual void FinishTurn()
	    {
	    }
	}
}

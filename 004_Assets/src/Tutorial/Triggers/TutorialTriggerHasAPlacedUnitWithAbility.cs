/*
 * Fires when a unit of the human player in the current battle has the named ability or, when no
 * ability is named, one of six listed ability types. The battle runner is reached through the
 * scene object named BattleRunner, and each missing link returns false.
 */
namespace Tutorial.Triggers
{
	using BattleExtension.Enumerations;
	using HeroUI.Presenter.Objects;
	using UnityEngine;

	/// If the player has a placed unit (not on bench) then switch
	public class TutorialTriggerHasAPlacedUnitWithAbility : ATutorialTrigger
	{
		public TutorialTriggerHasAPlacedUnitWithAbility( string ability )
		{
			this.ability = ability;
		}

		private bool isUsableAbility( BattleLogic.Abilities.IAbility iability )
		{
			// AbilityType returns a nullable value, and a null result matches none of the six
			// types.
			AbilityTypes? type = NamingConventions.Localization.AbilityType( iability );
			return
				type == BattleExtension.Enumerations.AbilityTypes.LanceDance
					|| type == BattleExtension.Enumerations.AbilityTypes.PushBack
					|| type == BattleExtension.Enumerations.AbilityTypes.Nova
					|| type == BattleExtension.Enumerations.AbilityTypes.Retribution
					|| type == BattleExtension.Enumerations.AbilityTypes.RainOfFire
					|| type == BattleExtension.Enumerations.AbilityTypes.DualShot;
		}

		/// If the player has a placed unit (not on bench) then switch
		public override bool ShouldFireTrigger()
		{
			GameObject battleRunnerObj = GameObject.Find( "BattleRunner" );
			if( battleRunnerObj == null )
			{
				return false;
			}
			BattleRunnerView battleRunnerView = battleRunnerObj.GetComponent<BattleRunnerView>();
			if( battleRunnerView == null )
			{
				return false;
			}
			BattleExtensions.Runner.BattleRunner battleRunner = battleRunnerView.BattleRunner;
			if( battleRunner == null )
			{
				return false;
			}

			// The human player is the first player in Players() that is a BattleExtension.Human.
			BattleLogic.BaseHeroPlayer humanPlayer = HeroLinq.Enumerable.FirstOrDefault<BattleLogic.BaseHeroPlayer>(
				battleRunner.Players(),
				player => player is BattleExtension.Human );
			if( humanPlayer == null )
			{
				return false;
			}

			foreach(var u in humanPlayer.Units)
			{
				// Units that are not a BaseUnit are skipped.
				BattleLogic.Units.BaseUnit bu = u as BattleLogic.Units.BaseUnit;
				if( bu != null)
				{
					foreach(BattleLogic.Abilities.IActiveAbility ability in bu.Abilities )
					{
						if(string.IsNullOrEmpty(this.ability) && isUsableAbility(ability))
						{
							return true;
						}
						else if (NamingConventions.Localization.AbilityType(ability).ToString().Equals(this.ability) )
						{
							return true;
						}
					}
				}
			}
			return false;
		}

		private string ability;
	}
}

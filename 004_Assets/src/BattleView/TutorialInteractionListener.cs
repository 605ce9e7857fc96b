/*
 * Turns battle interaction events into tutorial actions with string ids and forwards them to a
 * TutorialController. Unit selections send SelectUnit with "own", "enemy" or "environment". Empty
 * tiles send SelectTile with "Collision_x_y", so tile (3,5) becomes "Collision_3_5". BattleStarted
 * asks the controller to try starting a tutorial at its entry point instead of sending an action.
 */
using BattleLogic.Abilities;
using Tutorial;
using BattleExtension;

namespace BattleView
{
public class TutorialInteractionListener : IGameInteractionEventListener
{	
	TutorialController _tutorial;
	
	public TutorialInteractionListener(TutorialController tutorial)
	{
		_tutorial = tutorial;
	}
	
	public void PlayerUnitPlaced()
    {
    	SendTutorialAction(TutorialGameAction.PlaceUnit,string.Empty);
    }

	public void EnemyUnitSelected()
    {
    	SendTutorialAction(TutorialGameAction.SelectUnit,"enemy");
    }

	public void EnvironmentUnitSelected()
    {
    	SendTutorialAction(TutorialGameAction.SelectUnit,"environment");
    }

	public void PlayerUnitSelected()
    {
		SendTutorialAction(TutorialGameAction.SelectUnit,"own");
    }

	public void BattleStarted()
    {
		_tutorial.TryStartingTutorial(TutorialEntryPoint.BattleStarted, string.Empty);
    }

	public void BattleFinished()
    {
    }

	public void EmptyTileSelected(int x, int y)
    {
		SendTutorialAction(TutorialGameAction.SelectTile,string.Format("Collision_{0}_{1}",x,y));
    }

	/// <summary>
	/// A touch outside the battlefield is reported as the Any action with an empty id.
	/// </summary>
	public void OutsideSelected()
	{
		SendTutorialAction(TutorialGameAction.Any, string.Empty);
	}

	void SendTutorialAction(TutorialGameAction action, string id)
	{
		_tutorial.HandleTutorialGameAction(action,id);
	}

	/// <summary>
	/// The type checks run in order, so if an ability matches more than one check, the first one
	/// decides its name. An ability matching none of them is sent with an empty name.
	/// </summary>
	public void AbilitySelected(IAbility ability)
	{
		string abilityName = string.Empty;
		if (ability is RainOfFire) {
			abilityName = "RainOfFire";
		} else if (ability is PushBack) {
			abilityName = "PushBack";
		} else if (ability is LanceDance) {
			abilityName = "LanceDance";
		} else if (ability is Nova) {
			abilityName = "Nova";
		} else if (ability is MagicalAttackAbility) {
			abilityName = "MagicalAttackAbility";
		} else if (ability is AttackAbility) {
			abilityName = "AttackAbility";
		} else if (ability is Retribution) {
			abilityName = "Retribution";
		} else if (ability is DualShot) {
			abilityName = "DualShot";
		} else if (ability is CripplingShotAbility) {
			abilityName = "CripplingShot";
		} else if (ability is FuriousWhirlwindAbility) {
			abilityName = "FuriousWhirlwind";
		}

		_tutorial.HandleTutorialGameAction (TutorialGameAction.AbilitySelected, abilityName);
	}

	public void UnitInfoButtonPressed()
	{
		_tutorial.HandleTutorialGameAction (TutorialGameAction.UnitInfoButtonPressed, string.Empty);
	}
}
}

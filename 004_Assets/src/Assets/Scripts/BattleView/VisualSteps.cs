/*
 * Defines the battle view's visual steps. Each one does its visual work in ExecuteInternal and
 * calls Finish when that work is over, either at once or from a timer, coroutine or animation
 * callback. The wait and movement steps call Finish only when their delayed work completes. The
 * buff, particle, item and swap steps finish in the same call. EndBattleVisualStep instead hands
 * control to the end behaviour after a two-second timer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace BattleView {
public class EndBattleVisualStep : VisualStep {
	IBattleEndBehaviour _endBehaviour;
	BattleResultsInfo _resultsInfo;
	BattleHud _hud;
	TimerController _timer;
	Tutorial.TutorialController _tutorial;
	Hero.Audio.SoundsCollection _sounds;
	/// <summary>
	/// When true, the battle-ended-without-loot tutorial may run, but only if the plain
	/// battle-ended tutorial does not apply.
	/// </summary>
	bool _lootLeft;


	IViewDataSourceDelegate _runnerView;

	public EndBattleVisualStep(IBattleEndBehaviour endBehaviour, BattleResultsInfo info, BattleHud hud, TimerController timer, Tutorial.TutorialController tutorial, Hero.Audio.SoundsCollection sounds, IViewDataSourceDelegate runnerView, bool lootLeft) {
		_endBehaviour = endBehaviour;
		_resultsInfo = info;
		_hud = hud;
		_timer = timer;
		_tutorial = tutorial;
		_sounds = sounds;
		_lootLeft = lootLeft;
		_runnerView = runnerView;
	}
		
	protected override void ExecuteInternal()
	{
		// One string, "won" or "lost", drives the HUD, the tutorial record, the sound to play and
		// both tutorial entry checks.
		string result = string.Empty;
		// Any winner that is not a Human counts as a loss, including a null winner, since the type
		// test is false for null.
		if(_resultsInfo.GetWinner() is BattleExtension.Human) {
			result = "won";
		} else {
			result = "lost";
		}

		_hud.BattleOver(result);

		// The mission id and result are stored only when both a tutorial controller and a current
		// mission exist.
		if(_tutorial != null && GameFlowManager._CurrentMission != null){
			_tutorial.LastMissionId = GameFlowManager._CurrentMission._MissionId;
			_tutorial.LastMissionResult = result;
		}

		// After two seconds the sound plays and input stops. Then exactly one path calls the end
		// behaviour's Finish: either inside a tutorial's callback, whatever its success flag, or
		// directly.
		_timer.ScheduleEvent(2f, delegate() {
			_sounds.PlaySound(result);
			_runnerView.StopInputs();

			// The battle-ended tutorial takes priority; the without-loot tutorial is checked only
			// when loot was left and the first one does not apply.
			if(_tutorial != null &&_tutorial.ShouldTutorialBeStarted(Tutorial.TutorialEntryPoint.BattleEnded,result)){
				_tutorial.TryStartingTutorial(Tutorial.TutorialEntryPoint.BattleEnded, result, delegate(bool success) {
					_endBehaviour.Finish(_resultsInfo);
				});
			}else if(_lootLeft && _tutorial != null && _tutorial.ShouldTutorialBeStarted(Tutorial.TutorialEntryPoint.BattleEndedWithoutLoot,result)) {
				_tutorial.TryStartingTutorial(Tutorial.TutorialEntryPoint.BattleEndedWithoutLoot,result,delegate(bool success) {
					_endBehaviour.Finish(_resultsInfo);
				});
			} else {
				_endBehaviour.Finish(_resultsInfo);
			}
		}, 0, "");
	}
}

public class ShowParticleOnTileVisualStep : VisualStep
{
	IEnumerable<TileView> _tiles;
	string _particleName;

	public ShowParticleOnTileVisualStep(IEnumerable<TileView> tiles, string particleName) {
		_tiles = tiles;
		_particleName = particleName;
	}

	protected override void ExecuteInternal ()
	{
		foreach(TileView tileView in _tiles)
		{
			// Each tile gets its own particle instance; null entries are skipped.
			NormalParticle particle = new NormalParticle(_particleName);
			if(tileView != null){
				tileView.AddParticle(_particleName, particle);
			}
		}

		Finish();
	}
}
public class AddBuffToUnitsVisualStep : VisualStep
{
	IEnumerable<BattleExtension.UnitView> unitList;
	BattleExtension.BuffTypes buff;

	BattleHud battleHud;

	public AddBuffToUnitsVisualStep(BattleHud battleHud, IEnumerable<BattleExtension.UnitView> unitList, BattleExtension.BuffTypes buff) {
		this.battleHud = battleHud;
		this.unitList = unitList;
		this.buff = buff;
	}

	protected override void ExecuteInternal ()
	{
		foreach(BattleExtension.UnitView unit in unitList)
		{
			// Null units are skipped; every other unit gets the buff shown with the flag set to
			// true.
			if(unit != null) {
				battleHud.ShowBuff(unit, buff, true);
			}
		}

		Finish();
	}
}
public class WaitVisualStep : VisualStep
{
	float _seconds;
	TimerController _timer;

	public WaitVisualStep(float seconds, TimerController timer) {
		_seconds = seconds;
		_timer = timer;
	}

	protected override void ExecuteInternal ()
	{
		// Finish runs from the timer callback, so the step stays active for the given number of
		// seconds.
		_timer.ScheduleEvent(_seconds, delegate() {
			Finish();
		}, 0, "WaitVisualStep");
	}
}
public class CoroutineWaitVisualStep : VisualStep
{
	/// <summary>
	/// Static counter that gives each host object a distinct name; it is never reset.
	/// </summary>
	static int id = 0;

	private class CoroutineHost : MonoBehaviour {}

	float _seconds;
	MonoBehaviour _mb;

	public CoroutineWaitVisualStep(float seconds) {
		this._seconds = seconds;

		// The host object is created in the constructor, not when the step runs, so each instance
		// adds one object to the scene until WaitThenFinish destroys it.
		GameObject go = new GameObject("WaitVisualStepObject" + id, 
			typeof(CoroutineHost));
		
		// CoroutineHost is the only MonoBehaviour added, so this lookup returns it; a
		// MonoBehaviour is needed because StartCoroutine is called on one.
		this._mb = go.GetComponent<MonoBehaviour>();
		
		id++;
	}
	
	public IEnumerator WaitThenFinish()
	{
		yield return new WaitForSeconds (_seconds);
	
		Finish ();
		
		// The host object is destroyed only after Finish has run.
		GameObject.Destroy (_mb.gameObject);
	}
	
	protected override void ExecuteInternal () 
	{
		_mb.StartCoroutine(WaitThenFinish());
    }
}
public class SmoothMovementVisualStep : MovementVisualStep
{
	public SmoothMovementVisualStep(BattleHud battleHud, BattleExtension.UnitView unit, Queue<TileView> tiles, IEnumerable<BattleExtension.BuffTypes> buffs, TileView lookAt = null, bool isFlying = false) :
		base (battleHud, unit, tiles, buffs, lookAt) {
	}

	protected override void ExecuteInternal ()
	{
		if(this.unit == null) {
			Finish();
			return;
		}

		// Index 0 holds the unit's current position and each later index holds one tile dequeued
		// in order. Three queued tiles give four points and leave the queue empty.
		Vector3[] data = new Vector3[tiles.Count + 1];

		for(int index = 0; index < data.Length; ++index) {
			if(index == 0) {
				data[0]=unit.GetTransform().position;
			} else {
				data[index] = tiles.Dequeue().GetTransform().position;
			}
		}
			
		// Switches the animator from idle to walking before the curve animation starts.
		this.unit.Animator.SetBool("Idle", false);
		this.unit.Animator.SetBool("Walk", true);
		this.unit.Animator.SetFloat("Variation", 0);		

		Transform lookAtTransform = (lookAt == null) ? null : lookAt.GetTransform();

		float speed = 4.5f;

		// The first callback clears the walk flag. The second tells the 3D view that movement is
		// over, refreshes the buffs and finishes the step.
		this.unit.CurveAnimator.AnimateOnCurve(this.unit.GetRootTransform(), this.unit.GetTransform(), data, lookAtTransform, speed, 10, 30,
			delegate() {
				this.unit.Animator.SetBool("Walk", false);

			},
			delegate() {
				this.unit.View3d.OnFinishMoving(AnimationEvents.OnAnimationEnd, null);
				this.battleHud.UpdateBuffs(this.unit, this.buffs);
				Finish();
			}
		);
	}
}
public class MovementVisualStep : VisualStep
{
	protected BattleExtension.UnitView unit;
	protected Queue<TileView> tiles;
	protected IEnumerable<BattleExtension.BuffTypes> buffs;
	protected BattleHud battleHud;
	protected TileView lookAt;
	/// <summary>
	/// Defaults to true. When false, the step finishes right after starting movement, so later
	/// steps run while the unit is still moving.
	/// </summary>
	public bool WaitForAnimationFinish;

	public MovementVisualStep(BattleHud battleHud, BattleExtension.UnitView unit, Queue<TileView> tiles, IEnumerable<BattleExtension.BuffTypes> buffs, TileView lookAt = null)
	{
		this.battleHud = battleHud;
		this.unit = unit;
		this.tiles = tiles;
		this.buffs = buffs;
		this.lookAt = lookAt;
		this.WaitForAnimationFinish = true;
	}

	protected override void ExecuteInternal ()
	{
		// A missing unit finishes the step at once without moving anything.
		if(this.unit == null) {
			Finish();
			return;
		}

		if(WaitForAnimationFinish) {
			DebugLog.Info("MovementVisualStep({0})",unit);
			// Buffs are refreshed and the step finished only from the movement completion
			// callback.
			this.unit.StartMoving(tiles, delegate() {
				battleHud.UpdateBuffs(unit,buffs);
				Finish();
			}, lookAt);
		}
		else {
			DebugLog.Info("MovementVisualStepNonBlocking({0})",unit);
			this.unit.StartMoving(tiles,null, lookAt);
			battleHud.UpdateBuffs(unit,buffs);
			Finish();
		}
	}
}

public class CollectItemVisualStep : VisualStep
{
	 BattleExtension.TileItemView _tileItemView;
	BattleExtension.UnitView _unitView;
	
	public CollectItemVisualStep(BattleExtension.TileItemView tileItemView, BattleExtension.UnitView unitView)
	{
		this._tileItemView = tileItemView;
		this._unitView = unitView;
	}
	
	protected override void ExecuteInternal ()
	{
		// Removes the item view and queues a loot-collected info text on the unit's queue before
		// starting that queue.
		_tileItemView.Remove();
		BattleInfoText.Generators.AddLootCollected(_unitView.I18nTitle, _unitView.BITQueue);
		_unitView.StartQueue();
		Finish();
	}
}
public class SwapVisualStep : VisualStep
{
	BattleExtension.UnitView _unit1;
	BattleExtension.UnitView _unit2;
	 TileView _tile1;
	 TileView _tile2;
	
	
	public SwapVisualStep(BattleExtension.UnitView unit1, BattleExtension.UnitView unit2, TileView tile1, TileView tile2)
	{
		_unit1 = unit1;
		_unit2 = unit2;
		_tile1 = tile1;
		_tile2 = tile2;
	}

	protected override void ExecuteInternal ()
	{
		// Both units must exist. The first unit goes to the first tile and the second to the
		// second, so callers pass each unit's new tile. The step finishes either way.
		if(_unit1 != null && _unit2 != null)
		{
			_unit1.SetPosition(_tile1.Position());
			_unit2.SetPosition(_tile2.Position());
		}
		Finish();
	}
}
}

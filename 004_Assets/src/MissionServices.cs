/*
 * Drives the world-map mission briefing: picks and builds the briefing widget for a mission, keeps
 * it redrawn, and turns its start and replace buttons into battle starts, target replacements or
 * shortfall popups. One widget and one mission are current at a time; showing a new briefing
 * unsubscribes from the previous mission's difficulty changes, subscribes to the new one and
 * disposes the old widget. Difficulty changes and mission replacements both call UpdateBriefing.
 * SetupHooks and RemoveHooks pair the replacement observer registration, and HideBriefing removes
 * the widget, the 3D indicator selection and the difficulty subscription.
 */
using System;
using UnityEngine;
using HeroUI;
using HeroUI.Presenter;
using HeroUI.Presenter.Objects;
using HeroUI.Widgets;
using HeroUI.Screens.BrigandIsland;
using Hero.Tracking;

using HeroUI.Presenter.Observers;

public class MissionServices : BaseService, IMissionReplacedObserver, IMissionDifficultyObserver
{
	/// <summary>
	/// Current briefing widget; every briefing variant, including tooltips and previews, is stored
	/// through this base type.
	/// </summary>
	private NormalBattleBriefingWidget			_briefingWidget;
	/// <summary>
	/// Mission whose difficulty changes are being listened to; null after HideBriefing or a
	/// preview.
	/// </summary>
	private IMissionPresenter					_mission;
	private IMissionReplacedStatusPresenter		_missionReplacedStatusObserver;
	

	public void ShowMissionBriefing(IMissionPresenter mission)
	{
		Service.ViewPresenter.WorldMap3DActions.Select3DIndicator(mission.Id);
		
		// Runs before a new widget is assigned, since it disposes whatever widget is still stored.
		CleanUpPreviousIfAny(mission);
		
		switch(mission.MissionType)
		{
		case MissionType.Single:
			 _briefingWidget = Service.UiFactory.GetInstance<NormalBattleBriefingWidget>();
			break;
		case MissionType.Boss:
			 _briefingWidget = Service.UiFactory.GetInstance<BossBattleBriefingWidget>();
			break;
		case MissionType.Multiple:
			 _briefingWidget = Service.UiFactory.GetInstance<MultipleBattlesBriefingWidget>();
			break;
		case MissionType.PVP:
			_briefingWidget = Service.UiFactory.GetInstance<PVPBattleBriefingWidget>();
			break;
		// Unlisted mission types throw instead of showing a briefing.
		default:
			throw new NotImplementedException(string.Format("Mission type {0} is not yet implemented", mission.MissionType));
		}
		
		InitAndShowMission(mission);
	}
	
	/// <summary>
	/// Instantiates a brigand-island assault widget from a prefab, choosing preview prefabs when
	/// data.Level is set and real-mission prefabs when only data.Mission is set; Level wins when
	/// both are set. With neither, an error is logged and null is returned. The widget is created
	/// at the origin with no parent and is neither stored nor initialized here.
	/// </summary>
	public NormalBattleBriefingWidget	CreateMissionOrPreviewWidget(BrigandIslandAssaultScreen.AssaultButtonData data, bool isBoss)
	{
		IResourcesManager			resourceManager = ResourcesManager.Instance;
		GameObject					prefabToInstantiate = null;
		NormalBattleBriefingWidget	briefingWidget = null;
		
		if(data.Level != null) //preview
		{
			if(isBoss)
				prefabToInstantiate = resourceManager.Load<GameObject>(LoadingConstants.BRIGAND_ISLAND_ASSAULT_BATTLE_MISSION_BOSS_PREVIEW);
			else
				prefabToInstantiate = resourceManager.Load<GameObject>(LoadingConstants.BRIGAND_ISLAND_ASSAULT_BATTLE_MISSION_PREVIEW);
		}
		else if(data.Mission != null)//real mission
		{
			if(isBoss)
				prefabToInstantiate = resourceManager.Load<GameObject>(LoadingConstants.BRIGAND_ISLAND_ASSAULT_BATTLE_MISSION_BOSS);
			else
				prefabToInstantiate = resourceManager.Load<GameObject>(LoadingConstants.BRIGAND_ISLAND_ASSAULT_BATTLE_MISSION);
		}
		
		if(prefabToInstantiate != null)
		{
			GameObject			rawobj = GameObject.Instantiate(prefabToInstantiate, Vector3.zero, Quaternion.identity) as GameObject;
			briefingWidget = rawobj.GetComponent<NormalBattleBriefingWidget>();
		}
		else
			DebugLog.Error("No preview/mission loaded for mission {0}", data.Index);
		return briefingWidget;
	}
	
	public void		ShowMissionBriefingToolip(BattleMissionTooltipWidget battleWidget, IMissionPresenter mission, int battleIndex)
	{
		CleanUpPreviousIfAny(mission);
		
		battleWidget.SetBattleIndex(battleIndex);
		_briefingWidget = battleWidget;
		InitAndShowMission(mission);
	}
	
	public void			ShowMissionBriefingPreview(BattleMissionPreviewWidget battleWidget, PVSEMetaDataBattle missionPreview, int battleIndex)
	{
		// Null unsubscribes from the current mission without subscribing to another, and false
		// leaves the previous widget undisposed.
		CleanUpPreviousIfAny(null, false);
		_briefingWidget = battleWidget;
		battleWidget.ShowPreview(missionPreview, battleIndex);
	}
	
	private void		CleanUpPreviousIfAny(IMissionPresenter mission, bool cleanWidget = true)
	{
		// Only an earlier, different mission is unsubscribed here.
		if(_mission != null && _mission != mission)
			_mission.RemoveDifficultyChangedListener(this);
		
		_mission = mission;
		
		if(mission != null)
			_mission.AddDifficultyChangedListener(this);
		
		if(_briefingWidget != null)
		{
			if(cleanWidget)
				_briefingWidget.Dispose();
		}
	}

	/// <summary>
	/// Wires the widget to the shared services and subscribes to its two buttons, then draws the
	/// mission; _briefingWidget must be assigned before this call.
	/// </summary>
	private void		InitAndShowMission(IMissionPresenter mission)
	{
		_briefingWidget.Init(Service.ViewPresenter, Service.UiFactory, Service.UIStateMachine, Service.TimerController, Service.ViewPresenter.NetworkStatus);
		_briefingWidget.OnStartBattleClicked += HandleOnStartBattleClicked;
		_briefingWidget.OnReplaceTargetClicked += HandleOnReplaceTargetClicked;
		UpdateBriefing(mission);
	}
	
	private void														UpdateBriefing(IMissionPresenter mission)
	{
		// Difficulty indicators are shown only once that feature is unlocked for the player.
		if(_briefingWidget != null)
			_briefingWidget.Show(mission, Service.ViewPresenter.IsFeatureUnlocked(FeatureType.DifficultyIndicators));
	}

	private void		HandleOnStartBattleClicked(IMissionPresenter mission)
	{
		IRegimentCollection			regimentCollection = Service.ViewPresenter.GetRegimentCollection();
		// The requirement is capped at the player's total regiment count: a mission asking for 5
		// when only 3 exist requires 3, so with 2 available the shortage popup opens, and with 3
		// the mission starts.
		int							minRegisForMission = Math.Min(mission.MinUnitsToBringByPlayer, regimentCollection.NumTotalRegiments);

		if(regimentCollection.NumAvailableRegiments < minRegisForMission)
		{
			// The first callback opens the barracks; the second, on decline, does nothing.
			Service.PopupFactory.ShowNotEnoughRegimentsPopup(regimentCollection.Recovery.InstantFinishCost, minRegisForMission, () => 
			{
				Service.UIStateMachine.OpenBarracks(0);
			}, () =>
			{
				//does nothing	
			});
		}
		else
		{
			Service.ActionPresenter.StartMission(mission);
		}
	}

	private void		HandleOnReplaceTargetClicked(IMissionPresenter mission)
	{
		// The diamond entry is only shown in the confirmation and shortage popups; affordability
		// is checked against the full cost list.
		ICostPresenter	cost = HeroLinq.Enumerable.FirstOrDefault(mission.ReplacementCost, cost2 => cost2.Type == PurchaseServices.DIAMONDS);
		
		if(Service.ViewPresenter.CanAfford(mission.ReplacementCost, true))
		{
			ReplaceTargetPopupWidget		popup = Service.UiFactory.GetInstance<ReplaceTargetPopupWidget>();
			
			popup.Show(LocalizationManager.GetLocalizedString("WorldMap_BattleBriefing_ReplacementConfirmationTitle"),
						   LocalizationManager.GetLocalizedString("WorldMap_BattleBriefing_ReplacementConfirmationDescription"),
						   string.Empty,
						   () =>
						   {
								//cancel action
							    //do nothing
						   }, LocalizationManager.GetLocalizedString("WorldMap_BattleBriefing_ReplacementConfirmationConfirmButton"),
						   () =>
						   {
							    //replace action
						  		Service.ActionPresenter.ReplaceMissionTarget(mission);
						   }, 
						   cost);
		}
		else
		{
			Service.PopupFactory.ShowNotEnoughDiamondsPopup(cost, "new_pvp_target");
		}
	}
	
	
	public void	SetupHooks()
	{
		// Needs InitializeScreenServices to have run, and is paired with RemoveHooks, which
		// unregisters this observer.
		_missionReplacedStatusObserver = Service.ViewPresenter.GetMissionReplacedStatusObserver();
		_missionReplacedStatusObserver.RegisterObserver(this);
	}
	
	public void	RemoveHooks()
	{
		// A second call finds the observer null and skips unregistering.
		if(_missionReplacedStatusObserver != null)
		{
			_missionReplacedStatusObserver.UnRegisterObserver(this);
			_missionReplacedStatusObserver = null;
		}
		if(_mission != null)
			_mission.RemoveDifficultyChangedListener(this);
	}
	
	public void HideBriefing()
	{
		if(_briefingWidget != null)
		{
			_briefingWidget.Dispose();
			_briefingWidget= null;
		}
		
		// Clears the 3D selection made in ShowMissionBriefing.
		Service.ViewPresenter.WorldMap3DActions.DeselectCurrent3DIndicator();
		if(_mission != null)
			_mission.RemoveDifficultyChangedListener(this);
		_mission = null;
	}
	
	public void	HandleOnMissionReplaced(IMissionPresenter newMission)
	{
		// Redraws the current widget with the new mission.
		UpdateBriefing(newMission);
	}
	
	public void	OnMissionDifficultyChanged(IMissionPresenter mission)
	{
		UpdateBriefing(mission);
	}
}

/*
 * Holds the shared services of the world-map screen as one lazily created instance that every
 * BaseService and screen view reaches through Instance. InitializeScreenServices stores the
 * injected presenters, factories and controllers, then builds the dependent helpers from them, so
 * the properties stay null until it has run. Each call replaces all helpers with new ones.
 */
using System;
using HeroUI.Presenter;
using HeroUI.Presenter.Objects;
using HeroUI.Tooltips;
using HeroUI;
using Hero.Tracking;
using Hero.Network;
using BattleInfoText;
using UnityEngine;
using HeroUI.Screens;

//service for the screen view
//manages missions/store/battle_briefings/popups/bip/factory instances...
//link to everything needed at initialization


public class ScreenServices
{
	/// <summary>
	/// Created on first access to Instance, not on initialization; the private constructor leaves
	/// every property unset.
	/// </summary>
	private static ScreenServices _instance;
	//ui
	public TimerController			TimerController { get; private set; }
	public IUIExecutor				UIStateMachine { get; private set; }
	public IViewPresenter			ViewPresenter { get; private set; }
	public IActionPresenter			ActionPresenter { get; private set; }
	public IPopupFactory			PopupFactory { get; private set; }
	public IUnityResourceInstantiator		UiFactory { get; private set; }
	//tooltip			
	public TooltipPool				TooltipPool { get; private set; }
	public ITooltipManager			TooltipManager { get; private set; }
	public ITooltipManager			DownTooltipManager { get; private set; }
	//subservice services
	//map
	public MissionServices			Missions { get; private set; }
	//store
	public PurchaseServices			Purchases { get; private set; }
	//Screen Manager
	public ScreenViewManager		ScreenView { get; private set; }
	//network
	public INetworkStatusPresenter	NetworkStatus { get; private set; }
	//tracking
	public TrackingController		TrackingController { get; private set; }
	//widget factory
	public WidgetFactory			WidgetFactory { get; private set; }
	//server and data
	public Server					GameServer { get; private set; }
	//screen popup queue
	public WorldMapPopupQueue		PopupQueue { get; private set; }
	//bip
	public BITQueue					BITQueue { get; private set; }
	//Action status
	public UIStateHandlerFactory 	StateFactory { get; private set; }
	
	
	private ScreenServices()
	{
	}
	
	public static ScreenServices	Instance	
	{
		get
		{
			if(_instance == null)
				_instance = new ScreenServices();
			return _instance;
		}
	}
	
	public void						InitializeScreenServices(IUIExecutor uiStateMachine, IViewPresenter viewPresenter, IActionPresenter actionPresenter,
		TimerController timerController, IPopupFactory popupFactory, IUnityResourceInstantiator uiFactory, TrackingController trackingController, Server server, UIStateHandlerFactory stateFactory)
	{
		UIStateMachine = uiStateMachine;
		ViewPresenter = viewPresenter;
		TimerController = timerController;
		ActionPresenter = actionPresenter;
		PopupFactory = popupFactory; 
		UiFactory = uiFactory;
		// Taken from viewPresenter, so a null viewPresenter throws here.
		NetworkStatus = viewPresenter.NetworkStatus;
		TrackingController = trackingController;
		GameServer = server;
		StateFactory = stateFactory;

		// The pool must exist before the two tooltip managers, which share it.
		TooltipPool = new TooltipPool(uiFactory);
		// These sub-services take no arguments and read the properties above through
		// BaseService.Service, so they depend on those assignments.
		Missions = new MissionServices();
		Purchases = new PurchaseServices();
		ScreenView = new ScreenViewManager();
		TooltipManager = new BattleBriefingTooltipManager(uiFactory, TooltipPool);
		DownTooltipManager = new DownTooltipManager(uiFactory, TooltipPool);
		
		// Receives this instance and reads its members when creating widgets.
		WidgetFactory = new WidgetFactory(this);
		
		// Takes its state machine and tutorial controller from GameFlowManager rather than from
		// the uiStateMachine argument.
		PopupQueue = new WorldMapPopupQueue(GameFlowManager._UIStateMachine, popupFactory, GameFlowManager._TutorialController);
		// A new queue is created on every initialization.
		BITQueue = BITSystem.CreateNewQueue();
	}
}

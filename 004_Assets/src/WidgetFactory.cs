/*
 * Builds expedition slot widgets from the UI factory, activating, showing and naming each after
 * its slot id, and routes the widget's button click to the given callback.
 */
using System;
using UnityEngine;
using BattleInfoText;
using HeroUI;
using HeroUI.Presenter;
using HeroUI.Presenter.Objects;
using HeroUI.Widgets;
using Hero.Tracking;

public class WidgetFactory
{
	private ScreenServices	services;
	
	public WidgetFactory(ScreenServices services)
	{
		this.services = services;
	}
	
	public	ExpeditionSlotWidget			CreateSlotWidget(IExpeditionSlotPresenter slot, Action<IExpeditionSlotPresenter> onClicked)
	{
		ExpeditionSlotWidget	widget = services.UiFactory.GetInstance<ExpeditionSlotWidget>();
		widget.gameObject.SetActive(true);
		widget.Show(services, slot);
		widget.name = "Slot_" + slot.Id;
		UIButton				btn = widget.GetComponent<UIButton>();
		
		if(btn != null)
		{
			btn.onClick.Add(new EventDelegate(() => 
			{
				if(onClicked != null)
					onClicked(widget.Slot);
			}));
		}
		
		return widget;
	}

}

/*
 * Shows one medal from a Brigand Island battle and lets the player award it to a regiment. Show
 * stores the battle results, payload, medal id and callback, sets the label and visual state, and
 * wires the button to open a regiment picker. The picker opens only while the state is needPickUp.
 * When a regiment is picked, RegimentSelected finds that regiment's entry in the battle payload by
 * player id, then regiment id. It adds the medal id to the entry's items, switches to pickedUp and
 * invokes the callback. A failed lookup is logged, and the state is left unchanged.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Hero.Network;
using UnityEngine;
using HeroUI.Presenter.Objects;
using HeroUI.Widgets;
using Alsanor.Services.ErrorAnalytics;

namespace HeroUI.Screens.BrigandIsland.Widgets
{
    public class BrigandIslandMedalWidget: MonoBehaviour
    {
        public UILabel qualityLabel;
        public UISprite Completed;
        public UILabel CallToAction;
        public GameObject CollectButton;
        public UISprite Medal;
        public Color FailedColor;
        public Color CollectColor;
        public Color  BaseColor;
        
        public UIButton Button;
        public UIPlaySound PlaySound;
        public AudioClip LockSound;
        public AudioClip UnLockedSound;
        
        Action _onRegimentPicked;
        /// <summary>
        /// Set once the medal has been added to a regiment entry and never reset, so this widget
        /// adds it at most once.
        /// </summary>
        bool _isSelected = false;
        BattleView.BattleResultsInfo _resultsInfo;
        FinishBattlePayload _payload;
        string _medal;
        BrigandIslandMedalScreen.DisplayState _pickableState;
        
        public void Show(BattleView.BattleResultsInfo results, FinishBattlePayload payload, string medal, BrigandIslandMedalScreen.DisplayState pickable, Action OnRegimentPicked)
        {
            _resultsInfo = results;
            _payload = payload;
            _medal = medal;
            _onRegimentPicked = OnRegimentPicked;
            
            var name = NamingConventions.Localization.BrigandIslandMedalName(medal);
            qualityLabel.text = LocalizationManager.GetLocalizedString(name);

            UpdateVisualState(pickable, medal);

            var options = new RegimentDisplayOptions
            {
                ShowShardProgress = true,
            };

            // Cleared before adding, so calling Show again does not stack click handlers.
            Button.onClick.Clear();
            Button.onClick.Add(new EventDelegate(() =>
            {
                // The state is checked at click time, so the button does nothing once the medal
                // has been picked up or failed.
                if (_pickableState == BrigandIslandMedalScreen.DisplayState.needPickUp)
                {
                    ScreenServices.Instance.PopupFactory.ShowPickRegimentsPopup(_resultsInfo, RegimentSelected, options);
                }
            }));
        }

        /// <summary>
        /// The state off shows failure text and the empty medal sprite, needPickUp shows the
        /// collect button, and pickedUp shows the completed mark; any other state leaves the
        /// visuals as they were.
        /// </summary>
        void UpdateVisualState(BrigandIslandMedalScreen.DisplayState pickable, string medal)
        {
            _pickableState = pickable;
            if(_pickableState == BrigandIslandMedalScreen.DisplayState.off)
            {
                CollectButton.gameObject.SetActive(false);
                Completed.gameObject.SetActive(false);
                CallToAction.gameObject.SetActive(true);
                CallToAction.text = LocalizationManager.GetLocalizedString("BrigandIsland_Failed_Medal");
                CallToAction.color = FailedColor; 
                Medal.spriteName = "brigand_empty_medal";
            }
            else if (_pickableState == BrigandIslandMedalScreen.DisplayState.needPickUp)
            {
                CollectButton.gameObject.SetActive(true);
                Completed.gameObject.SetActive(false);
                CallToAction.gameObject.SetActive(false);
                // The sprite name is built from the medal id; an id of abc gives
                // brigand_abc_medal.
                Medal.spriteName = $"brigand_{medal}_medal";
            }
            else if (_pickableState == BrigandIslandMedalScreen.DisplayState.pickedUp)
            {
                CollectButton.gameObject.SetActive(false);
                Completed.gameObject.SetActive(true);
                // In this state CallToAction keeps its active flag and only has its text cleared
                // and colour reset.
                CallToAction.text = string.Empty;
                CallToAction.color = BaseColor;
                Medal.spriteName = $"brigand_{medal}_medal";
            }
            
            // The click sound is the unlocked clip only while the medal can be collected; every
            // other state gets the lock clip.
            if (PlaySound != null)
            {
                PlaySound.audioClip = _pickableState == BrigandIslandMedalScreen.DisplayState.needPickUp ? 
                    UnLockedSound : LockSound;
            }
        }
        
        /// <summary>
        /// True for every state except needPickUp, so a failed medal also counts as done.
        /// </summary>
        public bool IsSelected()
        {
            return _pickableState != BrigandIslandMedalScreen.DisplayState.needPickUp;  
        }

        public void RegimentSelected(IRegimentPresenter presenter)
        {
            string playerId = GameFlowManager._PlayerState.uuid.ToString();

            Dictionary<string, BattleRegimentPayload> playerRegiments = null;
            if (!_payload.battleResults.regiments.TryGetValue(playerId, out playerRegiments))
            {
                ReportError("playerID", playerId);
                return;
            }
            
            BattleRegimentPayload regimentItem = null; 
            if (!playerRegiments.TryGetValue(presenter.Id, out regimentItem))
            {
                ReportError("presenterId", presenter.Id);
                return;
            }

            // The medal is added only if the entry lacks it and this widget has not added it
            // before; either way the state becomes pickedUp and the callback fires.
            if (!regimentItem.itemIds.Contains(_medal) && !_isSelected)
            {
                _isSelected = true;
                regimentItem.itemIds.Add(_medal);
            }

            UpdateVisualState(BrigandIslandMedalScreen.DisplayState.pickedUp, _medal);
               
            _onRegimentPicked();
        }

        void ReportError(string key, string value)
        {
            var dict = new Dictionary<string, object>
            {
                { key, value },
            };
            // The failed key and its value go into the log's context dictionary.
            Log.Error("BrigandIslandMedalWidget", "Failed to get Regiment to award medal", dict);
        }
    }
}

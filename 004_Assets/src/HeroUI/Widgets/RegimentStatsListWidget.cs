/*
 * Builds and drives a regiment stats panel. Init creates one stat widget under each assigned
 * Transform anchor and stores it in a dictionary keyed by StatType, and the public setters write
 * text, icons and colours into those widgets by key. ShowRegimentWithStats swaps the observed
 * regiment by unlistening the old one and listening to the new one. It then fills the stats, the
 * decimate target icons and the stack size, and activates the panel. As a recovery observer, each
 * recovery callback re-reads the regiment's recovered stack size into the Stacksize entry. Init
 * must run before any other call, because the dictionary and the instantiator are only set there.
 */
using System.Collections;
using System.Collections.Generic;
using HeroUI.Presenter.Objects;
using HeroUI.Presenter.Observers;
using HeroUI.Screens.Barracks;
using UnityEngine;

namespace HeroUI.Widgets
{
    public class RegimentStatsListWidget : UIWidget<RegimentStatsListWidget>, IWaitingTimeObserver, IRegimentRecoveringObserver
    {
        /// <summary>
        /// Table that holds the stat rows; SetStats repositions it after toggling the lightning and
        /// critical rows, so the remaining visible rows are laid out again.
        /// </summary>
        public UITable StatsWeaponTable;
        public Transform StackSize;
        public Transform AverageDamage;
        public DecimateTargetsDescriptionWidget DecimateTargets;
        public Transform AttackRating;
        public Transform DefenseRating;
        public Transform ResistanceRating;
        public Transform CriticalChance;
        public Transform CriticalBonus;
        public Transform Hitpoints;
        public Transform MovementPoints;
        public Transform AttackRange;
        public Transform DecimateBonus;
        public Transform LightningChance;
        public Transform LightningDamage;
        /// <summary>
        /// Maps each stat type to the widget created for it in Init. Most setters silently skip
        /// types that are missing here, but SetFormationSize indexes Stacksize directly.
        /// </summary>
        private Dictionary<StatType, ARegimentStatWidget> _statLabels;
        private IRegimentPresenter _regiment;
        private IUnityResourceInstantiator _instantiator;

        public Dictionary<StatType, ARegimentStatWidget> StatWidgets
        {
            get
            {
                return _statLabels;
            }
        }

        /// <summary>
        /// When false, the recovered stack size is never written into the panel; Init sets it to
        /// true.
        /// </summary>
        public bool ShowRecoveringStacksize { get; set; }

        public void Init(IUnityResourceInstantiator instantiator)
        {
            // Calling Init again replaces this map, so widgets created by an earlier call can no
            // longer be reached through it.
            _statLabels = new Dictionary<StatType, ARegimentStatWidget>();
            _instantiator = instantiator;

            // Stack size uses the single-value widget type, and every other stat uses
            // RegimentStatWidget. Dictionary.Add throws if the same type is registered twice.
            AddSingleStatLabel(StatType.Stacksize, StackSize);
            AddStatLabel(StatType.AverageAttackPower, AverageDamage);
            AddStatLabel(StatType.Hitpoints, Hitpoints);
            AddStatLabel(StatType.AttackRating, AttackRating);
            AddStatLabel(StatType.Armor, DefenseRating);
            AddStatLabel(StatType.Resistance, ResistanceRating);
            AddStatLabel(StatType.CriticalChance, CriticalChance);
            AddStatLabel(StatType.CriticalBonus, CriticalBonus);
            AddStatLabel(StatType.MovementRange, MovementPoints);
            AddStatLabel(StatType.AttackRange, AttackRange);
            AddStatLabel(StatType.Decimate, DecimateBonus);
            AddStatLabel(StatType.LightningBonusMinMax, LightningDamage);
            AddStatLabel(StatType.LightningJumpChance, LightningChance);

            ShowRecoveringStacksize = true;
        }

        /// <summary>
        /// Instantiates a stat widget under the anchor and registers it. Average attack power gets
        /// width 240, and movement range and attack range get width 190, all with a right pivot;
        /// other stats keep the prefab layout.
        /// </summary>
        private void AddStatLabel(StatType statType, Transform pivot)
        {
            var statWidget = GetStatWidget(pivot) as RegimentStatWidget;
            if (statType == StatType.AverageAttackPower || statType == StatType.Stacksize)
            {
                statWidget.SetWidgetWidth(240);
                statWidget.SetWidgetPivot(UIWidget.Pivot.Right);
            }
            else if (statType == StatType.MovementRange || statType == StatType.AttackRange)
            {
                statWidget.SetWidgetWidth(190);
                statWidget.SetWidgetPivot(UIWidget.Pivot.Right);
            }

            _statLabels.Add(statType, statWidget);
        }

        private void AddSingleStatLabel(StatType statType, Transform pivot)
        {
            var statWidget = GetSingleStatWidget(pivot);
            _statLabels.Add(statType, statWidget);
        }

        private RegimentStatWidget GetStatWidget(Transform pivot)
        {
            var statWidget = _instantiator.GetInstance<RegimentStatWidget>(pivot);
            // Zeroes the local position so the widget sits exactly on its anchor Transform.
            statWidget.transform.localPosition = Vector3.zero;
            return statWidget;
        }

        private RegimentSingleStatWidget GetSingleStatWidget(Transform pivot)
        {
            var statWidget = _instantiator.GetInstance<RegimentSingleStatWidget>(pivot);
            statWidget.transform.localPosition = Vector3.zero;
            return statWidget;
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Close()
        {
            Unhook();
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Unknown stat types are ignored. Title and description default to empty, and the
        /// comparison defaults to Neutral.
        /// </summary>
        public void SetStatLabel(StatType statType, string value, string spriteName, string title = "", string description = "", ComparisionType benefit = ComparisionType.Neutral)
        {
            if (_statLabels.ContainsKey(statType))
            {
                _statLabels[statType].SetContent(value, title, description, spriteName, benefit);
            }
        }

        public void SetStatColor(StatType statType, Color color)
        {
            if (_statLabels.ContainsKey(statType))
            {
                _statLabels[statType].ShowStatColor(color);
            }
        }

        public void SetDecimateTargets(string[] spriteNames, string title, string description)
        {
            DecimateTargets.SetContent(title, description, spriteNames);
        }

        /// <summary>
        /// Indexes Stacksize without a presence check, so Init must already have run. The
        /// comparison is always Neutral.
        /// </summary>
        public void SetFormationSize(string value, string spriteName, string title, string description)
        {
            _statLabels[StatType.Stacksize].SetContent(value, title, description, spriteName, ComparisionType.Neutral);
        }

        public void ShowRegiment(IRegimentPresenter regiment)
        {
            ShowRegimentWithStats(regiment, regiment.Stats);
        }

        /// <summary>
        /// The order matters. Unhook drops the previous regiment's listener before the field is
        /// overwritten, and Hook then registers on the new regiment. The refresh inside SetStats is
        /// skipped while the panel is still hidden, so Show runs before the final
        /// RefreshRegimentStackSize to make that write happen.
        /// </summary>
        public void ShowRegimentWithStats(IRegimentPresenter regiment, IStatsPresenter stats)
        {
            Unhook();
            _regiment = regiment;
            Hook();
            SetStats(stats);
            SetDecimateTargets(regiment);
            Show();
            RefreshRegimentStackSize();
        }

        /// <summary>
        /// Writes the regiment's recovered stack size as text (12 becomes "12") with the Units icon
        /// and a localized title and description. Does nothing while the panel is inactive in the
        /// hierarchy or when ShowRecoveringStacksize is false; otherwise _regiment must be set.
        /// </summary>
        private void RefreshRegimentStackSize()
        {
            if (ShowRecoveringStacksize && gameObject.activeInHierarchy)
            {
                var stackValue = _regiment.RecoveredStackSize.ToString();

                SetFormationSize(stackValue, NamingConventions.Assets.StatsIcon("Units"), LocalizationManager.GetLocalizedString("Stats_StackSize"), LocalizationManager.GetLocalizedString("Stats_StackSize_Desc"));
            }
        }

        /// <summary>
        /// Stops recovery callbacks and clears _regiment, so after Close the panel no longer reacts
        /// until a new ShowRegiment call.
        /// </summary>
        private void Unhook()
        {
            if (_regiment != null)
            {
                _regiment.UnlistenRecovery(this);
                _regiment = null;
            }
        }

        private void Hook()
        {
            if (_regiment != null)
            {
                _regiment.ListenRecovery(this);
            }
        }

        private void ShowStatUpdatedAnimation(StatType stat)
        {
            if (_statLabels.ContainsKey(stat))
            {
                var widget = _statLabels[stat];
                widget.ShowStatUpdatedAnimation();
            }
        }

        private void ShowStatDiffAnimation(StatType stat)
        {
            if (_statLabels.ContainsKey(stat))
            {
                var widget = _statLabels[stat];
                widget.ShowStatDiffAnimation();
            }
        }

        /// <summary>
        /// Counts the label from PrevValue to Value over duration seconds with SmoothStep easing,
        /// truncating each frame's value to int and appending % for percentage stats. Example:
        /// PrevValue 10, Value 20, duration 0.5; at elapsed 0.25 the eased fraction is 0.5, giving
        /// 15. The last pass runs with elapsed at or past duration, where SmoothStep clamps to 1,
        /// so the label ends on Value truncated to int.
        /// </summary>
        private IEnumerator StatNumberInterpolateAnim(IStatPresenter stat, float duration)
        {
            float elapsed = 0f;
            Color color = new Color(63.0f / 255.0f, 57.0f / 255.0f, 52.0f / 255.0f);
            var startColorTween = true;

            while (elapsed < duration)
            {
                elapsed += Time.deltaTime;
                var interp = (int)Mathf.Lerp(stat.PrevValue, stat.Value, Mathf.SmoothStep(0.0f, 1.0f, elapsed / duration));
                var formattedValue = interp.ToString();
                if (stat.IsPercentage)
                {
                    formattedValue += "%";
                }

                SetStatLabel(stat.Type, formattedValue, stat.IconName, stat.ShortTitle, stat.Description, ComparisionType.Neutral);

                // The neutral colour is applied only on the first frame of the count.
                if (startColorTween)
                {
                    startColorTween = false;
                    SetStatColor(stat.Type, color);
                }

                yield return new WaitForEndOfFrame();
            }

            // For the lightning bonus, the count ends by writing its StringValue, which replaces
            // the plain integer shown during interpolation.
            if (stat.Type == StatType.LightningBonusMinMax)
            {
                SetStatLabel(stat.Type, stat.StringValue, stat.IconName, stat.ShortTitle, stat.Description, ComparisionType.Neutral);
            }
        }

        /// <summary>
        /// Plays the widget's update animation, then starts a half-second count on this
        /// MonoBehaviour. Unity stops the coroutine if the object is deactivated.
        /// </summary>
        public void AnimateStatChange(IStatPresenter stat)
        {
            ShowStatUpdatedAnimation(stat.Type);
            StartCoroutine(StatNumberInterpolateAnim(stat, .5f));
        }

        /// <summary>
        /// Every stat with a Positive or Negative comparison gets a counting animation, and the
        /// first step of that count runs synchronously inside StartCoroutine. The SetStatLabel
        /// below then writes the final StringValue for the current frame, and later frames of the
        /// count overwrite it.
        /// </summary>
        public void ShowStatUpgradeAnimation(IStatsPresenter prevComparedStats)
        {
            var stats = prevComparedStats.Stats;
            Color color = new Color(63.0f / 255.0f, 57.0f / 255.0f, 52.0f / 255.0f);
            var startColorTween = true;

            for (var i = 0; i < stats.Keys.Count; ++i)
            {
                var key = stats.Keys[i];
                var stat = stats[key];
                var stringValue = stat.StringValue;

                if (stat.Comparision == ComparisionType.Negative)
                {
                    AnimateStatChange(stat);
                }
                else if (stat.Comparision == ComparisionType.Positive)
                {
                    AnimateStatChange(stat);
                }

                SetStatLabel(key, stringValue, stat.IconName, stat.ShortTitle, stat.Description, ComparisionType.Neutral);

                // Only the first stat in key order receives the neutral colour here.
                if (startColorTween)
                {
                    startColorTween = false;
                    SetStatColor(key, color);
                }
            }

            RefreshRegimentStackSize();
        }

        /// <summary>
        /// The average damage icon becomes "Generic_Icon_" followed by the damage type text.
        /// </summary>
        private void SetDamageType(string damageType)
        {
            if (_statLabels.ContainsKey(StatType.AverageAttackPower))
            {
                var avg = _statLabels[StatType.AverageAttackPower] as RegimentStatWidget;
                avg.Icon.spriteName = "Generic_Icon_" + damageType;
            }
        }

        private void SetMovementType(BattleLogic.Units.MovementType movementType)
        {
            if (_statLabels.ContainsKey(StatType.MovementRange))
            {
                var avg = _statLabels[StatType.MovementRange] as RegimentStatWidget;
                // Picks the Move icon for walking regiments and the Fly icon for every other
                // movement type, reading the type from _regiment.
                avg.Icon.spriteName = "Generic_Icon_" + (_regiment.MovementType == BattleLogic.Units.MovementType.Walking ? "Move" : "Fly");
            }
        }

        /// <summary>
        /// Fills every stat from the presenter. Negative comparisons turn red and Positive ones
        /// green, both with a diff animation; all others use the dark neutral colour. A
        /// LightningJumpChance above zero swaps the critical chance and critical bonus rows for the
        /// two lightning rows. Damage and movement icons are only updated when a regiment is set.
        /// </summary>
        public void SetStats(IStatsPresenter statsPresenter)
        {
            var stats = statsPresenter.Stats;

            var showLightning = false;

            for (var i = 0; i < stats.Keys.Count; ++i)
            {
                var key = stats.Keys[i];
                var stat = stats[key];
                var stringValue = stat.StringValue;

                // Colours are given as 0–255 channel values divided by 255; for example, 63/255 is
                // about 0.247.
                var statColor = new Color(63.0f / 255.0f, 57.0f / 255.0f, 52.0f / 255.0f);
                if (stat.Comparision == ComparisionType.Negative)
                {
                    statColor = new Color(213.0f / 255.0f, 27.0f / 255.0f, 27.0f / 255.0f);
                    ShowStatDiffAnimation(stat.Type);
                }
                else if (stat.Comparision == ComparisionType.Positive)
                {
                    statColor = new Color(0.0f, 160.0f / 255.0f, 20.0f / 255.0f);
                    ShowStatDiffAnimation(stat.Type);
                }

                SetStatLabel(key, stringValue, stat.IconName, stat.ShortTitle, stat.Description, stat.Comparision);
                SetStatColor(key, statColor);

                if (key == StatType.LightningJumpChance && stat.Value > 0)
                {
                    showLightning = true;
                }
            }

            LightningChance.gameObject.SetActive(showLightning);
            LightningDamage.gameObject.SetActive(showLightning);
            CriticalChance.gameObject.SetActive(!showLightning);
            CriticalBonus.gameObject.SetActive(!showLightning);
            StatsWeaponTable.Reposition();
            RefreshRegimentStackSize();

            if (_regiment != null)
            {
                SetDamageType(_regiment.DamageType);
                SetMovementType(_regiment.MovementType);
            }
        }

        /// <summary>
        /// Collects the icon name of each decimate target, in enumeration order, into an array for
        /// the decimate widget.
        /// </summary>
        private void SetDecimateTargets(IRegimentPresenter regiment)
        {
            var targetIconNames = regiment.DecimateTargets.ToArray();
            var spriteNames = new string[targetIconNames.Length];

            for (int i = 0; i < spriteNames.Length; i++)
            {
                spriteNames[i] = targetIconNames[i].IconName;
            }

            SetDecimateTargets(spriteNames, LocalizationManager.GetLocalizedString("Stats_DecimateTarget"), LocalizationManager.GetLocalizedString("Stats_DecimateTarget_Desc"));
        }


        /// <summary>
        /// Start, partial and full recovery all re-read the recovered stack size, and the refresh
        /// does nothing while the panel is hidden.
        /// </summary>
        public void StartRecovery()
        {
            RefreshRegimentStackSize();
        }

        public void PartialRecovery()
        {
            RefreshRegimentStackSize();
        }

        public void FullRecovery()
        {
            RefreshRegimentStackSize();
        }

        /// <summary>
        /// Has an empty body, so waiting-time changes leave the panel unchanged.
        /// </summary>
        public void RemainingTimeChanged()
        {
        }
    }
}

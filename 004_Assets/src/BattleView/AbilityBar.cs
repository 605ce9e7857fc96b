/*
 * Drives a battle bar of ability icons for one unit, together with a unit info popup and an
 * ability tooltip. Awake creates and hides the popup, and Init must supply the data sources before
 * ShowUnitInfoPopup can use them. Show rebuilds the icons from the unit's active abilities and
 * then its passive ones. Icon clicks are only forwarded through OnAbilitySelected, while
 * ClickAbility is the separate entry that marks the selection, fills the tooltip and closes the
 * popup. currentIcons is the shared list that selection, tooltip placement and unloading all walk,
 * and currentUnit is the unit the popup reopens for.
 */
using System.Collections.Generic;

using BattleLogic;
using BattleLogic.Abilities;

using BattleExtension.Formulas;

using HeroUI;
using HeroUI.Presenter.Objects;
using HeroUI.Widgets;

using UnityEngine;

namespace BattleView
{
    /// <summary>
    /// Observes clicks on its own popup, so a click on the popup itself closes it through
    /// HandleOnClicked.
    /// </summary>
    public class AbilityBar : MonoBehaviour, IWidgetClickObserver<UnitInfoPopupWidget>
    {
        public Transform UnitInfoPopupPosition;
        public GameObject UnitInfoPopupSelectedState;
        public AbilityIcon AbilityIconPrefab;
        public BattleTooltip AbilityTooltip;
        public UITable Table;

        public System.Action<IAbility> OnAbilitySelected;
        public System.Action OnUnitInfoButtonPressed;

        /// <summary>
        /// Set only by Init, together with the two fields below; ShowUnitInfoPopup reads all three.
        /// </summary>
        private IXpFormula xpFormula;

        private IViewDataSourceDelegate viewDataSourceDelegate;
        private IMetaGameUnitCollection metaGameUnitCollection;

        private UnitInfoPopupWidget infoPopupWidget;

        /// <summary>
        /// Unit last passed to Show; the info button and RefreshInfoPopup reopen the popup for this
        /// unit.
        /// </summary>
        private BattleView.UIStateMachine.IUnit currentUnit;

        /// <summary>
        /// Chooses between the player and enemy context lookup for the popup, and gates the rally
        /// checkmark on selection.
        /// </summary>
        private bool _isHuman;

        /// <summary>
        /// Icons currently parented under the table; emptied by UnloadIcons and refilled on each
        /// Show.
        /// </summary>
        private List<AbilityIcon> currentIcons = new List<AbilityIcon>();

        private void Awake()
        {
            Table.sorting = UITable.Sorting.Alphabetic;

            // Non-pooling instantiator over the shared resources manager; the same instance is
            // passed on to the popup's Init.
            IUnityResourceInstantiator unityResourceInstantiator = new NotPoolingUiInstantiator(ResourcesManager.Instance);

            infoPopupWidget = unityResourceInstantiator.GetInstance<UnitInfoPopupWidget>(UnitInfoPopupPosition, Vector3.zero);
            infoPopupWidget.Init(unityResourceInstantiator);
            // Starting hidden means RefreshInfoPopup does not open the popup on the first Show.
            infoPopupWidget.Hide();
            infoPopupWidget.RegisterClickObserver(this);
        }

        public void Init(IViewDataSourceDelegate viewDataSourceDelegate, IMetaGameUnitCollection metaGameUnitCollection, IXpFormula xpFormula, bool isHuman)
        {
            this.viewDataSourceDelegate = viewDataSourceDelegate;
            this.metaGameUnitCollection = metaGameUnitCollection;
            this.xpFormula = xpFormula;
            _isHuman = isHuman;
        }

        /// <summary>
        /// Activates the bar, destroys the previous icons and adds one per active ability, then one
        /// per passive ability when showPassives is set, with a single running index: 3 actives and
        /// 2 passives get indices 0, 1, 2 and then 3, 4. Reposition lays them out, and a popup that
        /// is already open is redrawn for the new unit.
        /// </summary>
        public void Show(BattleView.UIStateMachine.IUnit unit, bool showPassives)
        {
            gameObject.SetActive(true);
            currentUnit = unit;

            UnloadIcons();

            var sortingIndex = 0;
            foreach (var ability in unit.Base.Abilities)
            {
                AddAbilityIcon(ability, sortingIndex++, false);
            }
            if (showPassives)
            {
                foreach (var ability in unit.Base.PassiveAbilities)
                {
                    AddAbilityIcon(ability, sortingIndex++, true);
                }
            }

            Table.Reposition();

            RefreshInfoPopup();
        }

        /// <summary>
        /// Acts only while the bar is active, so repeated calls do nothing; the icons are kept and
        /// are destroyed only by the next Show or Preload.
        /// </summary>
        public void Hide()
        {
            if (gameObject.activeSelf)
            {
                gameObject.SetActive(false);

                HideUnitInfoPopup();
                ImmediatelyHideAbilityTooltip();
            }
        }

        /// <summary>
        /// Builds ten temporary icons using the sprites for ability numbers 0 to 9, lays them out
        /// once, then destroys them and leaves the bar inactive.
        /// </summary>
        public void Preload()
        {
            gameObject.SetActive(true);

            UnloadIcons();

            for (var i = 0; i < 10; i++)
            {
                var icon = Instantiate(AbilityIconPrefab);
                icon.Icon.spriteName = NamingConventions.Assets.AbilityIcon(i);
                icon.gameObject.SetActive(true);
                icon.transform.parent = Table.transform;
                icon.ShowBorder(false);
                icon.ShowCheckmark(false);

                currentIcons.Add(icon);
            }

            Table.Reposition();

            RefreshInfoPopup();

            UnloadIcons();
            
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Creates an icon from the prefab, picks its sprite from the ability's number, subscribes
        /// HandleOnAbilityClicked to its click event and parents it under the table at the local
        /// origin with unit scale.
        /// </summary>
        private void AddAbilityIcon(IAbility ability, int sortingIndex, bool isPassive)
        {
            var icon = Instantiate(AbilityIconPrefab);

            var number = 0;
            var name = string.Empty;

            number = NamingConventions.Assets.AbilityNumber(ability);
            name = NamingConventions.Assets.BattleAbilityName(ability);

            icon.Icon.spriteName = NamingConventions.Assets.AbilityIcon(number);

            // LightningFX is optional on the prefab; when it is present it is shown only for
            // lightning attacks.
            if (icon.LightningFX != null)
                icon.LightningFX.gameObject.SetActive(ability is LightningAttackAbility);
            
            icon.Ability = ability;
            icon.OnAbilitySelected += HandleOnAbilityClicked;

            icon.gameObject.SetActive(true);
            icon.gameObject.name = "AbilityIcon_" + name;
            icon.transform.parent = Table.transform;
            icon.transform.localPosition = Vector3.zero;
            icon.transform.localScale = Vector3.one;

            icon.SortingIndex = sortingIndex;
            icon.ShowBorder(false);
            icon.ShowCheckmark(false);

            // Replaces the descriptive name set above. The table sorts its children alphabetically
            // by name, so this name sets the icon's place in the row.
            icon.gameObject.name = "ZBarElement_" + sortingIndex;

            icon.Passive.gameObject.SetActive(isPassive);

            // Single-use abilities get a disabled overlay with the same sprite, shown once the
            // ability has been used.
            if (ability is SingleUseAbility)
            {
                icon.Disabled.spriteName =  NamingConventions.Assets.AbilityIcon(number);
                icon.Disabled.gameObject.SetActive((ability as SingleUseAbility).Used);
            }

            currentIcons.Add(icon);
        }

        /// <summary>
        /// Popup observer callback: clicking the popup closes it.
        /// </summary>
        public void HandleOnClicked(UnitInfoPopupWidget popup)
        {
            HideUnitInfoPopup();
        }

        /// <summary>
        /// Icons are created with Instantiate but removed through NGUITools.Destroy; clearing the
        /// list afterwards stops later loops from touching destroyed icons.
        /// </summary>
        private void UnloadIcons()
        {
            foreach (var icon in currentIcons)
            {
		        NGUITools.Destroy(icon.gameObject);
            }

            currentIcons.Clear();
        }

        /// <summary>
        /// Only relays an icon click to the bar's listener; it neither selects the icon nor shows
        /// the tooltip.
        /// </summary>
        public void HandleOnAbilityClicked(IAbility ability)
        {
            if (OnAbilitySelected != null)
            {
                OnAbilitySelected(ability);
            }
        }

        /// <summary>
        /// A passive ability only gets its tooltip and leaves the current selection untouched,
        /// while any other ability also becomes the bordered icon. The unit popup is closed in both
        /// cases.
        /// </summary>
        public void ClickAbility(IAbility ability)
        {
            if (!(ability is IPassiveAbility))
            {
                OnlySelectAbility(ability);
            }

            ShowAbilityTooltip(ability);

            HideUnitInfoPopup();
        }

        private void OnlySelectAbility(IAbility ability)
        {
            // Nova and FuriousWhirlwindAbility count as rally attacks; when _isHuman is set, the
            // selected icon for one of them also shows the checkmark and glow.
            var rallyAttack = ability is Nova || ability is FuriousWhirlwindAbility;

            foreach (var icon in currentIcons)
            {
                // Compares by reference, and every other icon is cleared, so only icons holding
                // this exact ability keep a border.
                var isSelected = icon.Ability == ability;

                icon.ShowBorder(isSelected);
                icon.ShowCheckmark(isSelected && rallyAttack && _isHuman);
            }
        }

        /// <summary>
        /// Notifies the listener first, then toggles the popup for currentUnit.
        /// </summary>
        public void HandleOnUnitInfoPopupButtonClicked()
        {
            if (OnUnitInfoButtonPressed != null)
            {
                OnUnitInfoButtonPressed();
            }

            if (infoPopupWidget.IsVisible())
            {
                HideUnitInfoPopup();
            }
            else
            {
                ShowUnitInfoPopup(currentUnit);
            }
        }

        /// <summary>
        /// Does nothing while the popup is hidden or before Awake has created it.
        /// </summary>
        public void RefreshInfoPopup()
        {
            if (infoPopupWidget != null && infoPopupWidget.IsVisible())
            {
                ShowUnitInfoPopup(currentUnit);
            }
        }

        /// <summary>
        /// Looks up the meta-game context by the unit's view name, in the player or the enemy table
        /// depending on _isHuman. It then builds a presenter from that context, the battle result
        /// for the unit's base and the XP formula, and shows it with the context's faction icon,
        /// turning on the selected-state marker at the same time.
        /// </summary>
        public void ShowUnitInfoPopup(BattleView.UIStateMachine.IUnit unit)
        {
            IMetaGameUnitContext context;

            if (_isHuman)
            {
                context = metaGameUnitCollection.GetMetaGameUnitContextForPlayer(unit.Definition.ViewDefinition.UnitName);
            }
            else
            {
                context = metaGameUnitCollection.GetMetaGameUnitContextForEnemy(unit.Definition.ViewDefinition.UnitName);
            }

            var result = viewDataSourceDelegate.GetUnitResult(unit.Base);
            var presenter = new BattleRegimentPresenter(unit, context, result, xpFormula);

            infoPopupWidget.ShowFor(presenter, context.FactionIcon);
            UnitInfoPopupSelectedState.SetActive(true);
        }

        /// <summary>
        /// Uses activeInHierarchy, so it reads false whenever the popup or any of its parents, this
        /// bar included, is inactive.
        /// </summary>
        public bool IsUnitInfoPopupActive()
        {
            return infoPopupWidget != null && infoPopupWidget.gameObject.activeInHierarchy;
        }

        /// <summary>
        /// Hides the popup and clears the selected-state marker together, so the two stay in step.
        /// </summary>
        public void HideUnitInfoPopup()
        {
            if (infoPopupWidget != null)
            {
                infoPopupWidget.Hide();
                UnitInfoPopupSelectedState.SetActive(false);
            }
        }

        /// <summary>
        /// Shows the ability's title with a fixed localized text in place of its description.
        /// </summary>
        public void ShowDisabledTooltip(IAbility ability)
        {
            var title = LocalizationManager.GetLocalizedString(NamingConventions.Localization.AbilityTitle(ability));

            var description = LocalizationManager.GetLocalizedString("Battle_Ability_UsedAlready");

            ShowTooltip(ability, title, description);
        }

        /// <summary>
        /// Fills the localized description with numbers from the ability's concrete type. Each
        /// check is a separate as-cast, so an ability that matches none of them keeps its
        /// description text unchanged.
        /// </summary>
        private void ShowAbilityTooltip(IAbility ability)
        {
            var title = LocalizationManager.GetLocalizedString(NamingConventions.Localization.AbilityTitle(ability));
            var description = LocalizationManager.GetLocalizedString(NamingConventions.Localization.AbilityDescription(ability));

            var abilityCrippling = ability as CripplingShotAbility;
            string crippling = null;
            if (abilityCrippling != null)
            {
                // Fractions are shown as rounded whole percentages: a BaseDamageMultiplier of 0.25
                // gives "25%", which is passed to SafeFormat together with the turn count.
                crippling = ((int)System.Math.Round(abilityCrippling.BaseDamageMultiplier * 100)) + "%";
                description = StringUtils.SafeFormat(description, crippling, abilityCrippling.BuffExpireTurns);
            }

            var abilityFurious = ability as FuriousWhirlwindAbility;
            string damageBonus = null;
            if (abilityFurious != null)
            {
                damageBonus = ((int)System.Math.Round(abilityFurious.DamageMultiplier * 100)) + "%";
                description = StringUtils.SafeFormat(description, damageBonus);
            }

            var abilityEvasion = ability as EvasionAbility;
            string evasionDamageBonus = null;
            if (abilityEvasion != null)
            {
                evasionDamageBonus = ((int)System.Math.Round(abilityEvasion.DamageBonus * 100)) + "%";
                description = StringUtils.SafeFormat(description, evasionDamageBonus);
            }

            var abilityRush = ability as RushAbility;
            string rushDamageBonus = null;
            if (abilityRush != null)
            {
                rushDamageBonus = ((int)System.Math.Round(abilityRush.DamageBonus * 100)) + "%";
                description = StringUtils.SafeFormat(description, rushDamageBonus, abilityRush.MovementBonus);
            }

            var abilityPushBack = ability as ProtectedFlanksAbility;
            string pushBackDamageBonus = null;
            if (abilityPushBack != null)
            {
                pushBackDamageBonus = ((int)System.Math.Round(abilityPushBack.DamageBonus * 100)) + "%";
                description = StringUtils.SafeFormat(description, pushBackDamageBonus);
            }

            var abilityCounterShock = ability as CounterShockAbility;
            string counterShockDamage = null;
            if (abilityCounterShock != null)
            {
                counterShockDamage = ((int)System.Math.Round(abilityCounterShock.DamageFactor * 100)) + "%";
                description = StringUtils.SafeFormat(description, counterShockDamage, abilityCounterShock.NumCountersPerTurn);
            }

            var abilityMonsterSlayer = ability as MonsterSlayerAbility;
            string monsterSlayerMultiplier = null;
            if (abilityMonsterSlayer != null)
            {
                // Shows only the part above 1: a Multiplier of 1.5 gives (1.5 - 1) * 100 = 50, so
                // "50%".
                monsterSlayerMultiplier = ((int)System.Math.Round((abilityMonsterSlayer.Multiplier - 1) * 100)) + "%";
                description = StringUtils.SafeFormat(description, monsterSlayerMultiplier);
            }

            var abilityLock = ability as LockAbility;
            string lockMultiplier = null;
            if (abilityLock != null)
            {
                // Uses the same offset from 1 as MonsterSlayer above.
                lockMultiplier = ((int)System.Math.Round((abilityLock.DamageMultiplier - 1) * 100)) + "%";
                description = StringUtils.SafeFormat(description, lockMultiplier);
            }

            var abilityMasterOfPlains = ability as MasterOfPlains;
            string masterOfPlainsMultiplier = null;
            if (abilityMasterOfPlains != null)
            {
                // This DamageBonus is reduced by 1 before scaling, while the DamageBonus values of
                // Evasion, Rush and ProtectedFlanks above are scaled directly.
                masterOfPlainsMultiplier = ((int)System.Math.Round((abilityMasterOfPlains.DamageBonus - 1) * 100)) + "%";
                description = StringUtils.SafeFormat(description, masterOfPlainsMultiplier);
            }

            var abilityHealingPresence = ability as HealingPresence;
            string healingPresenceMultiplier = null;
            if (abilityHealingPresence != null)
            {
                healingPresenceMultiplier = ((int)System.Math.Round(abilityHealingPresence.HealPercentage * 100)) + "%";
                description = StringUtils.SafeFormat(description, healingPresenceMultiplier);
            }

            var abilityTreeHealing = ability as TreeOfHealingAbility;
            string treeHealingMultiplier = null;
            if (abilityTreeHealing != null)
            {
                treeHealingMultiplier = ((int)System.Math.Round(abilityTreeHealing.Bonus * 100)) + "%";
                // Passes four arguments in this order: the percentage, then the tree's HP, range
                // and turns until removal.
                description = StringUtils.SafeFormat(description, treeHealingMultiplier, 
                    abilityTreeHealing.TreeHP, abilityTreeHealing.Range, abilityTreeHealing.RemoveAfterTurns);
            }

            var abilitySlam = ability as SlamAbility;
            string slamDamage = null;
            if (abilitySlam != null)
            {
                slamDamage = ((int)System.Math.Round(abilitySlam.DamageFactor * 100)) + "%";
                description = StringUtils.SafeFormat(description, slamDamage);
            }

            var abilityWeakness = ability as WeaknessAbility;
            string damageFromFirstAttack = null;
            string damageAdditionalAttacks = null;
            if (abilityWeakness != null)
            {
                damageFromFirstAttack = ((int)System.Math.Round(abilityWeakness.InitialAttackDamageFactor * 100)) + "%";
                // The first-attack factor is shown as it is, and the later attacks as the amount
                // above 1: factors 0.5 and 1.2 give "50%" and "20%".
                damageAdditionalAttacks = ((int)System.Math.Round((abilityWeakness.OtherAttacksDamageFactor - 1) * 100)) + "%";
                description = StringUtils.SafeFormat(description, damageFromFirstAttack, damageAdditionalAttacks);
            }

            var abilityDevour = ability as DevourAbility;
            string devourMultiplier = null;
            if (abilityDevour != null)
            {
                devourMultiplier = ((int)System.Math.Round(abilityDevour.Multiplier * 100)) + "%";
                description = StringUtils.SafeFormat(description, devourMultiplier);
            }

            var abilityTreeCorruption = ability as TreeOfCorruptionAbility;
            string treeCorruptionMultiplier = null;
            if (abilityTreeCorruption != null)
            {
                treeCorruptionMultiplier = ((int)System.Math.Round(abilityTreeCorruption.Bonus * 100)) + "%";
                description = StringUtils.SafeFormat(description, treeCorruptionMultiplier);
            }

            var abilityThickSkin = ability as ThickSkinAbility;
            string thickSkin = null;
            if (abilityThickSkin != null)
            {
                thickSkin = ((int)System.Math.Round(abilityThickSkin.DamageBonus * 100)) + "%";
                description = StringUtils.SafeFormat(description, thickSkin);
            }

            var abilityDeviousStep = ability as DeviousStepAbility;
            string deviousStepDamageReduction = null;
            if (abilityDeviousStep != null)
            {
                deviousStepDamageReduction = ((int)System.Math.Round(abilityDeviousStep.DamageReductionFactor * 100)) + "%";
                description = StringUtils.SafeFormat(description, deviousStepDamageReduction);
            }

            var abilityMagicalAura = ability as MagicalAuraAbility;
            string magicalAura = null;
            if (abilityMagicalAura != null)
            {
                magicalAura = ((int)System.Math.Round(abilityMagicalAura.ReductionFactor * 100)) + "%";
                description = StringUtils.SafeFormat(description, magicalAura);
            }

            var abilityBloodFrenzy = ability as BloodFrenzyAbility;
            if (abilityBloodFrenzy != null)
            {
                // Both the HP threshold and the bonus are fractions shown as percentages, so 0.3
                // becomes "30%".
                var healthTreshold = ((int)System.Math.Round(abilityBloodFrenzy.ActivateIfBelowHP * 100)) + "%";
                var damageBonus2 = ((int)System.Math.Round(abilityBloodFrenzy.DamageBonus * 100)) + "%";
                description = StringUtils.SafeFormat(description, healthTreshold, damageBonus2);
            }

            var abilityTaintingPresence = ability as TaintingPresenceAbility;
            if (abilityTaintingPresence != null)
            {
                var damage = ((int)System.Math.Round(abilityTaintingPresence.DamagePercentage * 100)) + "%";
                description = StringUtils.SafeFormat(description, damage);
            }

            ShowTooltip(ability, title, description);
        }

        /// <summary>
        /// Anchors the tooltip at the first current icon holding this ability. That ability must
        /// belong to one of the current icons, otherwise tooltipPoint is still null when its
        /// position is read.
        /// </summary>
        private void ShowTooltip(IAbility ability, string title, string description)
        {
            Transform tooltipPoint = null;

            foreach (var icon in currentIcons)
            {
                if (icon.Ability == ability)
                {
                    tooltipPoint = icon.transform;
                    break;
                }
            }

            AbilityTooltip.Show(title, description, string.Empty);
            AbilityTooltip.SetPosition(tooltipPoint.position);
        }

        /// <summary>
        /// Called from Hide so the tooltip goes away with the bar.
        /// </summary>
        private void ImmediatelyHideAbilityTooltip()
        {
            AbilityTooltip.Hide();
        }
    }
}

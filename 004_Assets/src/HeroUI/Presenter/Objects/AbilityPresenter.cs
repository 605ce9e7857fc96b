/*
 * Turns an Ability and the parsed battle configuration into the strings and flags an ability
 * widget shows. The icon and title come from naming conventions applied to the ability's art
 * package and id. The description is looked up through LocalizationManager and then filled with
 * numbers read from the matching AbilitiesConfig entry. Which values go in is chosen by comparing
 * the ability id with a fixed set of literal ids, so configured numbers appear in the text only
 * for ids that have a branch here. The locked flag is fixed when the presenter is built.
 */
using BattleExtension;
using BattleExtension.Configuration;
using BattleLogic;
using System;

namespace HeroUI.Presenter.Objects
{
	/// <summary>
	/// Ability presenter.
	/// </summary>
	public class AbilityPresenter : IAbilityPresenter
	{
		/// <summary>
		/// Source of the id and art package; every property reads it on each access, so the
		/// presenter keeps no copies of ability data.
		/// </summary>
		private Ability _ability;
		private bool _locked;
		private double _armyScoreValue;
		/// <summary>
		/// Supplies the numbers substituted into Description and is read on every access, so the
		/// text follows whatever config object this field refers to at that moment.
		/// </summary>
		private ParsedBattleConfig _battleConfig;

		/// <summary>
		/// Initializes a new instance of the <see cref="T:HeroUI.Presenter.Objects.AbilityPresenter"/> class.
		/// </summary>
		/// <param name="ability">Ability.</param>
		/// <param name="locked">If set to <c>true</c> locked.</param>
		public AbilityPresenter(Ability ability, ParsedBattleConfig battleConfig, bool locked = false)
		{
			_ability = ability;
			// Defaults to false when the caller omits it, and nothing in this class changes it
			// afterwards.
			_locked = locked;
			_battleConfig = battleConfig;
		}

		#region IAbilityPresenter implementation

		public string Id {
			get {
				return _ability._Id;
			}
		}

		/// <summary>
		/// Gets the name of the sprite.
		/// </summary>
		/// <value>ability_icon_lightning_strike</value>
		public string Icon {
			get {
				// Keyed on the art package rather than the id, so two abilities sharing an art
				// package resolve to the same icon name.
				return NamingConventions.Assets.AbilityIcon(_ability._ArtPackage);
			}
		}

		public string Name {
			get {
				// Returned as AbilityTitle produces it, without passing through
				// LocalizationManager, unlike Description.
				return NamingConventions.Localization.AbilityTitle(Id);
			}
		}

		public string Description {
			get {
				// Localized template whose positional placeholders receive the values below; if
				// the id matches no branch, this text is returned unchanged.
				var stringDesc = LocalizationManager.GetLocalizedString(NamingConventions.Localization.AbilityDescription(Id));

                // Only one or two of these locals are assigned per call, depending on which branch
                // matches the id.
                string damageMultiplierString;
				string damagePercentage;
				string healPercentage;
				string damageReductionPercentage;
				string healMultiplierPercentage;
				string damageMaxPercentage;
				string minHPPercentage;
				string hpPercentage;
				string initialAttackDamagePercentage;
				string otherAttackDamagePercentage;

				#region attacks

				// Config factors are stored as fractions and shown as whole percentages: a
				// BaseDamageMultiplier of 1.25 becomes Math.Round(125.0) = 125 and the text
				// "125%". Math.Round rounds halves to even by default, so 0.125 gives 12.5 and
				// then "12%".
				if (_ability._Id == "CripplingShot")
				{
					damageMultiplierString = ((int)Math.Round(_battleConfig.AbilitiesConfig.CripplingShot.BaseDamageMultiplier * 100)).ToString() + "%";
					// Arguments are passed in placeholder order, so the percentage fills the first
					// slot and BuffExpireTurns the second; reordering them changes which number
					// appears where.
					stringDesc = StringUtils.SafeFormat(stringDesc, damageMultiplierString, _battleConfig.AbilitiesConfig.CripplingShot.BuffExpireTurns);
				}
				else if (_ability._Id == "FuriousWhirlwind")
				{
					damagePercentage = ((int)Math.Round(_battleConfig.AbilitiesConfig.FuriousWhirlwind.DamageMultiplier * 100)) + "%";
					stringDesc = StringUtils.SafeFormat(stringDesc, damagePercentage);
				}
				else if (_ability._Id == "Evasion")
				{
					damagePercentage = ((int)Math.Round(_battleConfig.AbilitiesConfig.Evasion.DamageBonus * 100)) + "%";
					stringDesc = StringUtils.SafeFormat(stringDesc, damagePercentage);
				}
				else if (_ability._Id == "ProtectedFlanks")
				{
					damagePercentage = ((int)Math.Round(_battleConfig.AbilitiesConfig.ProtectedFlanks.DamageBonus * 100)) + "%";
					stringDesc = StringUtils.SafeFormat(stringDesc, damagePercentage);
				}
				else if (_ability._Id == "Rush")
				{
					damagePercentage = ((int)Math.Round(_battleConfig.AbilitiesConfig.Rush.DamageBonus * 100)) + "%";
					stringDesc = StringUtils.SafeFormat(stringDesc, damagePercentage, _battleConfig.AbilitiesConfig.Rush.MovementBonus);
				}
				else if (_ability._Id == "CounterShock")
				{
					damagePercentage = ((int)Math.Round(_battleConfig.AbilitiesConfig.CounterShock.DamageBonus * 100)) + "%";
					stringDesc = StringUtils.SafeFormat(stringDesc, damagePercentage, _battleConfig.AbilitiesConfig.CounterShock.CountersPerTurn);
				}
				else if (_ability._Id == "MonsterSlayer")
				{
					// Subtracts 1 first so the text shows the bonus over normal damage: a
					// Multiplier of 1.5 gives 0.5 × 100 = "50%", not "150%". Lock and
					// MasterOfPlains use the same form.
					damagePercentage = ((int)Math.Round((_battleConfig.AbilitiesConfig.MonsterSlayer.Multiplier - 1) * 100)) + "%";
					stringDesc = StringUtils.SafeFormat(stringDesc, damagePercentage);
				}
				else if (_ability._Id == "Lock")
				{
					damagePercentage = ((int)Math.Round((_battleConfig.AbilitiesConfig.Lock.DamageMultiplier - 1) * 100)) + "%";
					stringDesc = StringUtils.SafeFormat(stringDesc, damagePercentage);
				}
				else if (_ability._Id == "MasterOfPlains")
				{
					damagePercentage = ((int)Math.Round((_battleConfig.AbilitiesConfig.MasterOfPlains.MultiplierBonus - 1) * 100)) + "%";
					stringDesc = StringUtils.SafeFormat(stringDesc, damagePercentage);
				}
				else if (_ability._Id == "HealingPresence")
				{
					healPercentage = ((int)Math.Round(_battleConfig.AbilitiesConfig.HealingPresence.HealPercentage * 100)) + "%";
					stringDesc = StringUtils.SafeFormat(stringDesc, healPercentage);
				}
				else if (_ability._Id == "TreeOfHealing")
				{
					healMultiplierPercentage = ((int)Math.Round(_battleConfig.AbilitiesConfig.TreeOfHealing.HealMultiplier * 100)) + "%";
					// Four values fill the template in order: heal percentage, tree HP, cast range
					// and the tree's lifetime in turns; only the first is turned into a
					// percentage.
					stringDesc = StringUtils.SafeFormat(stringDesc, healMultiplierPercentage, _battleConfig.AbilitiesConfig.TreeOfHealing.TreeHP, _battleConfig.AbilitiesConfig.TreeOfHealing.CastRange, _battleConfig.AbilitiesConfig.TreeOfHealing.TreeExpireTurns);
				}
				else if (_ability._Id == "Slam")
				{
					damagePercentage = ((int)Math.Round(_battleConfig.AbilitiesConfig.Slam.DamageFactor * 100)) + "%";
					stringDesc = StringUtils.SafeFormat(stringDesc, damagePercentage);
				}
				else if (_ability._Id == "Weakness")
				{
					// The two factors are shown differently: the initial-attack factor as a plain
					// percentage (0.5 gives "50%") and the other-attacks factor as its excess over
					// 1 (1.3 gives "30%").
					initialAttackDamagePercentage = ((int)Math.Round(_battleConfig.AbilitiesConfig.Weakness.InitialAttackDamageFactor * 100)) + "%";
					otherAttackDamagePercentage = ((int)Math.Round((_battleConfig.AbilitiesConfig.Weakness.OtherAttacksDamageFactor - 1) * 100)) + "%";
					stringDesc = StringUtils.SafeFormat(stringDesc, initialAttackDamagePercentage, otherAttackDamagePercentage);
				}
				else if (_ability._Id == "Devour")
				{
					// Unlike MonsterSlayer, the multiplier is shown whole, so 0.4 gives "40%".
					damageMaxPercentage = ((int)Math.Round(_battleConfig.AbilitiesConfig.Devour.Multiplier * 100)) + "%";
					stringDesc = StringUtils.SafeFormat(stringDesc, damageMaxPercentage);
				}
				else if (_ability._Id == "TreeOfCorruption")
				{
					damagePercentage = ((int)Math.Round(_battleConfig.AbilitiesConfig.TreeOfCorruption.DamageMultiplier * 100)) + "%";
					stringDesc = StringUtils.SafeFormat(stringDesc, damagePercentage);
				}
				#endregion

				else if (_ability._Id == "ThickSkin")
				{
					damageReductionPercentage = ((int)Math.Round(_battleConfig.AbilitiesConfig.ThickSkin.DamageBonus * 100)) + "%";
					stringDesc = StringUtils.SafeFormat(stringDesc, damageReductionPercentage);
				}
				else if (_ability._Id == "DeviousStep")
				{
					damageReductionPercentage = ((int)Math.Round(_battleConfig.AbilitiesConfig.DeviousStep.DamageReductionFactor * 100)) + "%";
					stringDesc = StringUtils.SafeFormat(stringDesc, damageReductionPercentage);
				}
				else if (_ability._Id == "MagicalAura")
				{
					damageReductionPercentage = ((int)Math.Round(_battleConfig.AbilitiesConfig.MagicalAura.DamageReductionFactor * 100)) + "%";
					stringDesc = StringUtils.SafeFormat(stringDesc, damageReductionPercentage);
				}
				else if (_ability._Id == "BloodFrenzy")
				{
					// Both values are fractions shown as percentages, filling the first and second
					// placeholders: an ActivateIfBelowHP of 0.3 gives "30%".
					minHPPercentage = ((int)Math.Round(_battleConfig.AbilitiesConfig.BloodFrenzy.ActivateIfBelowHP * 100)) + "%";
					hpPercentage = ((int)Math.Round(_battleConfig.AbilitiesConfig.BloodFrenzy.DamageBonus * 100)) + "%";
					stringDesc = StringUtils.SafeFormat(stringDesc, minHPPercentage, hpPercentage);
				}
				else if (_ability._Id == "TaintingPresence")
				{
					damageReductionPercentage = ((int)Math.Round(_battleConfig.AbilitiesConfig.TaintingPresence.DamageMultiplier * 100)) + "%";
					stringDesc = StringUtils.SafeFormat(stringDesc, damageReductionPercentage);
				}


				return stringDesc;
			}
		}

		public bool IsLocked {
			get {
				return _locked;
			}
		}

		#endregion
	}
}

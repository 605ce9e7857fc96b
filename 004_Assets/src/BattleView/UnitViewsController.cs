/*
 * Maps each BaseUnit to its UnitView and drives per-view battle visuals: decimate icons and damage
 * predictions. ShowDamagePredictions gives each target's prediction a type. Decimate comes from
 * the counter table, Highground from tile advantage, and the ability-specific types override both.
 * It then hands any prediction that landed on the caster to ShowSelfEstimate, which also adds the
 * tile's own fire prediction. Visual infos come from the cached delegate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BattleExtension;
using BattleLogic.Units;
using BattleLogic.Tiles;
using BattleLogic.Abilities;
using BattleLogic;

namespace BattleView
{
	public class UnitViewsController : IUnitViewControllerDelegate
	{
		Dictionary<BaseUnit, UnitView> units;
		UnitVisualInfoDelegate cachedVisualInfos, uncachedVisualInfos;

		public UnitViewsController (UnitVisualInfoDelegate _cachedVisualInfos, UnitVisualInfoDelegate _uncachedVisualInfos)
		{
			units = new Dictionary<BaseUnit, UnitView> ();
			cachedVisualInfos = _cachedVisualInfos;
			uncachedVisualInfos = _uncachedVisualInfos;
		}

		public void AddUnit (BaseUnit unit, UnitView unitView)
		{
			// The indexer overwrites an existing mapping instead of throwing as Add would.
			units [unit] = unitView;
		}

		public void RemoveUnit (BaseUnit unit)
		{
			if (unit == null) {
				return;
			}

			// The view is fetched before the entry is removed so it can still be destroyed
			// afterward. A null unit returns early because a Dictionary lookup with a null key
			// throws.
			var unitView = this.GetUnitView (unit);

			units.Remove (unit);

			if (unitView != null) {
				unitView.Destroy ();
			}
		}

		public bool HasUnit (BaseUnit unit)
		{
			return units.ContainsKey (unit);
		}

		public IEnumerable<UnitView> AllUnitViews ()
		{
			// Returns the live Values collection. Adding or removing units while a caller
			// enumerates it throws InvalidOperationException.
			return units.Values;
		}

		public UnitView GetUnitView (BaseUnit unit)
		{
			UnitView view = null;
			// Leaves view null when the unit is not registered.
			units.TryGetValue (unit, out view);
			return view;
		}

		public void HideDamageEstimates ()
		{
			foreach (var kvp in units) {
				kvp.Value.HidePrediction();
			}
		}

		public void ShowDecimates (SimpleRanged attacker)
		{
			foreach (var kvp in units) {
				// Units on the attacker's side are skipped, so their icons keep whatever state
				// they had.
				if (kvp.Key.Owner == attacker.Owner) {
					continue;
				}

				var unit = kvp.Key as SimpleRanged;
				// Each enemy's icon is set explicitly on or off, so a second call with a different
				// attacker replaces the first result.
				if (CounterTable.Counters (attacker.DamageSystem.Class, unit.DamageSystem.Class)) {
					kvp.Value.ShowDecimateIcon ();
				} else {
					kvp.Value.HideDecimateIcon ();
				}
			}
		}

		public void HideDecimates ()
		{
			foreach (var kvp in units) {
				kvp.Value.HideDecimateIcon ();
			}
		}

        public void HideUnitDecimateIcons()
        {
            foreach (var kvp in units) {
                kvp.Value.HideDecimateIcon ();
            }
        }

		/// <summary>
		/// First shows the tile's own fire prediction as Fire when its Max is above 0. Then, if a
		/// self prediction was passed for a matching ability, it displays that with the ability's
		/// type on top. The view is hidden only if neither applied. For example, with Max 0 and a
		/// RainOfFire self prediction, the result is FireDebuff. With Max 0 and no self prediction,
		/// the view is hidden.
		/// </summary>
		public void ShowSelfEstimate(BaseUnit unit, IAbility ability, ITile tile, DamagePrediction selfPrediction = null) {
			var unitView = GetUnitView(unit);
			var visualInfo = this.cachedVisualInfos.GetVisualInfoForUnit(unit);
			var prediction = visualInfo.GetSelfDamagePrediction(tile);
			bool didPredict = false;

			if(prediction.Max > 0) {
				didPredict = true;
				unitView.DisplayPrediction(prediction, PredictionTypes.Fire);
			}
			if(selfPrediction != null) {
				if(ability is RainOfFire) {
					didPredict = true;
					unitView.DisplayPrediction(selfPrediction, PredictionTypes.FireDebuff);
				} else if (ability is TreeOfHealingAbility) {
					didPredict = true;
					unitView.DisplayPrediction(selfPrediction, PredictionTypes.HealBuff);
				} else if (ability is TreeOfCorruptionEvent) {
					didPredict = true;
					unitView.DisplayPrediction(selfPrediction, PredictionTypes.FireDebuff);
				}
			} 
			if(!didPredict) {
				unitView.HidePrediction();
			}
		}

		public void ShowDamagePredictions(BaseUnit unit, ITile casterTile, IActiveAbility ability)
        {
			// Missing input returns without changing any view.
			if(unit == null || casterTile == null || ability == null) { return; }
			var visualInfo = this.cachedVisualInfos.GetVisualInfoForUnit(unit);
			DamagePrediction selfPrediction = null;
			// When the caster stays on its own tile, the combined target set is used. Highground
			// is then only given to targets that are also in the set from the current tile
			// (moveTargets). From any other tile, Highground needs only the tile advantage.
			if (casterTile == unit.CurrentTile) {
				var moveTargets = new HashSet<BaseUnit>(visualInfo.GetDamagePredictionTargets(ability, casterTile).Select(kvp => kvp.Key));

				foreach (var kvp in visualInfo.GetCombinedDamagePredictionTargets(ability)) {
					var unitView = this.GetUnitView(kvp.Key);
					var preditionType = PredictionTypes.Normal;

					// Decimate takes precedence over Highground. The ability checks below run
					// afterward and override both.
					if(CounterTable.Counters(unit.DamageSystem.Class, kvp.Key.DamageSystem.Class)) {
						preditionType = PredictionTypes.Decimate;
					} else if(casterTile.HasAdvantageOver(kvp.Key.CurrentTile) && moveTargets.Contains(kvp.Key)) {
						preditionType = PredictionTypes.Highground;
					}

					if(ability is RainOfFire) {
						preditionType = PredictionTypes.FireDebuff;
					} 

					if(ability is TreeOfHealingAbility) {
						preditionType = PredictionTypes.HealBuff;
					}

					if(ability is TreeOfCorruptionAbility) {
						preditionType = PredictionTypes.FireDebuff;
					}
					unitView.DisplayPrediction(kvp.Value, preditionType);
					// Views are compared so that a prediction landing on the caster itself is kept
					// for ShowSelfEstimate.
					if (unitView == this.GetUnitView(unit)) {
						selfPrediction = kvp.Value;
					}
				}
			} else {
				foreach (var kvp in visualInfo.GetDamagePredictionTargets(ability, casterTile)) {
					var unitView = this.GetUnitView(kvp.Key);
					var preditionType = PredictionTypes.Normal;

					if(CounterTable.Counters(unit.DamageSystem.Class, kvp.Key.DamageSystem.Class)) {
						preditionType = PredictionTypes.Decimate;
					} else if(casterTile.HasAdvantageOver(kvp.Key.CurrentTile)) {
						preditionType = PredictionTypes.Highground;
					}

					if(ability is RainOfFire) {
						preditionType = PredictionTypes.FireDebuff;
					} 

					if(ability is TreeOfHealingAbility) {
						preditionType = PredictionTypes.HealBuff;
					}

					if(ability is TreeOfCorruptionAbility) {
						preditionType = PredictionTypes.FireDebuff;
					}

					unitView.DisplayPrediction(kvp.Value, preditionType);
					if (unitView == this.GetUnitView(unit)) {
						selfPrediction = kvp.Value;
					}
				}
			}
			if(casterTile != null) {
				ShowSelfEstimate(unit, ability, casterTile, selfPrediction);
			}
        }
	}
}

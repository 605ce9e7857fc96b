/*
 * Wraps a SimpleRanged logic unit together with its definition and resolves view-side data through
 * delegates. View, VisualInfo, UncachedVisualInfo and CurrentTileView call their delegate with
 * Base on every access, so each read reflects the delegate's current state rather than a stored
 * value. One constructor sets Definition and the other sets EnvDefinition. The other one stays
 * null, which callers use to tell the two kinds of unit apart.
 */
using BattleLogic;
using BattleLogic.Units;
using BattleExtensions.Runner;
using BattleExtension;
using BattleExtension.Configuration;
using UnityEngine;

namespace BattleView.UIStateMachine
{
	public class Unit : IUnit
	{
		public Unit (SimpleRanged baseUnit, IUnitDefinition definition, IViewDataSourceDelegate viewDelegate, ITileViewSourceDelegate tileDelegate, UnitVisualInfoDelegate cachedInfo, UnitVisualInfoDelegate unCachedInfo)
		{
			Base = baseUnit;
			Definition = definition;
			this.viewDelegate = viewDelegate;
			this.tileDelegate = tileDelegate;
			this.cachedInfoDelegate = cachedInfo;
			this.unCachedInfoDelegate = unCachedInfo;
		}

		/// <summary>
		/// Leaves Definition null, so UnitPlacementState.HandleSelectedPlacementPortrait rejects
		/// units built with this constructor.
		/// </summary>
		public Unit (SimpleRanged baseUnit, IEnvironmentUnitDefinition definition, IViewDataSourceDelegate viewDelegate, ITileViewSourceDelegate tileDelegate, UnitVisualInfoDelegate cachedInfo, UnitVisualInfoDelegate unCachedInfo)
		{
			Base = baseUnit;
			EnvDefinition = definition;
			this.viewDelegate = viewDelegate;
			this.tileDelegate = tileDelegate;
			this.cachedInfoDelegate = cachedInfo;
			this.unCachedInfoDelegate = unCachedInfo;
		}

		#region IUnit implementation

		private IViewDataSourceDelegate viewDelegate;
		private ITileViewSourceDelegate tileDelegate;
		private UnitVisualInfoDelegate cachedInfoDelegate;
		private UnitVisualInfoDelegate unCachedInfoDelegate;

		public SimpleRanged Base {
			get;
			private set;
		}

		public UnitView View {
			// Returns whatever the delegate gives, which can be null for a unit with no view. The
			// placement and executor code checks View for null.
			get { return viewDelegate.GetUnitView (Base); }
		}

		public IUnitDefinition Definition { 
			get;
			private set;
		} 

		/// <summary>
		/// Two separate delegates back VisualInfo and UncachedVisualInfo, so the two can differ for
		/// the same Base.
		/// </summary>
		public IUnitVisualInfo VisualInfo {
			get { return cachedInfoDelegate.GetVisualInfoForUnit(Base); }
		}

		public IUnitVisualInfo UncachedVisualInfo {
			get { return unCachedInfoDelegate.GetVisualInfoForUnit(Base); }
		}

		public IEnvironmentUnitDefinition EnvDefinition {
			get;
			private set;
		}

		public TileView CurrentTileView {
			get { 
				// Dereferences Base, so it needs a non-null Base. The current tile is looked up
				// again on each read.
				return tileDelegate.GetTileView(Base.CurrentTile);
			}
		}

		#endregion
	}
}

/*
 * A unit as the battle UI sees it: its logic object Base, its view, its definitions, its visual
 * info and the tile view it stands on.
 */
using BattleLogic.Units;
using BattleExtension;
using BattleExtension.Configuration;

namespace BattleView.UIStateMachine
{
	public interface IUnit
	{
		SimpleRanged Base { get; }
		UnitView View { get; }
		IUnitDefinition Definition { get; }
		IUnitVisualInfo VisualInfo { get; }
		IUnitVisualInfo UncachedVisualInfo { get; }
		IEnvironmentUnitDefinition EnvDefinition { get; }
		TileView CurrentTileView { get; }
	}
}

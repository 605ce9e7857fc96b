using BattleLogic.Units;

namespace BattleExtension
{
	/// <summary>
	/// Gives the visual info of a unit (cached or freshly queried).
	/// </summary>
	public interface UnitVisualInfoDelegate
	{
		/// <summary>
		/// Depending on the implementation, the result may be a cached object or a fresh query.
		/// </summary>
		IUnitVisualInfo GetVisualInfoForUnit(BaseUnit unit);
	}
}

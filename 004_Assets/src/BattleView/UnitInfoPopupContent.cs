/*
 * Immutable bundle of preformatted strings for one unit's info popup: numbers such as ranges and
 * ratings already arrive as text, and UnitInfoPopupHandler.SetUnitInfo copies each field onto its
 * matching widget.
 */
namespace BattleView
{
	// The texts and icon names that the unit info popup shows for a unit on its tile.
	public class UnitInfoPopupContent
	{
		public readonly string ObjectName;
		public readonly string UnitCount;
		/// <summary>
		/// A sprite name rather than display text, set on a UISprite; AttackIconName works the same
		/// way.
		/// </summary>
		public readonly string ClassIconName;
		public readonly string Ability;
		public readonly string AttackIconName;
		public readonly string Decimate;
		public readonly string TileTitle;
		public readonly string TileDescription;
		public readonly string AttackRange;
		public readonly string MovementRange;
		public readonly string AttackRating;
		public readonly string AverageDamage;
		public readonly string CritMultiplier;
		public readonly string CritRating;
		public readonly string Health;
		public readonly string Defense;
		public readonly string Resist;

		/// <summary>
		/// All seventeen arguments are strings taken by position in field order, so only that order
		/// keeps two values from being swapped; nothing is checked or defaulted.
		/// </summary>
		public UnitInfoPopupContent( string objectName, string unitCount, string classIconName, string ability, string attackIconName,
		                            string decimate, string tileTitle, string tileDescription, string attackRange, string movementRange, string attackRating,
		                            string averageDamage, string critMultiplier, string critRating, string health,
		                            string defense, string resist )
		{
			ObjectName = objectName;
			UnitCount = unitCount;
			ClassIconName = classIconName;
			Ability = ability;
			AttackIconName = attackIconName;
			Decimate = decimate;
			TileTitle = tileTitle;
			TileDescription = tileDescription;
			AttackRange = attackRange;
			MovementRange = movementRange;
			AttackRating = attackRating;
			AverageDamage = averageDamage;
			CritMultiplier = critMultiplier;
			CritRating = critRating;
			Health = health;
			Defense = defense;
			Resist = resist;
		}
	}
}

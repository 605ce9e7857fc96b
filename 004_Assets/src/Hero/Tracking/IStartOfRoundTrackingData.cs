/*
 * Supplies the battle id for the start-of-round tracking call.
 */
namespace Hero.Tracking
{
	public interface IStartOfRoundTrackingData
	{
		string BattleId();
	}
}

using System;

namespace Hero.Tracking
{
	/// <summary>
	/// The player's global values that every tracking call carries.
	/// </summary>
	public interface IGlobalParametersTrackingData : IDisposable
	{
		int ArmyScore();
		int BattleCount();
		int HardCurrency();
		int SoftCurrency();
		int AvailablePveBattles();
		int AvailablePvpBattles();
		int AvailableBanditBattles();
		string UserID();
		string MaxFunnelStep();
		/// <summary>
		/// In the implementation shown, this is null before the session is initialized.
		/// </summary>
		string MatchedLocale();
	}
}

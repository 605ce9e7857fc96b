using UnityEngine;

namespace BattleView.Loader
{
	// The battle's flying texts, put into the UI root by the battle loader; timed by the battle's timer.
	public class FlyoutTextManager : MonoBehaviour
	{
		/// <summary>
		/// Set by BattleLoader right after the manager is copied into the UI root.
		/// </summary>
		public TimerController _timerController;
	}
}

using Tutorial.Preconditions;

namespace Hero.Tracking
{
	/// <summary>
	/// Tracks a funnel step when the tutorial step starts and another when it ends (either may be null).
	/// </summary>
	public class FunnelStepPrecondition : ITutorialPrecondition
	{
		private readonly FunnelStep _onStart;
		private readonly FunnelStep _onEnd;

		public FunnelStepPrecondition(FunnelStep onStart, FunnelStep onEnd)
		{
			_onStart = onStart;
			_onEnd = onEnd;
		}

		/// <summary>
		/// Each step tracks at most once ever, so repeated Apply or Revert calls send nothing new.
		/// </summary>
		public void Apply()
		{
			if (_onStart != null)
			{
				_onStart.Track();
			}
		}

		public void Revert()
		{
			if (_onEnd != null)
			{
				_onEnd.Track();
			}
		}

		/// <summary>
		/// Always false: tracking never sets a condition on the tutorial step.
		/// </summary>
		public bool Failed()
		{
			return false;
		}
	}
}

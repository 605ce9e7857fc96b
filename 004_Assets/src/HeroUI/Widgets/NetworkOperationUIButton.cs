using Hero.Network;
using HeroUI.Presenter.Objects;
using System.Collections;
using UnityEngine;

namespace HeroUI.Widgets
{
    /// <summary>
    /// Button that is clickable only while both the user flag and the network status allow it.
    /// </summary>
    public class NetworkOperationUIButton : UIButton, INetworkStatusObserver
	{
		protected INetworkStatusPresenter _networkStatus;
		private IEnumerator _refreshNetworkStatus;
		protected bool isUserEnabled = true;

		/// <summary>
		/// With no presenter attached, the network counts as available.
		/// </summary>
		protected bool isNetworkAvailable { get { return _networkStatus == null || _networkStatus.Status == NetworkStatus.Online; } }
		/// <summary>
		/// Hides UIButton's member. The setter stores only the user part; the getter combines both
		/// parts.
		/// </summary>
		public new bool Enabled
		{
			get { return isNetworkAvailable && isUserEnabled; }
			set
			{
				isUserEnabled = value;

				OnEnableChanged(Enabled);
			}
		}

		/// <summary>
		/// This is a fallback because NGUI make it impossible to disable a UIButton and re-enable it if
		/// the user is holding down the button
		/// </summary>
		/// <returns>The network status.</returns>
		private IEnumerator RefreshNetworkStatus()
		{
			while (true)
			{
				yield return new WaitForSeconds(1);
				this.OnEnableChanged(Enabled);
			}
		}

		/// <summary>
		/// Starts a new once-per-second resync each time the button is enabled; OnDisable stops it.
		/// </summary>
		protected override void OnEnable()
		{
			base.OnEnable();
			_refreshNetworkStatus = RefreshNetworkStatus();
			StartCoroutine(_refreshNetworkStatus);
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			if (_refreshNetworkStatus != null)
			{
				StopCoroutine(_refreshNetworkStatus);
			}
		}

		public void ListenOnNetworkStatus(INetworkStatusPresenter networkStatus)
		{
			networkStatus.RegisterObserver(this);
			_networkStatus = networkStatus;
			// Applies the current status right away instead of waiting for the next change.
			OnNetworkStatusChanged(_networkStatus.Status);
		}

		public void UnlistenNetworkStatus()
		{
			if (_networkStatus != null)
			{
				_networkStatus.UnregisterObserver(this);
			}
		}

		void OnDestroy()
		{
			UnlistenNetworkStatus();
		}

		protected virtual void OnEnableChanged(bool enabled)
		{
			if (this != null) // no problem with missing ref this is built into unity as unity destructs are a bit weird.
			{
				this.isEnabled = enabled;
			}
			else
			{
				// A destroyed component compares equal to null, so it stops listening instead of
				// touching the button.
				UnlistenNetworkStatus();
			}
		}

		public void OnNetworkStatusChanged(NetworkStatus newStatus)
		{
			OnEnableChanged(Enabled);
		}
	}
}

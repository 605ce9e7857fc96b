/*
 * Static helpers that hand store page links to the operating system through Application.OpenURL.
 * The upgrade path opens the Android store link and then quits the application.
 */
using UnityEngine;



namespace Hero {
	public class GooglePlayStoreForwarder : MonoBehaviour 
	{
		public static void OnOpenLinkToiOSStore()
		{
			Application.OpenURL ("https://itunes.apple.com/app/warlords-turn-based-strategy/id0000000000?mt=8");
		}

		public static void OnOpenLinkToStore()
		{
			Application.OpenURL ("market://details?id=net.norvalin.warlords");
		}

		public static void OnOpenUpgradeLink()
		{
			OnOpenLinkToStore();
			Application.Quit();
		}

		public void OpenLinkToStore()
		{
			OnOpenUpgradeLink();
		}
	}
}

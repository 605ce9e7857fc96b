/*
 * Static helpers connecting the Helpshift support SDK to the game: installing it, setting the user
 * identifier, and opening the conversation or FAQ screens. Most entry points return early unless a
 * game flow manager exists and reports the Helpshift feature unlocked; ShowFaq skips that check.
 */
using System.Collections.Generic;
using System.Text;
using Helpshift;
using Hero;

public static class HeroHelpshift{

	public static void InitHelpshift()
	{
		if (!IsHelpshiftFeatureUnlocked())
			return;
		
		HelpshiftSdk sdk = Helpshift.HelpshiftSdk.getInstance();
		sdk.install();
		// Falls back to a placeholder identifier when no user id has been stored yet.
		string userId = UnityEngine.PlayerPrefs.GetString("userId", "not yet set");
		sdk.setUserIdentifier(userId);
		
		
	}
	
	public static void ShowHelpshift()
	{
		if (!IsHelpshiftFeatureUnlocked ())
			return;
		
		
		HelpshiftSdk sdk = Helpshift.HelpshiftSdk.getInstance();
		//Show the support conversation.
		if (sdk !=null)
		{
			sdk.showConversation();
		}
		
		
	}
	
	public static void ShowFaq()
	{
		HelpshiftSdk sdk = Helpshift.HelpshiftSdk.getInstance();
		if (sdk !=null)
		{
			sdk.showFAQs();
		}
	}
	
	public static void UpdateHelpShiftDataFromIdentityServices()
	{
		if (!IsHelpshiftFeatureUnlocked()){
			return;
		}
		
		HelpshiftSdk sdk = HelpshiftSdk.getInstance();
		if (sdk != null)
		{
			// Unlike InitHelpshift, this reads the id from identity preferences rather than
			// PlayerPrefs.
			string userId = IdentityPreferences.GetIdentity("userId", "not yet set");
			sdk.setUserIdentifier(userId);
			
			Dictionary<string, object> conf = new Dictionary<string, object>  {
    			{"alsanorDeviceID", UnityEngine.PlayerPrefs.GetString("alsanorDeviceId", "not yet set")},
				{"deviceID", IdentityPreferences.GetIdentity("deviceId", "not yet set")}
			};
		}
	}
	
	public static bool IsHelpshiftFeatureUnlocked(){
		// Short-circuiting keeps the feature lookup from running when no manager instance exists.
		return GameFlowManager._Instance != null && GameFlowManager._Instance.FeatureController.IsFeatureUnlocked(FeatureType.Helpshift);
	}
	
	
}

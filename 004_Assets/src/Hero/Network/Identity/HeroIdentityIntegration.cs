/*
 * Links the game's own device credentials to the SBS identity layer and runs Google Play identity
 * validation on top of it. Init must come first: it starts SBS, writes the game server's
 * credentials into SBS storage, and authenticates, wiping and rewriting the stored credentials
 * once on failure. It then builds the IdentityService with HandleIdentityConflict as its callback,
 * which sends plain results to continueWithIdentityResult and conflicts to resolveConflicts. A
 * TrackLoginData record lives from ValidateIdentities until the result is handled. Registered
 * observers are told when the identity state changes or the user logs out.
 */
using System;
namespace Hero.Network.Identity{using Alsanor.Lambda.Data;using Alsanor.Lambda.Control.Monad;using HeroUI;using System.Collections.Generic;using System.Linq;using Alsanor.Services;using Alsanor.Services.Identity;using Alsanor.Foundation.Json;using Alsanor.Services.Core;using System.IO;using GooglePlayGames.OurUtils;using Alsanor.Services.Core.Network;using Alsanor.Services.Core.Storage;using Alsanor.Services.ErrorAnalytics;using Alsanor.ThreadSafe.Unity3D;using Hero.Tracking;
public class HeroIdentityIntegration
{
IdentityService idService;
IdentityConflict identityConflict;
IPopupFactory popupFactory;
PassBook passbook;
string prevIdentity;
List<IIdentityObserver> observers;

public bool IOSShownNativeDialogOnce { get; private set;}

public void Init (IPopupFactory popupFactory){
	this.popupFactory = popupFactory;
	observers = new List<IIdentityObserver> ();

	// SBS is started only once per process; a repeated Init reuses the running instance and keeps
	// its host settings.
	if (!SBS.IsInitialized ()) {
		SbsNetworking.REQUEST_HOST_DEFAULT = MetaData.ApiHost;
		SbsNetworking.REQUEST_PROTOCOL_DEFAULT = MetaData.ApiProtocol ;
		SBS.Init (MetaData.sbsGameId);
	} 

	InjectOurCredentialsIntoSbs ();

	// If authentication throws, MigrateSbsCreds deletes and rewrites the stored credential file
	// and authentication is tried once more. A second failure returns early and leaves idService
	// null, so ValidateIdentities and AutoValidateIdentities do nothing, while observers can still
	// register.
	try{
		SBS.Authentication.Authenticate();
	}catch(System.Exception e){

		MigrateSbsCreds ();

		try{
			SBS.Authentication.Authenticate();
		}catch(System.Exception e2){
			return;
		}
		
	}

	IIdentityProvider googleIdentityProvider = new GooglePlayIdentityProvider ();

	// Google Play is the only identity provider: it is wrapped as the primary one and the
	// secondary list is empty.
	idService = 
		new IdentityService (
			SBS.IdentityServiceIntegration,
			new PrimaryIdentityProvider (googleIdentityProvider),
			new List<IIdentityProvider> (),
			HandleIdentityConflict,
			Paths.ApplicationDataPath);

	IdentityVerified = false;

	passbook = PassBook.LoadPassbook (Paths.ApplicationDataPath);

	if (idService != null) {
		// prevIdentity is the UserId stored in the passbook for the primary provider, or the
		// UserId of a fresh Passport when none is stored; it is recorded as the earlier identity
		// in each TrackLoginData.
		prevIdentity = passbook.GetIdentityOf (idService.PrimaryIdentityProviderId).ValueOr(new Passport()).UserId;
	}

	// The preference is 1 after LogOut and 0 after a verified result, so a user who logged out is
	// not auto-validated after a restart; a direct ValidateIdentities call still runs.
	alreadyAutoValidated = UnityEngine.PlayerPrefs.GetInt("UserDoesNotWantIdentity") > 0 ;

	DebugLog.Info("HeroIdentityIntegration.alreadyAutoValidated = " + alreadyAutoValidated);
	IOSShownNativeDialogOnce = false;
}

/// <summary>
/// Remembers who started the current validation; only the settings source triggers ShowCantLogin
/// when the identity is rejected.
/// </summary>
string _loginSource;
TrackLoginData trackingCall;
/// <summary>
/// Each call starts a new TrackLoginData, replacing one not yet sent; it is sent and cleared at the
/// end of continueWithIdentityResult.
/// </summary>
public void ValidateIdentities (string source)
{
	DebugLog.Info ("HeroIdentityIntegration.ValidateIdentities()");
    if(idService != null)
		trackingCall = new TrackLoginData(prevIdentity, idService.PrimaryIdentityProviderId);

	if (idService != null) {
		_loginSource = source;
		idService.ValidateIdentities ();
	}
}

bool alreadyAutoValidated;

/// <summary>
/// Runs validation at most once per session and only once the IdentityService feature is unlocked;
/// the flag is set before validating, so a failed attempt is not retried from here.
/// </summary>
public void AutoValidateIdentities(string source){


	DebugLog.Info ("HeroIdentityIntegration.AutoValidateIdentities() " + source);
	if (GameFlowManager._ViewPresenter.IsFeatureUnlocked (FeatureType.IdentityService) && !alreadyAutoValidated) {
		DebugLog.Info ("Trying to auto login the user into IdentityServices");
		alreadyAutoValidated = true;
		ValidateIdentities (source);

	}
}

public bool IdentityVerified { get; private set; }

#region observers

///Register IdentityObserver to get notified when user identity changed
public void RegisterObserver(IIdentityObserver observer){

	// Duplicates are ignored, so an observer is notified once per change however often it
	// registers.
	if (!observers.Contains(observer)) {
		observers.Add (observer);
	}
}

///Unregister IdentityObserver to stop getting notified when user identity changed
public void UnregisterObserver(IIdentityObserver observer){

	if(observers.Contains(observer)){
		observers.Remove (observer);
	}
}

/// <summary>
/// Clears verification and stores the opt-out preference that blocks auto-validation on later
/// launches. It signs out of Google Play Games when that is the active social platform, then
/// notifies observers.
/// </summary>
public void LogOut(){


    if(trackingCall != null)
        trackingCall.UpdateWithLogout();

	IdentityVerified = false;
	_loginSource = null;

	DebugLog.Info ("Logging out user");
	UnityEngine.PlayerPrefs.SetInt ("UserDoesNotWantIdentity", 1);
	UnityEngine.PlayerPrefs.Save ();
	var openIDManager = UnityEngine.Social.Active as GooglePlayGames.PlayGamesPlatform;
	if (openIDManager != null) {
		openIDManager.SignOut();
	} else {
		DebugLog.Warning ("GPGS Logout: no GPGS Active instance found!");
	}

	NotifyObserversOfChange ();
}

void NotifyObserversOfChange(){
	// Observers must not register or unregister from inside OnIdentityChanged, because changing
	// the list during this foreach throws InvalidOperationException.
	foreach (IIdentityObserver observer in observers) {
		if (observer != null) {
			observer.OnIdentityChanged ();
		}
	}
}

#endregion

/// <summary>
/// Deletes the SBS credential file from the same storage that InjectOurCredentialsIntoSbs writes
/// to, then writes fresh credentials there.
/// </summary>
private void MigrateSbsCreds(){

	DebugLog.SilentWarning ("Corrupt SBS Credentials/ETags. Re-creating.");
	//Delete our cached creds:
	ISbsStorage basePathStorage;
	if(Paths.ApplicationDataPath != Paths.PersistentDataPath) {
		SbsFileStorage fileStorage = new SbsFileStorage();
		basePathStorage = new SbsMigratingStorage(new SbsBasePathStorage(Paths.ApplicationDataPath, fileStorage), new SbsBasePathStorage(Paths.PersistentDataPath, fileStorage));
	} else {
		basePathStorage = new SbsBasePathStorage(Paths.PersistentDataPath, new SbsFileStorage());
	}
	basePathStorage.Delete("Alsanor.Sbs.Credentials.json");

	InjectOurCredentialsIntoSbs();
}

private void InjectOurCredentialsIntoSbs(){
	ISbsStorage basePathStorage;
	// When the application data path differs from the persistent path, a migrating storage over
	// both locations is used; otherwise only the persistent path is used.
	if(Paths.ApplicationDataPath != Paths.PersistentDataPath) {
		SbsFileStorage fileStorage = new SbsFileStorage();
		basePathStorage = new SbsMigratingStorage(new SbsBasePathStorage(Paths.ApplicationDataPath, fileStorage), new SbsBasePathStorage(Paths.PersistentDataPath, fileStorage));
	} else {
		basePathStorage = new SbsBasePathStorage(Paths.PersistentDataPath, new SbsFileStorage());
	}
	DebugLog.Info("MetaData.sbsGameId : {0}", MetaData.sbsGameId);
	SbsCredentialsStorage storage = new SbsCredentialsStorage(new SbsSignedStorage(basePathStorage, MetaData.sbsGameId));

	var creds = new SbsCredentials(MetaData.sbsGameId);
	// Reads the game server's SBS credentials; if the NetworkController holds none yet, gsCred is
	// null and the next line throws.
	var gsCred = GameFlowManager._NetworkController.SbsCredentials();
	creds.device_id = gsCred.DeviceId;
	creds.password = gsCred.Password;
	creds.user_id = gsCred.UserId;


	storage.SaveCredentials(creds);
}

public void HandleIdentityConflict(Either<IdentityResult, IdentityConflict> identityConflict)
{

	// Either.From calls the first lambda for an IdentityResult and the second for an
	// IdentityConflict; the Unit either returns is discarded.
	Either.From<IdentityResult, IdentityConflict, Alsanor.Lambda.Data.Unit>(identityConflict, 
	                                                                                  (IdentityResult result) => {return continueWithIdentityResult(result);}, 
	                                                                                  (IdentityConflict conflict) => { return resolveConflicts(conflict); });
}

public Alsanor.Lambda.Data.Unit resolveConflicts(IdentityConflict conflict)
{
	DebugLog.Notice ("IdentityService: identity conflict! {0}", conflict.ConflictType);

   
	identityConflict = conflict;

    // Only the tracking update is scheduled on the main thread; the popups below open on the
    // calling thread.
    GameFlowManager.ScheduleOnMainThread(() =>
        {

            if (trackingCall != null)
                trackingCall.UpdateWithConflict(conflict);

        });



	// OldIdStateVsNewId offers switching to the new user. Other conflict types go to
	// ShowConflictPopup_SwitchToExistingUser, which shows the switch popup for
	// OldStateVsNewIdState and the login popup for anything else.
	if (identityConflict.ConflictType == ConflictType.OldIdStateVsNewId) {
		ShowConflictPopup_SwitchToNewUser (identityConflict);
	} 
	else {
		ShowConflictPopup_SwitchToExistingUser (identityConflict);
	}

	return Alsanor.Lambda.Data.Unit.Default;
}

public Alsanor.Lambda.Data.Unit continueWithIdentityResult(IdentityResult result)
{

	// All handling is scheduled on the main thread, where the PlayerPrefs, NetworkController and
	// world-map calls run.
	GameFlowManager.ScheduleOnMainThread(() => {
		DebugLog.Notice ("IdentityService: validating identities done {0}", result);

		// Every result except PrimaryIdentityChanged and IdentityUnverified counts as verified and
		// clears the opt-out preference, which re-enables auto-validation on later launches.
		if ((result == IdentityResult.PrimaryIdentityChanged || result == IdentityResult.IdentityUnverified) == false){
			IdentityVerified = true;

			UnityEngine.PlayerPrefs.SetInt ("UserDoesNotWantIdentity", 0);
			UnityEngine.PlayerPrefs.Save ();
		}


		//Change Credentials if User Id Changed
		if(result == IdentityResult.IdentityChanged || result == IdentityResult.IdentityChangedToNew || result == IdentityResult.IdentityChangedFromNone){
			
			// These three results mean SBS now holds a different user, so the game credentials
			// take its user id and the world map reloads for that user.
			string newUserId = SBS.Authentication.GetUserContext().user_id;

			// An empty user id logs out and returns early, skipping the observer notification and
			// the tracking send below; LogOut notifies observers itself.
			if(string.IsNullOrEmpty(newUserId)){
				DebugLog.Notice ("IdentityService: UserId is null or empty!");
				LogOut ();
				ShowCantLogin();
				return;
			}

			Logger.d("IdentityService: Changing Our Credentials UserId To ["+  newUserId +"]" );
			DebugLog.Notice ("IdentityService: Changing Our Credentials UserId To [{0}]", newUserId);

		    //Update new credentials with one that has updated userid
			GameFlowManager._NetworkController.UpdateUserId(newUserId);

            if (trackingCall != null)
                trackingCall.UpdateWithIdentityResult(result);

			DebugLog.AddBreadcrumb("Identity Changed: Reloading Worldmap");
			GameFlowManager._Instance.ReloadWorldMap();

		} 
		else {


            if (trackingCall != null)
                trackingCall.UpdateWithIdentityResult(result);
            
            
			//Other results that means we need to log out. 
			if(result == IdentityResult.PrimaryIdentityChanged || result == IdentityResult.IdentityUnverified){
				// For the two rejected results the user is logged out; ShowCantLogin runs first
				// only when validation came from the settings source.
				IOSShownNativeDialogOnce = true;
				if(!string.IsNullOrEmpty(_loginSource) &&_loginSource.Equals(NamingConventions.MetaGameConstants.LOGINSOURCE_SETTINGS))
				{
					ShowCantLogin();
				}

				LogOut ();
			}
		}
		// On the rejected path observers hear of the change twice: once inside LogOut and once
		// here.
		NotifyObserversOfChange ();


        // The record is sent once and cleared, so a later result without a new ValidateIdentities
        // call sends no tracking.
        if (trackingCall != null)
        {
            trackingCall.send();
            trackingCall = null;
        }
        

	});

	return Alsanor.Lambda.Data.Unit.Default;
}

void ShowCantLogin(){
}


public void ShowConflictPopup_SwitchToNewUser (IdentityConflict conflict)
{
	popupFactory.ShowConflict_SwitchToNewUser (conflict);


}

public void ShowConflictPopup_SwitchToExistingUser (IdentityConflict conflict)
{
	if(conflict.ConflictType == ConflictType.OldStateVsNewIdState)
		popupFactory.ShowConflict_SwitchToExistingUser (conflict);
    else
        popupFactory.ShowConflict_LoginToExistingUser(conflict);
}

public void ShowPopup_ThisUserHasAState ()
{
}

}
}

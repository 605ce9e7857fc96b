/*
 * Keeps the current user session, a lazily built upgrade-by-id cache over its inventory list, and
 * two kinds of observer lists. Loads replace the session or the user state, drop the cache and
 * call OnModelReloaded on every general observer. Key-path observers hear only NotifyValueChanged
 * calls for their own key. Between StartAtomicChange and EndAtomicChange those notifications are
 * held per observer and delivered together at the end.
 */
namespace Hero.Models
{
	using System;
	using System.Collections.Generic;

	public class UserModel:IModel
	{
		public ParsedUserSession ParsedUserSession;
		Dictionary<string,ParsedRegimentUpgradeInventory> upgradesInventory;

		private List<IModelObserver> observers;
		private Dictionary<string,List<IModelObserver>> keyPathObservers;
		private bool _atomicChanges;
		private Dictionary<IModelObserver,List<KeyValuePair<string,object>>> atomicNotifs;
		public float LastNetworkPingRoundtrip{ get; set; }

		public UserModel ()
		{
			observers = new List<IModelObserver>();
			keyPathObservers = new Dictionary<string, List<IModelObserver>>();
		}		

		public bool IsInitialized {
			get {
				return ParsedUserSession != null;
			}
		}

		public void Clear ()
		{
			ParsedUserSession = null;
			InvalidateCaches ();
		}

		/// <summary>
		/// A user state only replaces the user inside an existing session; with no session loaded,
		/// only the roundtrip is stored and no observer is notified.
		/// </summary>
		public void Load (ParsedUserState user, float networkRoundtripInSeconds)
		{
			DebugLog.Info ("Reloading user model from state, network roundtrip was {0}", networkRoundtripInSeconds);	
			LastNetworkPingRoundtrip = networkRoundtripInSeconds;	
			if (ParsedUserSession != null) {
				ParsedUserSession.user = user;
				InvalidateCaches ();
				NotifyModelReloaded ();
			}
		}

		/// <summary>
		/// A null session keeps the old one, but the cache is still dropped and observers are still
		/// told the model reloaded.
		/// </summary>
		public void Load (ParsedUserSession session, float networkRoundtripInSeconds)
		{
			DebugLog.Info ("Reloading user model from session, network roundtrip was {0}", networkRoundtripInSeconds);	
			if (session != null) {
				this.ParsedUserSession = session;
			} else {
				DebugLog.SilentError ("Trying to set UserSession to null", "Old session is null: {0}", this.ParsedUserSession == null);
			}
			LastNetworkPingRoundtrip = networkRoundtripInSeconds;	
			InvalidateCaches ();
			NotifyModelReloaded ();
		}

		void InvalidateCaches ()
		{
			upgradesInventory = null;
		}
			
		#region change-mapping
		void createUpgradesLookup ()
		{
			// The cache stays null until a session exists, so GetUpgradeInventory on an empty
			// model returns null and retries on the next call.
			if (upgradesInventory == null && IsInitialized) {
				upgradesInventory = new Dictionary<string, ParsedRegimentUpgradeInventory> ();
				for (int i = 0; i < ParsedUserSession.user.inventory.regimentUpgrades.Count; i++) {
					var inv = ParsedUserSession.user.inventory.regimentUpgrades [i];
					upgradesInventory [inv.id] = inv;
				}
			}
		}
			
		#endregion

		#region singularity-accesors

		public ParsedRegimentUpgradeInventory GetUpgradeInventory (string upgradeId)
		{
			if (upgradesInventory == null) {
				createUpgradesLookup ();
			}
			ParsedRegimentUpgradeInventory inv = null;
			if (upgradesInventory != null) {
				upgradesInventory.TryGetValue (upgradeId, out inv);
			}
			return inv;
		}

		#endregion

		#region list-mutators
		
		/// <summary>
		/// Requires a loaded session. Removes every inventory entry with that id, then the cached
		/// one; the cache is patched only if it is already built, otherwise it is later rebuilt
		/// from the edited list.
		/// </summary>
		public void RemoveUpgrade (string id)
		{
			ParsedUserSession.user.inventory.regimentUpgrades.RemoveAll ((upgrade) => {
				return upgrade.id == id;
			});

			if (upgradesInventory != null) {
				upgradesInventory.Remove (id);
			}
		}

		public void AddUpgrade (string id, ParsedRegimentUpgradeInventory item)
		{
			ParsedUserSession.user.inventory.regimentUpgrades.Add (item);
			// The cache entry is keyed by item.id, which keeps it in step with the list when the
			// cache already exists.
			if (upgradesInventory != null) {
				upgradesInventory [item.id] = item;
			}
		}
		#endregion

		public void RegisterObserver(IModelObserver observer)
		{
			if (!this.observers.Contains (observer)) {
				this.observers.Add (observer);
			}
		}

		/// <summary>
		/// Each observer appears at most once per key path; a new key path gets its own list on
		/// first registration.
		/// </summary>
		public void RegisterObserverForKeyPath(IModelObserver observer, string keyPath)
		{
			if (this.keyPathObservers.ContainsKey (keyPath) == false) {
				this.keyPathObservers [keyPath] = new List<IModelObserver> () { observer };
			} else {
				var observers = this.keyPathObservers [keyPath];
				if (observers.Contains (observer) == false) {
					observers.Add (observer);
				}
			}
		}

		public void UnRegisterObserverForKeyPath(IModelObserver observer, string keyPath)
		{
			List<IModelObserver> observers = null;
			this.keyPathObservers.TryGetValue (keyPath, out observers);
			if (observers != null) {
				if(observers.Contains (observer)){
					observers.Remove (observer);
				}
			}
		}

		/// <summary>
		/// Removes the observer from the general list and from every key-path list; emptied
		/// key-path lists stay in the dictionary.
		/// </summary>
		public void UnRegisterObserver(IModelObserver observer)
		{
			if (this.observers.Contains (observer)) {
				this.observers.Remove (observer);
			}

			foreach (var kvp in this.keyPathObservers) {
				if(kvp.Value.Contains (observer)){
					kvp.Value.Remove (observer);
				}
			}
		}

		public void NotifyModelReloaded ()
		{
			foreach (var observer in this.observers) {
				observer.OnModelReloaded (this);
			}
		}

		public void NotifyValueChanged (string keyPath, object Value)
		{
			if (this.keyPathObservers.ContainsKey (keyPath)) {
				// While a change is atomic, each observer's changes are appended in call order, so
				// NotifyValueChanged("gold", 5) then ("gold", 7) later delivers both, 5 first.
				if (_atomicChanges) {
					foreach (var observer in this.keyPathObservers[keyPath]) {
						List<KeyValuePair<string,object>> list = null;
						this.atomicNotifs.TryGetValue (observer, out list);
						if (list == null) {
							list = new List<KeyValuePair<string, object>> ();
							atomicNotifs [observer] = list;
						}
						list.Add (new KeyValuePair<string, object> (keyPath, Value));
					}									
				} else {
					foreach (var observer in this.keyPathObservers[keyPath]) {
						observer.OnValueChanged (keyPath, Value);
					}									
				}
			}
		}



		public void StartAtomicChange ()
		{			
			this._atomicChanges=true;
			// A fresh buffer is made on each call, so calling this again before EndAtomicChange
			// discards pending notifications.
			this.atomicNotifs=new Dictionary<IModelObserver, List<KeyValuePair<string,object>>>();
		}

		public void EndAtomicChange ()
		{
			// Must follow StartAtomicChange, which creates the buffer read here; the buffer is
			// dropped afterwards.
			this._atomicChanges=false;
			foreach(var kvp in this.atomicNotifs){
				foreach (var observed in kvp.Value) {
					kvp.Key.OnValueChanged (observed.Key, observed.Value);
				}
			}
			this.atomicNotifs=null;
		}
	}

}

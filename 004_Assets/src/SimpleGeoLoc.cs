/*
 * When the device locale has a country code, it is stored under "localRankingArea"; otherwise any
 * earlier stored value is left unchanged.
 */
using System;
using Hero.Models;
using Hero.Utils;
using UnityEngine;
using Hero.Tracking;

using Hero.Notifications;


public class SimpleGeoLoc : MonoBehaviour {


	void Start() {
		Locale locale = LocaleHelper.GetLocale ();
		if (!String.IsNullOrEmpty (locale.CountryCode)){
			PlayerPrefs.SetString ("localRankingArea", locale.CountryCode);
		}
	}

}

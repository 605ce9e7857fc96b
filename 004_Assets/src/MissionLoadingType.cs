// Where a battle type's enemy army comes from (the battle type configuration's "armyLoading"):
// the shire's army from the configuration, or another player's state from the invasions.
public enum MissionLoadingType {
	/// <summary>
	/// Every value needs a builder registered in MissionBuilder.SetupBuilders, or Build logs an
	/// error and returns null.
	/// </summary>
	Config,
	UserStateInvasion
}

using System.Collections.Generic;

public class UnitsDatabase {

	private Dictionary<string, ParsedUnitsDatabaseEntry> _units = new Dictionary<string, ParsedUnitsDatabaseEntry>();

	/// <summary>
	/// Loads the units' view data (mesh, animator, animations) from the config, by unit id.
	/// </summary>
	public void LoadUnitsFromConfig( ParsedUnitsDatabaseEntry[] parsedUnits ) {
		// The database is always emptied first, so a null array leaves it empty.
		ClearDatabase();
		if ( parsedUnits == null ) {
			return;
		}
		foreach ( ParsedUnitsDatabaseEntry unit in parsedUnits ) {
			// A repeated id keeps the last entry.
			_units[ unit.id ] = unit;
		}
	}

	public void ClearDatabase () {
		_units.Clear();
	}
}

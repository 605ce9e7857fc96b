using System.Collections.Generic;

/// <summary>
/// Curves are keyed by id. The first curve with a given id is kept; later duplicates are logged and
/// dropped.
/// </summary>
public class CostCurvesController {

	private Dictionary<string, CostCurve> _costCurves;
	
	public CostCurvesController () {}

	public CostCurvesController (ParsedCostCurve[] parsedCostCurves)
	{ LoadCostCurvesFromConfig(parsedCostCurves); }

	/// <summary>
	/// After Destroy, GetCostCurve and Evaluate throw until curves are loaded again.
	/// </summary>
	public void Destroy () {
		if ( this._costCurves != null)
		{
			this._costCurves.Clear();
		}

		this._costCurves = null;
	}
	
	/// <summary>
	/// Loads cost curves from config construct.
	/// </summary>
	public void LoadCostCurvesFromConfig( ParsedCostCurve[] parsedCostCurves ) {	
		// Loading replaces all previously loaded curves instead of merging with them.
		_costCurves = new Dictionary<string, CostCurve>();
		foreach ( ParsedCostCurve parsedCostCurve in parsedCostCurves ) {
			string id = parsedCostCurve.id;
			if ( _costCurves.ContainsKey( id ) == false )
			{
				_costCurves.Add( id, new CostCurve( parsedCostCurve ) );
			}
			else
			{
				DebugLog.Error( "CostCurvesController.Load - curve with id \"{0}\" is already present in the dictionary.", id );
			}
		}
	}
	
	/// <summary>
	/// Gets the cost curve with specific id.
	/// </summary>
	/// <returns>The cost curve with specific id.</returns>
	/// <param name="curveID">ID of the curve.</param>
	public CostCurve GetCostCurve(string curveID) 
	{
		// An unknown id throws KeyNotFoundException; Evaluate logs instead and returns 0.
		return _costCurves[curveID];
	}
	
	/// <summary>
	/// Evaluates the cost curve and returns its value at the input valueX.
	/// </summary>
	/// <returns>The value of a cost curve with the given id and valueX.</returns>
	/// <param name="curveID">ID of the cost curve.</param>
	/// <param name="valueX">Input value of the given cost curve.</param>
	public float Evaluate(string curveID, int valueX) 
	{
		float returnValue = 0.0f;
		if (_costCurves.ContainsKey(curveID))
		{
			returnValue = _costCurves[curveID].Evaluate(valueX);
		}
		else
		{
			DebugLog.Error("CostCurvesController.Evaluate - curve with id \"{0}\" doesn't exist.", curveID);
		}
		
		return returnValue;
	}
}

using System;
using System.Collections.Generic;

public class CostCurve {

    /// <summary>
    /// Points compare by _X only, so BinarySearch finds a point by X whatever its Y.
    /// </summary>
    private struct CurveValuePair : IComparable<CurveValuePair>
    {
        public int _X;
        public float _Y;

        public CurveValuePair( int x, float y )
        {
            _X = x;
            _Y = y;
        }

        public int CompareTo(CurveValuePair other)
        {
            if ( _X < other._X )
            {
                return -1; 
            }
            else if ( _X > other._X )
            {
                return 1; 
            }
            return 0;
        }
    }
    
    private List<CurveValuePair> _curve;

	public CostCurve () {}
	public CostCurve( ParsedCostCurve parsedCostCurve )
	{ LoadFromConfig(parsedCostCurve); }
	
	/// <summary>
	/// Replaces the curve with the one from parsedData.
	/// </summary>
	public void LoadFromConfig( ParsedCostCurve parsedCostCurve) {
        _curve = new List<CurveValuePair>();
        foreach ( List<double> point in parsedCostCurve.curve )
        {
            _curve.Add( new CurveValuePair( (int)point[0], (float)point[1] ) );
        }
	}
	
	/// <summary>
	/// Gets the value of the function in the given point.
	/// </summary>
	/// <returns>The value of the function in the given point.</returns>
	/// <param name="valueX">The value for which we're computing a function.</param>
	public float Evaluate(int valueX) {
        CurveValuePair valuePair = new CurveValuePair( valueX, 0 );
        int indexOfValue = _curve.BinarySearch( valuePair );
        
        // An exact X returns its stored Y. Past the last X, the last Y is used; before the first X
        // (complement -1), the first Y.
        if ( indexOfValue >= 0 )
            return _curve[ indexOfValue ]._Y;
        else if ( indexOfValue == ~_curve.Count )
            return _curve[ _curve.Count - 1 ]._Y;
        else if ( indexOfValue == -1 )
            return _curve[ 0 ]._Y;
        
        //we're evaluating in the middle of some of the curve - we need to find which one
        indexOfValue = ~indexOfValue;

        //fetch the one from right and left then evaluate new Y based on Inverse Linear Interpolation
        int maxX = _curve[ indexOfValue ]._X;
        int minX = _curve[ indexOfValue - 1 ]._X;
        int spanX = maxX - minX;
        
        float maxY = _curve[ indexOfValue ]._Y;
        float minY = _curve[ indexOfValue - 1 ]._Y; 
        float spanY = ( maxY - minY );
        
        // The float casts avoid integer division. For example, points (10,100) and (20,200) at
        // valueX 15 give 0.5, so the result is 150.
        float normalizedX = (float)( valueX - minX ) / (float)spanX;
		
        return minY + spanY * normalizedX;
	}
}

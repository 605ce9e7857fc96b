/*
 * A cost curve parsed from configuration: its id and rows of numbers.
 */
using System.Collections.Generic;

public class ParsedCostCurve
{
    public string id;
    public List<List<double>> curve;
}

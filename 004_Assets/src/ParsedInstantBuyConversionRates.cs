/*
 * Instant-buy settings: cost curve ids keyed by string.
 */
using System.Collections.Generic;

public class ParsedInstantBuyConversionRates
{
    public Dictionary<string, string> costCurves;
}

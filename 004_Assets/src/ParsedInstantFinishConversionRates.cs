/*
 * Instant-finish setting: a single cost curve id string.
 */
using System;

public class ParsedInstantFinishConversionRates
{
    public String costCurve = String.Empty;
}

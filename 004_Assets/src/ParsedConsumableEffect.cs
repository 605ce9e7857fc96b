/*
 * Consumable effect: a type string plus untyped details keyed by string.
 */
using System;
using System.Collections.Generic;

public class ParsedConsumableEffect
{
    public String effectType;
    public Dictionary<String, Object> details;
}

/*
 * Recovery time per stack, keyed by string, plus the cost curve id for instant finish.
 */
using System.Collections.Generic;

public class ParsedRegimentRecovery
{
	public Dictionary<string, int> recoveryTimePerStack;

	public string instantFinishCostCurveId;
}

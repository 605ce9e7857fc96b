/*
 * Forwards its two calls unchanged to the assigned SequencedBattleResults, which must be set
 * first.
 */
using UnityEngine;

public class NextSequencedBattleResult : MonoBehaviour
{
	public SequencedBattleResults SequencedBattleResult;

	public void ShowNextScreenSequence()
	{
		SequencedBattleResult.ShowInnerResultScreen();
	}

	public void HideGameCamera()
	{
		SequencedBattleResult.HideGameCamera();
	}
}

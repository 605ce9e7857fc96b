/*
 * Mutable item state with key and level setters; GetEvolution returns another ParsedItemState, so
 * states can chain.
 */
using System.Collections.Generic;

public interface ParsedItemState
{
	string GetKey();
	void SetKey(string k);

	List<string> GetIds();
	string GetItemId();
	int GetLevel();
	int GetAvailableAt();
	int GetCreatedAt();

	ParsedItemState GetEvolution();

	void SetLevel(int level);
}

using System.Collections.Generic;

// Another player's army that the user state offers as a target to invade (a PvP mission).
public class Invasion
{
	/// <summary>
	/// Every property reads through to the parsed target, so changes to it show here; nothing is
	/// copied.
	/// </summary>
	private ParsedInvasionTarget _target;

	public Invasion(ParsedInvasionTarget target)
	{
		_target = target;
	}

	public string _UserId
	{
		get { return _target.userId; }
	}

	public string _UserName
	{
		get { return _target.player.name; }
	}

	public string _Rank
	{
		get { return _target.player.rank; }
	}

	public int _Pvpp
	{
		get { return _target.pvpp; }
	}

	public int _Created
	{
		get { return _target.created; }
	}

	// by regiment id
	public Dictionary<string, ParsedStatefulRegiment> _Regiments
	{
		get { return _target.regiments; }
	}
}

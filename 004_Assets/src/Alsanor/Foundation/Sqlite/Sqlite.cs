using System;


namespace Alsanor.Foundation.Sqlite
{
	#region Sqlite Delegates

	#region Body

	/// <summary>
	/// Values combine with bitwise OR; AllImplicit is ImplicitPK | ImplicitIndex (1 | 2 = 3), and
	/// AutoIncPK (4) can be added to any of them.
	/// </summary>
	[Flags]
	public enum CreateFlags
	{
		None           = 0,
		ImplicitPK     = 1,    // create a primary key for field called 'Id' (Orm.ImplicitPkName)
		ImplicitIndex  = 2,    // create an index for fields ending in 'Id' (Orm.ImplicitIndexSuffix)
		AllImplicit    = 3,    // do both above
		AutoIncPK      = 4     // force PK field to be auto inc
	}

	#endregion
	#endregion
}

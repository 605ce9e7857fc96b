using Alsanor.Signals;

namespace Tutorial
{
	public enum CharacterType
	{
		Own,
		Enemy
	}
}

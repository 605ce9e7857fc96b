
/*
 * Tells own characters apart from enemy characters.
 */
namespace Tutorial
{
	public enum CharacterType
	{
		Own,
		Enemy
	}
}

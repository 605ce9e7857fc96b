/*
 * A plain data holder that carries only a card identifier string.
 */
namespace HeroUI
{
	public class Card
	{
		public string Id;
	}
}

/*
 * A plain data holder that pairs a regiment identifier with its name.
 */
namespace HeroUI
{
	public class Regiment
	{
		public string Id;

		public string Name;
	}
}

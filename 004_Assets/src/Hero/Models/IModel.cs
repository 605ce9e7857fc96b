/*
 * An empty marker type, passed to observers when a model reloads.
 */
namespace Hero.Models
{
	public interface IModel
	{
	}
}

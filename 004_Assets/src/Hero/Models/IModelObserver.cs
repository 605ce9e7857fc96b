/*
 * Callbacks for a model's full reload and for one value changed by key path.
 */
namespace Hero.Models
{
	public interface IModelObserver
	{
		void OnModelReloaded (IModel model);

		void OnValueChanged (string keyPath, object Value);
	}
}

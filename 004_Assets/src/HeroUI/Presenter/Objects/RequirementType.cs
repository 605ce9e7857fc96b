/*
 * Lists the kinds of requirement: resource, level or class.
 */
namespace HeroUI.Presenter.Objects {

	public enum RequirementType {
		Resource,
		Level,
		Class
	}

}

/*
 * Access states for PVSE: open, under assault or closed.
 */
namespace HeroUI.Presenter.Objects
{
	public enum PVSEAccessState
	{
		Open,
		Assault,
		Closed
	}
}

/*
 * Adapts a regiment presenter for battle briefing tooltips. Five properties read through to the
 * wrapped regiment on every access, so they show its current values. The battle type icon name is
 * stored alongside it.
 */
using HeroUI.Presenter.Objects;

namespace HeroUI.Tooltips
{
	public class BattleBriefingRegimentPresenter : IBattleBriefingRegimentPresenter
	{
		/// <summary>
		/// Dereferenced by every forwarding getter, so a null regiment makes those reads throw a
		/// NullReferenceException.
		/// </summary>
		IRegimentPresenter _regiment;

		public string BattleTypeIconName { get; private set; }

		public BattleBriefingRegimentPresenter(IRegimentPresenter regiment, string battleTypeIconName)
		{
			_regiment = regiment;
			BattleTypeIconName = battleTypeIconName;
		}

		public string ClassIcon
		{
			get {
				return _regiment.ClassIcon;
			}
		}

		public string Name
		{
			get {
				return _regiment.Name;
			}
		}

		public string ClassName
		{
			get {
				return _regiment.ClassName;
			}
		}

		public int Level
		{
			get {
				return _regiment.Level;
			}
		}

		public string Description
		{
			get {
				return _regiment.Description;
			}
		}
	}
}

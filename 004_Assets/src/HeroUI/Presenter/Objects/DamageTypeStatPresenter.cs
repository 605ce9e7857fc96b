namespace HeroUI.Presenter.Objects
{
	/// <summary>
	/// A regiment's damage type ("Physical", "Magical") with the icon the stat widgets give it.
	/// </summary>
	public class DamageTypeStatPresenter : StatPresenter
	{
		/// <summary>
		/// The value is always 0. "Magical" gets the icon "Generic_Icon_Magical".
		/// </summary>
		public DamageTypeStatPresenter(StatType type, string damageType)
			: base(type, 0, damageType, "Generic_Icon_" + damageType)
		{
		}
	}
}

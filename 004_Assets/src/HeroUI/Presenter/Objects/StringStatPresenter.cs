namespace HeroUI.Presenter.Objects
{
	/// <summary>
	/// A stat shown as its own text (e.g. the lightning damage "min-max"), with the number that stands for it.
	/// </summary>
	public class StringStatPresenter : StatPresenter
	{
		/// <summary>
		/// The number is truncated toward zero, so 7.9 becomes 7.
		/// </summary>
		public StringStatPresenter(StatType type, string value, string iconName, float numericValue)
			: base(type, (int)numericValue, value, iconName)
		{
		}
	}
}

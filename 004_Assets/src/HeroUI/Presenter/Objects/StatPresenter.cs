using System;

namespace HeroUI.Presenter.Objects
{
	/// <summary>
	/// One stat as the stat widgets show it: its value (a chance, given as a fraction, in percent), its icon and its
	/// localized titles. Kinds of stat shown as text pass their text and icon through the protected constructor.
	/// </summary>
	public class StatPresenter : IStatPresenter
	{
		public StatPresenter(StatType type, double value, bool isPercentage = false)
			: this(type, (int)Math.Round(isPercentage ? value * 100 : value), null, NamingConventions.Assets.StatsIcon(type))
		{
			IsPercentage = isPercentage;
		}

		/// <summary>
		/// This constructor leaves IsPercentage false. A given stringValue is shown in place of the
		/// number.
		/// </summary>
		protected StatPresenter(StatType type, int value, string stringValue, string iconName)
		{
			Type = type;
			Value = value;
			_stringValue = stringValue;
			IconName = iconName;
		}

		private readonly string _stringValue;

		public StatType Type { get; private set; }

		public int Value { get; private set; }

		/// <summary>
		/// A lone stat has nothing to compare against, so the previous value equals the current
		/// one.
		/// </summary>
		public int PrevValue { get { return Value; } }

		public string StringValue
		{
			get { return _stringValue ?? (IsPercentage ? Value + "%" : Value.ToString()); }
		}

		/// <summary>
		/// Always neutral, matching PrevValue equal to Value.
		/// </summary>
		public ComparisionType Comparision { get { return ComparisionType.Neutral; } }

		public string IconName { get; private set; }

		public string Title
		{
			get { return LocalizationManager.GetLocalizedString(NamingConventions.Localization.StatTitleWithParameters(Type)); }
		}

		public string ShortTitle
		{
			get { return LocalizationManager.GetLocalizedString(NamingConventions.Localization.StatTitle(Type)); }
		}

		public string Description
		{
			get { return LocalizationManager.GetLocalizedString(NamingConventions.Localization.StatDescription(Type)); }
		}

		public bool IsPercentage { get; private set; }
	}
}

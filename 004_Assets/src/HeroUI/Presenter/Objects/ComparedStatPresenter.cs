/*
 * Every displayed member comes from the after stat; only PrevValue reads the before stat, and
 * Comparision compares the two integer values.
 */
namespace HeroUI.Presenter.Objects
{
	/// <summary>
	/// A stat after a change, with its value before and whether it went up (positive) or down (negative).
	/// </summary>
	public class ComparedStatPresenter : IStatPresenter
	{
		private readonly IStatPresenter _before;
		private readonly IStatPresenter _after;

		public ComparedStatPresenter(IStatPresenter before, IStatPresenter after)
		{
			_before = before;
			_after = after;
		}

		public StatType Type { get { return _after.Type; } }

		public int Value { get { return _after.Value; } }

		public int PrevValue { get { return _before.Value; } }

		public string StringValue { get { return _after.StringValue; } }

		public ComparisionType Comparision
		{
			get
			{
				// Example: 12 before and 15 after gives Positive, 15 and 12 gives Negative, and
				// equal values give Neutral. Only the integer Value is compared, never
				// StringValue.
				if (Value > PrevValue)
				{
					return ComparisionType.Positive;
				}
				return Value < PrevValue ? ComparisionType.Negative : ComparisionType.Neutral;
			}
		}

		public string IconName { get { return _after.IconName; } }

		public string Title { get { return _after.Title; } }

		public string ShortTitle { get { return _after.ShortTitle; } }

		public string Description { get { return _after.Description; } }

		public bool IsPercentage { get { return _after.IsPercentage; } }
	}
}

namespace HeroUI.Presenter.Objects
{
	using System.Collections.Generic;

	/// <summary>
	/// Regiment comperator.
	/// </summary>
	public class RegimentComperator : IComparer<IRegimentPresenter>
	{
		/// <summary>
		/// Compare the specified x and y.
		/// </summary>
		/// <param name="x">The first regiment.</param>
		/// <param name="y">The second regiment.</param>
		public int Compare(IRegimentPresenter x, IRegimentPresenter y)
		{
			// define scoring method
			System.Func<IRegimentPresenter, int> score = p => {
				int value = 1;

				// locked
				if (p.State == RegimentState.Locked) {
					value = -1;

					// affordable locked
					if (p.ShopItem != null && p.ShopItem.Affordable) {
						value = 0;
					}
				}

				// Lower score for known placeholder
				else if (p.State == RegimentState.KnownRegimentPlaceholder) {
					value = -2;
				}

				// Lowest score for unknown placeholder
				else if (p.State == RegimentState.UnknownRegimentPlaceholder) {
					value = -3;
				}

				return value;
			};

			// get score for both items
			int scoreA = score.Invoke(x);
			int scoreB = score.Invoke(y);

			// return if diffrent weighting
			if (scoreB != scoreA) {
				// Higher score sorts first: unlocked 1, affordable locked 0, other locked -1,
				// known placeholder -2, unknown placeholder -3.
				return scoreB - scoreA;
			}

			// if same score and the same level, then consider sorting id
			if (x.Level == y.Level) {
				// Equal score and level falls back to ascending sort id.
				return x.SortId - y.SortId;
			}

			// last but not least sort by level (high -> low)
			return y.Level - x.Level;
		}
	}
}

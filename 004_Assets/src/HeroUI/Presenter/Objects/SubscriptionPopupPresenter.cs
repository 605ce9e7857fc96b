namespace HeroUI.Presenter.Objects
{
	/// <summary>
	/// The texts, illustration, cost and timer that the subscription popup shows (an offer, a running or an ended
	/// subscription); a text that is null is not shown.
	/// </summary>
	public class SubscriptionPopupPresenter : ISubscriptionPopupPresenter
	{
		/// <summary>
		/// Values are stored as given and do not change later. A null text stays null, so that line
		/// is left out of the popup.
		/// </summary>
		public SubscriptionPopupPresenter(string title, string description, string offer, string totalReward, string availability,
			string buttonText, string illustration, bool isAccepted, ICostPresenter costPresenter, IWaitingTimePresenter waitingTime)
		{
			Title = title;
			Description = description;
			Offer = offer;
			TotalReward = totalReward;
			Availability = availability;
			ButtonText = buttonText;
			Illustration = illustration;
			IsAccepted = isAccepted;
			CostPresenter = costPresenter;
			WaitingTime = waitingTime;
		}

		public string Title { get; private set; }

		public string Description { get; private set; }

		public string Offer { get; private set; }

		public string TotalReward { get; private set; }

		public string Availability { get; private set; }

		public string ButtonText { get; private set; }

		public string Illustration { get; private set; }

		public bool IsAccepted { get; private set; }

		public ICostPresenter CostPresenter { get; private set; }

		public IWaitingTimePresenter WaitingTime { get; private set; }
	}
}

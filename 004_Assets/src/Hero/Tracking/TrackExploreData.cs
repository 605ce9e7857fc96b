/*
 * Reads a province presenter at send time and sends its id, exploration price and duration as one
 * explore call.
 */
using System.Collections.Generic;
using HeroUI.Presenter.Objects;

namespace Hero.Tracking
{
	public class TrackExploreData
	{
		public const string EXPLORE = "explore";

		private readonly IProvincePresenter province;

		public TrackExploreData(IProvincePresenter province)
		{
			this.province = province;
		}

		public void send()
		{
			var data = new Dictionary<string, object>();

			data.Add("province", province.Id);
			// A province with no explore cost is sent with price 0; otherwise the cost amount is
			// cast to int.
			data.Add("price", province.ExploreCost == null ? 0 : (int)province.ExploreCost.Amount);
			data.Add("duration", province.ExplorationDuration);

			Alsanor.Tracking.Tracking.Track(EXPLORE, data);
		}
	}
}

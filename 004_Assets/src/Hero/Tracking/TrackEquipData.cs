/*
 * Records which item, at which level, was equipped on which regiment, reading the presenters only
 * when send runs.
 */
using System.Collections.Generic;
using HeroUI.Presenter.Objects;

namespace Hero.Tracking
{
	public class TrackEquipData
	{
		public const string EQUIP = "equip";

		private readonly IItemPresenter item;
		private readonly IRegimentPresenter regiment;

		public TrackEquipData(IItemPresenter item, IRegimentPresenter regiment)
		{
			this.item = item;
			this.regiment = regiment;
		}

		public void send()
		{
			var data = new Dictionary<string, object>();

			// Both presenters must be non-null by the time send runs.
			data.Add("item_id", item.Id);
			data.Add("level", item.Level);
			data.Add("regiment", regiment.Id);

			Alsanor.Tracking.Tracking.Track(EQUIP, data);
		}
	}
}

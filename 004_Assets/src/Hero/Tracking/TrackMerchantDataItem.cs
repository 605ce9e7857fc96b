/*
 * Holds one merchant offer entry and converts it into tracking fields whose keys end with an index
 * supplied by the caller.
 */
using System;
using System.Collections.Generic;

namespace Hero.Tracking
{
	public class TrackMerchantDataItem
	{
		public TrackMerchantDataItem(string item, int quanity, float price, string currency, bool sold, bool sale)
		{
			Item = item;
			Quanity = quanity;
			Price = price;
			Currency = currency;
			Sold = sold;
			Sale = sale;
		}

		public string Item { get; private set; }

		public int Quanity { get; private set; }

		public float Price { get; private set; }

		public string Currency { get; private set; }

		public bool Sold { get; private set; }

		public bool Sale { get; private set; }

		public Dictionary<string, object> ToDict(int index)
		{
			var data = new Dictionary<string, object>();

			data.Add("item" + index, Item);
			data.Add("quanity" + index, Quanity);
			// Convert.ToInt32 rounds the float to the nearest integer, with ties going to the even
			// value: 2.5 becomes 2 and 3.5 becomes 4.
			data.Add("price" + index, Convert.ToInt32(Price));
			data.Add("currency" + index, Currency);
			// Booleans are sent as 1 for true and 0 for false.
			data.Add("sold" + index, Convert.ToInt32(Sold));
			data.Add("sale" + index, Convert.ToInt32(Sale));

			return data;
		}
	}
}

/// <summary>
/// One purchase record: shop item id, purchase time and transaction id.
/// </summary>
public class ParsedPurchaseHistoryItem
{
	public string shopItemId;

	public int purchasedAt;

	public string transactionId;
}

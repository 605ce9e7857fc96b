/// <summary>
/// Computes an integer instant-buy cost from a supply type and remaining resources.
/// </summary>
public interface ICurrencyConverter
{
	int CalculateInstaBuyCost(string supplyType, int remainingResources);
}

/// <summary>
/// Validity window as from and until integers, both -1 by default.
/// </summary>
public class ParsedShopChestPreconditionValidity
{
	public int from = -1;

	public int until = -1;
}

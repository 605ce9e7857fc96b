/*
 * Merchant stock with regeneration time; each item has reward, cost, discount and used flag.
 */
using System;

public class ParsedMerchant
{
    public int regenerationTime;
    public ParsedMerchantItem[] items;
}

public class ParsedMerchantItem
{
    public String id;
    public ParsedReward reward;
    public ParsedShopConfigCost cost;
    public double discount;
    public bool used;
}

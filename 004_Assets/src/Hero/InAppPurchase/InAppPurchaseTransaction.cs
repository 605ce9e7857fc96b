/*
 * Converts a purchasing-service transaction into the backend's BuyShopItem transaction. It copies
 * the product id, base64 receipt, signature and transaction id, and maps the store id to the
 * backend's store enum.
 */
using Alsanor.Services.InAppPurchase;
using Alsanor.Services.ErrorAnalytics;

namespace Hero.InAppPurchase
{
    public static class InAppPurchaseTransactionExtensions
    {
        public static Hero.Network.BuyShopItem.Transaction ToHeroNetworkTransaction(this Transaction transaction)
        {
            // Starts as unknown. Apple and Google Play map to their backend counterparts, and an
            // unknown store stays unknown; any other store id logs an error with an
            // InvalidCastException and still produces UnknownStore.
            Network.BuyShopItem.StoreId heroStoreId = Network.BuyShopItem.StoreId.UnknownStore;
            if (transaction.storeId == StoreId.AppleStore)
            {
                heroStoreId = Network.BuyShopItem.StoreId.AppleStore;
            }
            else if (transaction.storeId == StoreId.GooglePlayStore)
            {
                heroStoreId = Network.BuyShopItem.StoreId.GooglePlayStore;
            }
            else if (transaction.storeId == StoreId.UnknownStore)
            {
                heroStoreId = Network.BuyShopItem.StoreId.UnknownStore;
            }
            else
            {
                Log.Error(
                    new System.InvalidCastException(),
                    "InAppPurchaseTransactionExtensions - Can't translate shop \"" + transaction.storeId + "\" to the hero version, \"using unknown\"");
            }

            return new Hero.Network.BuyShopItem.Transaction {
                productId = transaction.productId,
                receiptInBase64 = transaction.receiptInBase64,
                signature = transaction.signature,
                storeId = heroStoreId,
                transactionId = transaction.transactionId,
            };
        }
    }
}

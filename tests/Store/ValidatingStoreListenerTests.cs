/*
 * Drives ValidatingStoreListener with a stub store controller that records confirmations and a
 * listener that does nothing, and delivers the same purchase twice. Validation always answers
 * valid, the apply callback counts its calls and the state callback records each transaction
 * state. That lets the test check that the purchase is applied once, every state transition, and
 * that each delivery is confirmed to the store.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Alsanor.Services.InAppPurchase;
using Alsanor.Services.InAppPurchase.Integration;
using Alsanor.ThreadSafe;
using UnityEngine;
using Xunit;

namespace Tests.Store
{
    public class ValidatingStoreListenerTests
    {
        class Controller : IStoreController
        {
            public readonly List<Product> Confirmed = new List<Product>();
            public List<Product> Products { get; set; }
            public void InitiatePurchase(Product product) { }
            public void InitiatePurchase(string productId) { }
            public void ConfirmPendingPurchase(Product product) { Confirmed.Add(product); }
            public void ReinitializeProductsAndTransactions() { }
        }

        class Listener : IStoreListener
        {
            public void OnInitialized(IStoreController controller) { }
            public void OnInitializedFailed(InitializationFailureReason error) { }
            public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e) { return PurchaseProcessingResult.Pending; }
            public void OnPurchaseFailed(PurchaseFailedEventArgs e) { }
            public void OnLogNativeMessage(LogType type, string message) { }
            public void OnPurchaseDeferred(string productId) { }
        }

        [Fact]
        public void AValidPurchaseIsAppliedOnceThoughTheStoreDeliversItTwice()
        {
            Scheduler.MainThread = Thread.CurrentThread;
            // The product's id matches the transaction's, and it is the controller's only product.
            var product = new Product { productId = "gems_100" };
            var controller = new Controller { Products = new List<Product> { product } };
            int applied = 0;
            var states = new List<TransactionState>();
            var storeListener = new ValidatingStoreListener(new Listener(),
                transaction => TransactionValidationResult.VALID,
                transaction => { applied++; return true; },
                (state, transaction) => states.Add(state), false);
            storeListener.OnInitialized(controller);
            var purchase = new PurchaseEventArgs
            {
                purchasedProduct = product,
                transaction = new Transaction { productId = "gems_100", transactionId = Guid.NewGuid().ToString() }
            };

            // ProcessPurchaseAsync returns a delegate, and invoking it at once runs the processing
            // on this thread; both deliveries carry the same transaction id.
            storeListener.ProcessPurchaseAsync(purchase)();
            storeListener.ProcessPurchaseAsync(purchase)();
            storeListener.Dispose();

            Assert.Equal(1, applied);
            // The first delivery passes through received, validating, valid, completed and
            // finalized; the second reports only finalized, which is how the duplicate shows.
            Assert.Equal(new[]
            {
                TransactionState.RECEIVED, TransactionState.VALIDATING, TransactionState.VALID,
                TransactionState.COMPLETED, TransactionState.FINALIZED, TransactionState.FINALIZED
            }, states);
            // Both deliveries are still confirmed as pending purchases to the store controller.
            Assert.Equal(new[] { product, product }, controller.Confirmed);
        }
    }
}

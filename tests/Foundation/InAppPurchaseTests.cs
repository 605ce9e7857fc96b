/*
 * Checks the purchase flow against the stub store. A product set through the builder's stub-store
 * configuration must come back as the controller's only product once initialization hands the
 * controller to the listener. A purchase of that product must then end in OnPurchaseFailed with a
 * declined payment, not in ProcessPurchase. The failure is not reported inside InitiatePurchase,
 * so the test pumps the Scheduler until it arrives.
 */
using System.Collections.Generic;
using System.Threading;
using Alsanor.Services.InAppPurchase;
using Alsanor.Services.InAppPurchase.Configuration;
using Alsanor.ThreadSafe;
using UnityEngine;
using Xunit;

namespace Tests.Foundation
{
    public class InAppPurchaseTests
    {
        /// <summary>
        /// Records what the store calls back with: the controller, the last failure and whether a
        /// purchase was processed. All other callbacks are ignored.
        /// </summary>
        class Listener : IStoreListener
        {
            public IStoreController Controller;
            public PurchaseFailedEventArgs Failure;
            public bool Processed;

            public void OnInitialized(IStoreController controller) { Controller = controller; }
            public void OnInitializedFailed(InitializationFailureReason error) { }
            public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e) { Processed = true; return PurchaseProcessingResult.Complete; }
            public void OnPurchaseFailed(PurchaseFailedEventArgs e) { Failure = e; }
            public void OnLogNativeMessage(LogType type, string message) { }
            public void OnPurchaseDeferred(string productId) { }
        }

        [Fact]
        public void TheStoreOffersItsProductsButAPurchaseIsNotPaid()
        {
            var gems = new Product { productId = "gems_100", priceText = "$0.99" };
            var builder = new ConfigurationBuilder();
            builder.Configure<IStubStoreConfiguration>().SetProducts(new List<Product> { gems });
            var listener = new Listener();

            AlsanorPurchasing.Initialize(listener, builder);
            // Passes only if there is exactly one product and it is the very instance given to
            // SetProducts.
            Assert.Same(gems, Assert.Single(listener.Controller.Products));

            listener.Controller.InitiatePurchase(gems);
            Assert.Null(listener.Failure);
            // Up to 200 rounds of 10 ms (about 2 s), each running pending scheduled work, stopping
            // as soon as a failure is recorded.
            for (int i = 0; i < 200 && listener.Failure == null; i++)
            {
                Thread.Sleep(10);
                Scheduler.RunPending();
            }
            // A declined payment must never reach ProcessPurchase.
            Assert.False(listener.Processed);
            Assert.Same(gems, listener.Failure.purchasedProduct);
            Assert.Equal(PurchaseFailureReason.PaymentDeclined, listener.Failure.reason);
        }
    }
}

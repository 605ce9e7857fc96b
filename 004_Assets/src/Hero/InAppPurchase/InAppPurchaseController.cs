/*
 * Connects the game to the in-app purchase service and validates each purchase with the backend.
 * The store is configured from the game model's shop entries of type "iap" and initialized with a
 * validating listener that receives this controller and three handlers. OnInitialized keeps the
 * store controller and the product list, and PurchaseProduct uses them to start a purchase.
 * Validation runs in SendToBackendForValidation: it blocks its calling thread while the main
 * thread sends the transaction to the backend and waits for the answer. Initialization, failure,
 * deferral and native log callbacks go to breadcrumbs, error analytics and the transaction
 * observer.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using HeroLinq;
using HeroUI.Presenter.Observers;
using UnityEngine;
using Alsanor.Services.ErrorAnalytics;
using Alsanor.Services.InAppPurchase;
using Alsanor.Services.InAppPurchase.Configuration;
using Alsanor.Services.InAppPurchase.Integration;
using Hero.Logging;
using Hero.Network;
using Alsanor.ThreadSafe;
using NamingConventions;

namespace Hero.InAppPurchase
{
    public class InAppPurchaseController : IDisposable, IStoreListener
    {
        private Hero.Network.NetworkController  _networkController;
        private Hero.Tracking.TrackingController _trackingController;
        private Hero.Models.GameModel _gameModel;
        /// <summary>
        /// Starts as an empty array, so Products, HasProductOfId and ProductWithId find nothing
        /// before the store initializes; OnInitialized replaces it with the store's list.
        /// </summary>
        private Product[] _storeProducts = new Product[0];
        private ValidatingStoreListener _validatingStoreListener;
        /// <summary>
        /// Null until OnInitialized runs; RefreshProductsAndTransactions skips its call while it is
        /// null.
        /// </summary>
        private IStoreController _storeController;
        private IInAppPurchaseTransactionObserver _transactionObserver;
        /// <summary>
        /// Source passed to the most recent PurchaseProduct call; CreatePayloadData writes it into
        /// the tracking data of each validation request built afterwards.
        /// </summary>
        private string _lastKnownSource = string.Empty;

        public InAppPurchaseController(Hero.Models.GameModel gameModel, Hero.Network.NetworkController networkController, Hero.Tracking.TrackingController trackingController, IInAppPurchaseTransactionObserver transactionObserver)
        {
            this._gameModel = gameModel;
            this._networkController = networkController;
            this._trackingController = trackingController;
            this._transactionObserver = transactionObserver;
        }

        public Product[] Products
        {
            get { return _storeProducts; }
        }

        /// <summary>
        /// Disposes the validating listener and clears the field, so the next
        /// CreateValidatingStoreListener call builds a new one.
        /// </summary>
        public void Dispose()
        {
            if (_validatingStoreListener != null)
            {
                _validatingStoreListener.Dispose();
                _validatingStoreListener = null;
            }
        }

        /// <summary>
        /// Does nothing but warn until the game model session is initialized, because the product
        /// ids come from the loaded shop config.
        /// </summary>
        public void InitializeStoreWithGameModelProducts()
        {
            if (_gameModel.IsSessionInitialized)
            {
                // Keeps only shop entries whose type is "iap" and passes each id through the
                // platform adjustment before it reaches the store config.
                string[] productIds = _gameModel.Config.ConfigFile.shop
                    .Where(shopItem => shopItem.type == "iap")
                    .Select(shopItem => MetaGameConstants.PlatformAdjustedShopItemId(shopItem.id, shopItem.type))
                    .ToArray();
                LogGameModelProductsAsBreadcrumb(productIds);

                AlsanorPurchasing.Initialize(CreateValidatingStoreListener(), CreateStoreConfig(productIds));
            }
            else
            {
                DebugLog.Warning("Trying to set up the store before the gameModel was loaded");
            }
        }

        /// <summary>
        /// For ids "a" and "b" the breadcrumb reads "Trying to load the products { a, b } from the
        /// in-app store."; a null array leaves the braces empty.
        /// </summary>
        private void LogGameModelProductsAsBreadcrumb(string[] productIds)
        {
            var logMessage = "Trying to load the products { ";
            if (productIds != null)
            {
                logMessage += String.Join(", ", productIds);
            }
            logMessage += " } from the in-app store.";
            DebugLog.AddBreadcrumb(logMessage);
        }

        /// <summary>
        /// Builds the listener only once and reuses it on later initializations; it gets this
        /// controller plus the validate, validated and tracking handlers, with strict revalidation
        /// checks turned off.
        /// </summary>
        private IStoreListener CreateValidatingStoreListener()
        {
            if (_validatingStoreListener == null)
            {
                _validatingStoreListener =
                    new ValidatingStoreListener(this,
                        HandleValidateTransaction,
                        HandleTransactionValidated,
                        HandleTrackTransactionState,
						strictDisallowRevalidations: false);
            }

            return _validatingStoreListener;
        }

        private ConfigurationBuilder CreateStoreConfig(string[] productIds)
        {
            var configurationBuilder = new ConfigurationBuilder();

            // The live path configures real stores only on iPhone and Android; any other platform,
            // and every platform when the live implementation is off, gets the stub store with
            // fake products.
            if (MetaData.UseLiveInAppPurchaseImplementation)
            {
                if (Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    IHeroCredentials sbsCredentials = _networkController.SbsCredentials();
                    // On iOS the user id is signed with the credentials password using HMAC-SHA1,
                    // and that signature is set as the Apple application user name.
                    string hmac = RequestSigning.SignWithHMACSHA1(sbsCredentials.Password, sbsCredentials.UserId);
                    configurationBuilder.Configure<IAppleStoreConfiguration>().
                        SetApplicationUserName(hmac);
                    configurationBuilder.AddConsumableProducts(productIds);
                }
                else if (Application.platform == RuntimePlatform.Android)
                {
                    configurationBuilder.Configure<IGooglePlayConfiguration>()
                        .SetPublicKey(MetaData.GooglePlayLicensePublicKey);
                    configurationBuilder.AddConsumableProducts(productIds);
                }
                else
                {
                    configurationBuilder.Configure<IStubStoreConfiguration>().SetProducts((CreateStubStoreProducts(productIds)));
                }
            }
            else
            {
                configurationBuilder.Configure<IStubStoreConfiguration>().SetProducts((CreateStubStoreProducts(productIds)));
            }

            return configurationBuilder;
        }

        /// <summary>
        /// Builds one fake product per id, in the same order as the ids.
        /// </summary>
        private List<Product> CreateStubStoreProducts(string[] productIds)
        {
            return productIds
                .Select(id => CreateStubStoreProductForId(id))
                .ToList();
        }

        /// <summary>
        /// For id "gems" this gives title "Title gems", description "Description gems", price 0.99
        /// in USD, and a price text looked up under the key "Fake_Shop_Item_gems" with "$0.99" as
        /// the other argument.
        /// </summary>
        private Product CreateStubStoreProductForId(string productId)
        {
            float demoPrice = 0.99f;
            Product demoProduct = new Product();
            demoProduct.productId = productId;
            demoProduct.title = "Title " + productId;
            demoProduct.description = "Description " + productId;
            demoProduct.priceAmount = demoPrice;
            demoProduct.priceText = LocalizationManager.GetLocalizedString("Fake_Shop_Item_" + productId, "$0.99");
            demoProduct.currencyCode = "USD";

            return demoProduct;
        }

        /// <summary>
        /// Asks the store to reload its products and transactions; before initialization it does
        /// nothing.
        /// </summary>
        public void RefreshProductsAndTransactions()
        {
            if (_storeController != null)
            {
                _storeController.ReinitializeProductsAndTransactions();
            }
        }

        /// <summary>
        /// True when at least one product has the id; the count scans the whole array.
        /// </summary>
        public bool HasProductOfId(string productId)
        {
            return Products.Count(product => product.productId == productId) > 0;
        }

        /// <summary>
        /// Returns the first product with that id, or null when there is none.
        /// </summary>
        public Product ProductWithId(string productId)
        {
            return Products.FirstOrDefault(product => product.productId == productId);
        }

        /// <summary>
        /// The observer gets the success and failure actions before the purchase starts, and the
        /// started event only after InitiatePurchase has been called.
        /// </summary>
        public void PurchaseProduct(Product product, string source, Action onSuccess, Action onFail)
        {
            _transactionObserver.SetCurrentPurchaseActions(onSuccess, onFail);

            DebugLog.AddBreadcrumb(string.Format("Purchasing product {0} from {1}", product.productId, source));
            Alsanor.Tracking.Tracking.Track("event", new Dictionary<string, object>(){
                    { "stype1", "PurchaseProduct" },
                    { "stype2", product.productId}
            });

            // Stored so that the tracking data of later validation payloads includes where this
            // purchase came from.
            _lastKnownSource = source;
            _storeController.InitiatePurchase(product.productId);
            _transactionObserver.HandleTransactionStartedEvent(product.productId);
        }

        /// <summary>
        /// Tracking handler given to the validating listener; it writes each transaction state
        /// change to a breadcrumb and a tracking event.
        /// </summary>
        private void HandleTrackTransactionState(TransactionState state, Transaction transaction)
        {
            DebugLog.AddBreadcrumb(string.Format("Transaction state of {0} is {1}", transaction.productId, state));
            Alsanor.Tracking.Tracking.Track("event", new Dictionary<string, object>(){
                    { "stype1", "TransactionState" },
                    { "stype2", transaction.productId},
                    { "stype3", state}
            });
        }

        /// <summary>
        /// Handler for a validated transaction: it notifies the observer of success and always
        /// returns true.
        /// </summary>
        private bool HandleTransactionValidated(Transaction transaction)
        {
            DebugLog.AddBreadcrumb("Transaction of " + transaction.productId + " succeeded");
            _transactionObserver.HandleTransactionSucceededEvent(transaction.productId);
            return true;
        }

        /// <summary>
        /// Validation handler given to the listener; it blocks until the backend answers.
        /// </summary>
        private TransactionValidationResult HandleValidateTransaction(Transaction transaction)
        {
            return SendToBackendForValidation(transaction);
        }

        /// <summary>
        /// Keeps the controller for later purchases and copies the store's products into an array;
        /// null entries are only logged, not removed.
        /// </summary>
        public void OnInitialized(IStoreController controller)
        {
            _storeController = controller;
            _storeProducts = controller.Products.ToArray();

            foreach (var product in _storeProducts)
            {
                if (product == null)
                {
                    DebugLog.Info("null element in array");
                }
            }

            _transactionObserver.HandleInitializingSucceededEvent();
        }

        public void OnInitializedFailed(InitializationFailureReason error)
        {
            DebugLog.AddBreadcrumb(string.Format("Shop - init failed because of {0}", error));
            Alsanor.Services.ErrorAnalytics.Log.Warning(
                "IapLoadingUnsuccessfull",
                "The IAP products could not be loaded",
                new Dictionary<string, object>{ {"error", error}});

            _transactionObserver.HandleInitializingFailedEvent(error);
        }

        /// <summary>
        /// Always answers Pending and does nothing with the purchase arguments.
        /// </summary>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            return PurchaseProcessingResult.Pending;
        }

        /// <summary>
        /// Logs the product id, reason and message to error analytics, then forwards the full event
        /// arguments to the observer.
        /// </summary>
        public void OnPurchaseFailed(PurchaseFailedEventArgs e)
        {
            DebugLog.AddBreadcrumb("Transaction of " + e.purchasedProduct.productId + " failed with " + e.reason + ". See EA");
            Alsanor.Services.ErrorAnalytics.Log.Error(
                "TransactionFailed",
                e.message,
                new Dictionary<string, object>{
                    { "productId", e.purchasedProduct.productId },
                    { "reason", e.reason}
                });

            _transactionObserver.HandleTransactionFailedEvent(e);
        }

        /// <summary>
        /// Maps native log severity: Error, Assert and Exception become a breadcrumb plus an
        /// analytics error, Log goes to the remote logger as informational, and Warning becomes a
        /// breadcrumb plus an analytics warning. Any other type is ignored.
        /// </summary>
        public void OnLogNativeMessage(LogType type, string message)
        {
            switch (type) {
            case LogType.Error:
            case LogType.Assert:
            case LogType.Exception:
                DebugLog.AddBreadcrumb(string.Format("Shop - native error: {0}", message));
                Alsanor.Services.ErrorAnalytics.Log.Error(type.ToString(), message);
                break;
            case LogType.Log:
                RemoteLogger.Log(message, LogSeverity.Informational);
                break;
            case LogType.Warning:
                DebugLog.AddBreadcrumb(string.Format("Shop - native warning {0}", message));
                Alsanor.Services.ErrorAnalytics.Log.Warning("IAP.NativeWarning", message);
                break;
            }
        }

        public void OnPurchaseDeferred(string productId)
        {
            DebugLog.AddBreadcrumb("Transaction of " + productId + " was deferred");
            _transactionObserver.HandleTransactionDeferredEvent(productId);
        }

        /// <summary>
        /// Blocks the calling thread on an unsignaled event while the request runs on the main
        /// thread. The result starts as INVALID; the success callback sets VALID and the error
        /// callback sets INVALID or UNKNOWN, and each callback signals the event before the method
        /// returns. If neither callback runs, WaitOne never returns.
        /// </summary>
        private TransactionValidationResult SendToBackendForValidation(Transaction transaction)
        {
            ManualResetEvent handle = new ManualResetEvent(false);

            TransactionValidationResult validationResult = TransactionValidationResult.INVALID;
            Scheduler.ExecuteOnMainThread(() =>
                                                {
                    Alsanor.Tracking.Tracking.Track("event", new Dictionary<string, object>(){
                        { "stype1", "ValidatingProduct" },
                        { "stype2", transaction.productId},
                        { "stype3", transaction.transactionId}
                    });
                string userId = IdentityPreferences.GetIdentity("userId");
                string transactionId = transaction.transactionId;
                string shopItemId = transaction.productId;

                BuyShopItem.PayloadData payloadData = CreatePayloadData(transactionId, shopItemId, transaction);

                BuyShopItem request = new
                    BuyShopItem(
                        userId,
                        payloadData);

                // Start of the round trip, in fractional Unix seconds; it is only measured when
                // the success callback finds the session initialized.
                double startTime = HeroTime.UtcNowUnixFractionalSeconds;

                DebugLog.AddBreadcrumb("Sending transaction " + transaction.transactionId + " to BE for validation");
                _transactionObserver.HandleSentToBackendForValidationEvent();
                // The request is sent with the bad-connection popup hidden, so validation failures
                // surface only through the error callback.
                _networkController.PopupSender.Send<ParsedUserStateDiff>(
                            request,
                            (diff) =>
                            {
                    DebugLog.AddBreadcrumb("BE validated the transaction " + transaction.transactionId);

                    if (_gameModel.IsSessionInitialized)
                    {
						// For example, a start time of 100.25 and a response at 100.75 store a
						// round trip of 0.5 seconds as the last network ping.
						float roundtrip = (float)(HeroTime.UtcNowUnixFractionalSeconds - startTime);
                        diff.applyToUserState(_gameModel.User.ParsedUserSession.user, _gameModel);
						_gameModel.User.LastNetworkPingRoundtrip = roundtrip;
                    }
                    else
                    {
                        Alsanor.Services.ErrorAnalytics.Log.Error("GameModelNotInitializedException", "IAP - BE validated a transaction, but the game model is not yet set up.");
                    }

					// Runs whether or not the session was initialized, and only then is the result
					// set to VALID and the waiting thread released.
					_transactionObserver.HandleBackendConfirmedPurchaseEvent(_gameModel.User.ParsedUserSession.user, transactionId);
                    validationResult = TransactionValidationResult.VALID;
                    handle.Set();
                            },
                            new BadConnectionInfo()
                                .SetPopupVisibility(false),
                            (exception) =>
                            {
                    // A PaymentValidationException gives INVALID and reports the error as handled;
                    // any other exception gives UNKNOWN and returns false to the sender.
                    bool errorIsHandled = false;
                    if (exception is PaymentValidationException)
                    {
                        DebugLog.AddBreadcrumb("Transaction  " + transaction.transactionId + " validation failed");
						Alsanor.Services.ErrorAnalytics.Log.Error(
							exception,
							"IAP Transaction validation failed",
							new Dictionary<string, object>{
								{ "transactionId", transactionId},
								{ "shopItemId", shopItemId},
								{ "receipt", transaction}});
	
                        validationResult = TransactionValidationResult.INVALID;
                        errorIsHandled = true;
                    }
                    else
                    {
                        validationResult = TransactionValidationResult.UNKNOWN;
                    }

                    handle.Set();
                    return errorIsHandled;
                            });
            });
            // Waits until one of the callbacks above signals the event.
            handle.WaitOne();
            return validationResult;
        }

        /// <summary>
        /// With the live implementation the payload carries the receipt converted by
        /// ToHeroNetworkTransaction; otherwise it has only the uuid and shop item id.
        /// </summary>
        private BuyShopItem.PayloadData CreatePayloadData(string transactionId, string shopItemId, Transaction transaction)
        {
            BuyShopItem.PayloadData payload;
            if (MetaData.UseLiveInAppPurchaseImplementation)
            {
                payload = new BuyShopItem.PayloadData {
                    uuid = transactionId,
                    shopItemId = shopItemId,
                    receipt = transaction.ToHeroNetworkTransaction()
                };
            }
            else
            {
                DebugLog.Info("Not using the live in app purchase implementation, payload sent to backend _WON'T_ have the receipt");
                payload = new BuyShopItem.PayloadData {
                    uuid = transactionId,
                    shopItemId = shopItemId,
                };
            }

            // Tracking keys are filled in a fixed order: base parameters, then the controller's
            // parameters, then "source".
            _trackingController.AddBaseParameters(payload.tracking);
            _trackingController.AddParametersTo(payload.tracking);
            payload.tracking.Add("source", _lastKnownSource);

            // Transaction tracking entries are added only for keys that are not present yet, so
            // earlier values win; a transaction entry "source" = "x" is dropped because "source"
            // is already set.
            if (transaction.trackingData != null)
            {
                foreach (KeyValuePair<string, object> keyValuePair in transaction.trackingData)
                {
                    if (!payload.tracking.ContainsKey(keyValuePair.Key))
                    {
                        payload.tracking.Add(keyValuePair.Key, keyValuePair.Value);
                    }
                }
            }
            else
            {
                // Missing tracking data is reported as an error, but the payload is still returned
                // and sent.
                Alsanor.Services.ErrorAnalytics.Log.Error(
					"NoPaymentTrackingData",
					"The transaction doesn't have tracking data. This might mess up the precision of our tracking",
					new Dictionary<string, object>{
						{ "transactionId", transactionId},
						{ "shopItemId", shopItemId},
						{ "transaction", transaction}
				});
            }

            return payload;
        }
    }
}

/*
 * Wraps another store listener and runs each purchase through a state machine that is saved to
 * disk before the purchase is confirmed. ProcessPurchase answers Pending at once and moves the
 * work to a worker thread. There, each transaction's state is read from and written to a SQLite
 * table keyed by transaction id, so a purchase that is delivered again resumes from its stored
 * state. Validation runs on the worker through the supplied delegate. Applying the purchase,
 * confirming it and tracking state run on the main thread. OnInitialized must arrive before
 * purchases are processed, because product lookups go through the stored controller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Alsanor.ThreadSafe;
using Alsanor.ThreadSafe.Unity3D;
using Alsanor.Foundation.Sqlite;
using Alsanor.Foundation.Tools;
using SQLite;
using CreateFlags = SQLite.CreateFlags;

namespace Alsanor.Services.InAppPurchase.Integration
{
#pragma warning disable 0618
	public class ValidatingStoreListener : IDisposable, IStoreListenerAsync, IStoreListener
	{
		private IStoreListener Listener;
		private IStoreController Controller;

		private ValidateTransactionDelegate ValidateTransaction;

		public delegate TransactionValidationResult ValidateTransactionDelegate(Transaction transaction);

		private ApplyTransactionToUserStateDelegate ApplyTransactionToUserState;

		public delegate Boolean ApplyTransactionToUserStateDelegate(Transaction transaction);

		private TrackTransactionStateDelegate TrackTransactionState;

		public delegate void TrackTransactionStateDelegate(TransactionState state, Transaction transaction);

		/// <summary>
		/// When true, a transaction that the validator reports as REVALIDATED is marked INVALID,
		/// then confirmed without being applied. When false, it is treated as VALID.
		/// </summary>
		public Boolean StrictDisallowRevalidations { get; set; }

		private SQLiteConnection _db;

		private string dbName = "transactions.sql";

		public ValidatingStoreListener(
			IStoreListener decoratedStoreListener,
			ValidateTransactionDelegate validateTransaction, 
			ApplyTransactionToUserStateDelegate applyTransactionToUserState,
			TrackTransactionStateDelegate trackTransactionState,
			Boolean strictDisallowRevalidations)
		{
			StrictDisallowRevalidations = strictDisallowRevalidations;
			Listener = decoratedStoreListener;
			ValidateTransaction = validateTransaction;
			ApplyTransactionToUserState = applyTransactionToUserState;
			TrackTransactionState = trackTransactionState;
			// Any failure while opening or preparing the database deletes the file and retries
			// once, which loses all stored states. A second failure propagates out of the
			// constructor.
			try
			{
				OpenDatabase(dbName);
			}
			catch
			{
				//try to recover from dababase corruption by deleting it
				File.Delete(DBPath(dbName));
				OpenDatabase(dbName);
			}
		}

		void OpenDatabase(string dbName)
		{
			// FullMutex opens SQLite in serialized mode, so this one connection can be shared by
			// worker-thread purchase tasks and main-thread callbacks.
			_db = new SQLiteConnection(DBPath(dbName),
				SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create | SQLiteOpenFlags.FullMutex, false);
			_db.CreateTable<TransactionData>(CreateFlags.None);
			IcloudBackup.Exclude(DBPath(dbName));
		}

		public void OnInitialized(IStoreController controller)
		{
			Controller = controller;
			Listener.OnInitialized(controller);
		}

		public void OnInitializedFailed(InitializationFailureReason error)
		{
			Listener.OnInitializedFailed(error);
		}

		public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
		{
			Scheduler.StartOnWorkerThread(ProcessPurchaseAsync(e));
			// Answering Pending keeps StoreCallback from confirming at once. Confirmation happens
			// later in ProcessPurchaseAsync through Controller.ConfirmPendingPurchase.
			return PurchaseProcessingResult.Pending;
		}

		public Action ProcessPurchaseAsync(PurchaseEventArgs e)
		{
			return () =>
			{
				Transaction transaction = e.transaction;
				//add transaction to DB (only first time)
				if (GetTransactionState(transaction) == TransactionState.UNKNOWN)
				{
					addTransaction(transaction);
				}

				//if transaction has not been (in-)validated yet
				TransactionState state = GetTransactionState(transaction);
				if (state == TransactionState.RECEIVED || state == TransactionState.VALIDATING)
				{
					// A row still at VALIDATING was left by an earlier pass that had started
					// validating, so a REVALIDATED answer is expected for it. For a row at
					// RECEIVED, including one inserted just now, a REVALIDATED answer is tracked
					// as UNEXPECTED_REVALIDATION.
					Boolean unexpectedRevalidation = (state == TransactionState.RECEIVED);
					// The state is stored before the validator is called, so an interrupted
					// validation is retried as VALIDATING on the next delivery.
					state = SetTransactionState (transaction, TransactionState.VALIDATING);
					//validate receipt
					TransactionValidationResult result = ValidateTransaction(transaction);
					switch (result)
					{
						case TransactionValidationResult.REVALIDATED:
							if (unexpectedRevalidation)
							{
								InvokeTrackTransactionState(transaction, TransactionState.UNEXPECTED_REVALIDATION);
							}
							if (StrictDisallowRevalidations)
							{
								state = SetTransactionState(transaction, TransactionState.INVALID);
							}
							else
							{
								state = SetTransactionState(transaction, TransactionState.VALID);
							}
							break;
						case TransactionValidationResult.VALID:
							state = SetTransactionState(transaction, TransactionState.VALID);
							break;
						case TransactionValidationResult.UNKNOWN:
							// The state stays VALIDATING and nothing is confirmed, so the next
							// delivery of this transaction validates it again. Meanwhile the
							// listener gets a retry-later failure on the main thread.
							Scheduler.ExecuteOnMainThread(()=>
							{
								InvokeTrackTransactionState(transaction, TransactionState.VALIDATION_UNKNOWN);
								Listener.OnPurchaseFailed(new PurchaseFailedEventArgs {
									message = string.Empty,
									purchasedProduct = this.Controller.Products.Find(p => p.productId == transaction.productId),
									reason = PurchaseFailureReason.ServerSideValidationFailedTryAgainLater
								});
							});
							break;
						case TransactionValidationResult.INVALID:
							state = SetTransactionState(transaction, TransactionState.INVALID);
							break;
					}
				}

				//if transaction valid, apply tarnsaction to cached user state
				if (state == TransactionState.VALID)
				{
					// Only a true result moves the row to COMPLETED. Otherwise the row stays
					// VALID, and the next delivery skips validation and retries only this step.
					if (Scheduler.ExecuteOnMainThread(ApplyTransactionToUserStateAsync(transaction)))
					{
						state = SetTransactionState (transaction, TransactionState.COMPLETED);
					}
				}

				//stop transaction
				if (state == TransactionState.COMPLETED || state == TransactionState.FINALIZED ||
				    state == TransactionState.INVALID)
				{
					// FINALIZED is included so that a finished transaction delivered again is
					// still confirmed. INVALID transactions are confirmed without being applied.
					Scheduler.ExecuteOnMainThread(()=>
					{
						Controller.ConfirmPendingPurchase(Controller.Products.Find(p => p.productId == transaction.productId));
						state = SetTransactionState (transaction, TransactionState.FINALIZED);
					});
				}
			};
		}

		private Func<Boolean> ApplyTransactionToUserStateAsync(Transaction transaction)
		{
			return () => ApplyTransactionToUserState (transaction);
		}

		private void addTransaction(Transaction transaction)
		{
			var transactionData = new TransactionData
			{
				productId = transaction.productId,
				state = TransactionState.RECEIVED,
				transactionId = transaction.transactionId,
				created = UnixTimeNow()
			};
			// transactionId is the primary key, so a second insert for the same id would fail. The
			// UNKNOWN check in ProcessPurchaseAsync limits inserts to the first delivery.
			_db.Insert(transactionData);

			InvokeTrackTransactionState(transaction, TransactionState.RECEIVED);
		}

		private TransactionState GetTransactionState(Transaction transaction)
		{
			List<TransactionData> transactions =
				_db.Query<TransactionData>("SELECT * FROM TransactionData WHERE transactionId = ?",
					transaction.transactionId);
			// Since transactionId is the primary key, at most one row can match. Zero rows means
			// the transaction was never stored and gives UNKNOWN.
			if (transactions.Count == 1)
				return transactions.First().state;
			return TransactionState.UNKNOWN;
		}

		private TransactionState SetTransactionState(Transaction transaction, TransactionState state)
		{
			// Query runs the UPDATE and its empty result is ignored. The given state is returned
			// and tracked whether or not a row matched.
			_db.Query<TransactionData>("UPDATE TransactionData SET state = ? WHERE transactionId = ?",
				state, transaction.transactionId);
			InvokeTrackTransactionState(transaction, state);

			return state;
		}

		void InvokeTrackTransactionState(Transaction transaction, TransactionState state)
		{
			// The tracking delegate is called only on the main thread: directly when already
			// there, otherwise queued through the scheduler.
			if (Thread.CurrentThread.IsMainThread())
			{
				TrackTransactionState(state, transaction);
			}
			else
			{
				Scheduler.ExecuteOnMainThread(() => {
					TrackTransactionState(state, transaction);
				});
			}
		}

		private string DBPath(string name)
		{
			string persistentDataPath = Paths.PersistentDataPath; // must be accessed via main thread.
			// An empty data path falls back to the bare file name.
			return String.IsNullOrEmpty(persistentDataPath) ? name : Path.Combine(persistentDataPath, name);
		}

		private long UnixTimeNow()
		{
			// Gives whole seconds since the Unix epoch in UTC. The cast truncates the fraction, so
			// 12.9 seconds becomes 12.
			return (Int64)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0)).TotalSeconds;
		}

		public void OnPurchaseFailed(PurchaseFailedEventArgs e)
		{
			Listener.OnPurchaseFailed(e);
		}

		public void OnLogNativeMessage(LogType type, string message)
		{
			Listener.OnLogNativeMessage(type, message);
		}

		public void OnPurchaseDeferred(string productId)
		{
			Listener.OnPurchaseDeferred(productId);
		}

		public void Dispose()
		{
			_db.Close();
		}
	}

#pragma warning restore 0618
}

/*
 * Defines the sqlite-net row for one transaction: its id as primary key, its current
 * TransactionState, its product id and its creation time in Unix seconds.
 */
using System;
using UnityEngine;
using Alsanor.ThreadSafe;
using Alsanor.ThreadSafe.Unity3D;
using Alsanor.Foundation.Sqlite;
using SQLite;

namespace Alsanor.Services.InAppPurchase.Integration
{
#pragma warning disable 0618
	
	[Table("TransactionData")]
	class TransactionData
	{
		public TransactionData()
		{
			
		}
		
		[PrimaryKey]
		public String transactionId {
			get;
			set;
		}
		public TransactionState state {
			get;
			set;
		}
		public String productId {
			get;
			set;
		}
		public Int64 created {
			get;
			set;
		}
	}

#pragma warning restore 0618
}

/*
 * Keeps a local SQL Server Compact table of bonus records keyed by order ID, behind one instance
 * built on first use of the type. The constructor creates the database file in the host's data
 * storage directory when it is absent, and it opens a single connection that stays open. Each
 * public method wraps that connection in a short-lived OrderWithInfoDataContext, reads or changes
 * the BonusItem rows, and submits. The payment processor adds or updates a row when a card is read
 * or points are spent, and reads it back for refunds.
 */
using System;
using System.Data;
using System.Data.SqlServerCe;
using System.IO;
using System.Linq;

namespace Brarovo.Front.Api.TroykaPlugin
{
	internal sealed class StorageManager
	{
		internal static StorageManager Instance
		{
			get
			{
				return instance;
			}
		}

		/// <summary>
		/// Private, so the static field below is the only caller; it runs once, when the type is
		/// initialized.
		/// </summary>
		private StorageManager()
		{
            string path = Path.Combine(PluginContext.Integration.GetDataStorageDirectoryPath(), dbName);
            PluginContext.Log.Info(path);
            SqlCeConnectionStringBuilder connectionStringBuilder = new SqlCeConnectionStringBuilder
            {
				DataSource = path,
				PersistSecurityInfo = false,
				FileMode = "Shared Read",
				FlushInterval = 1
			};
			this.connection = new SqlCeConnection(connectionStringBuilder.ToString());
			using (OrderWithInfoDataContext orderWithInfoDataContext = new OrderWithInfoDataContext(this.connection))
			{
				// The file is checked before the connection is opened, so a missing database is
				// created first and then opened.
				if (!File.Exists(path))
				{
					orderWithInfoDataContext.CreateDatabase();
				}
				// Open is called only when the connection is not already open, so it is never
				// opened twice.
				if (this.connection.State != ConnectionState.Open)
				{
					this.connection.Open();
				}
			}
		}

		/// <summary>
		/// Closes the connection only when it is open, then disposes it in either state.
		/// </summary>
		public void Close()
		{
			if (this.connection != null)
			{
				if (this.connection.State == ConnectionState.Open)
				{
					this.connection.Close();
				}
				this.connection.Dispose();
			}
		}

		/// <summary>
		/// Returns the first row whose OrderId matches, or null when there is none.
		/// </summary>
		public BonusItem TryGetBonusItemById(Guid orderId)
		{
			BonusItem bonusItem;
			using (OrderWithInfoDataContext orderWithInfoDataContext = new OrderWithInfoDataContext(this.connection))
			{
				bonusItem = orderWithInfoDataContext.BonusItem.FirstOrDefault((BonusItem i) => i.OrderId == orderId);
			}
			return bonusItem;
		}

		/// <summary>
		/// Rows that are missing or already processed are left untouched, so repeated calls keep
		/// the first transaction ID.
		/// </summary>
		public void SetProcessed(Guid orderId,string transactionId)
		{
			using (OrderWithInfoDataContext orderWithInfoDataContext = new OrderWithInfoDataContext(this.connection))
			{
				BonusItem bonusItem = orderWithInfoDataContext.BonusItem.FirstOrDefault((BonusItem i) => i.OrderId == orderId);
				if (bonusItem == null || bonusItem.IsProcessed)
				{
					return;
				}
				bonusItem.IsProcessed = true;
				bonusItem.TransactionId = transactionId;
				orderWithInfoDataContext.SubmitChanges();
			}
		}

		/// <summary>
		/// Like SetProcessed, this skips missing or processed rows, so a processed row's sum no
		/// longer changes.
		/// </summary>
		public void ChangeSum(Guid orderID, decimal sum)
		{
			using (OrderWithInfoDataContext orderWithInfoDataContext = new OrderWithInfoDataContext(this.connection))
			{
				BonusItem bonusItem = orderWithInfoDataContext.BonusItem.FirstOrDefault((BonusItem i) => i.OrderId == orderID);
				if (bonusItem == null || bonusItem.IsProcessed)
				{
					return;
				}
				bonusItem.Sum = sum;
				orderWithInfoDataContext.SubmitChanges();
			}
		}

		/// <summary>
		/// Inserts a new unprocessed row with the receipt stored in Name and an empty Surname; no
		/// existing row is checked for here, so callers look one up first.
		/// </summary>
		public void AddBonusItem(Guid orderId,string card, string receipt,decimal sum)
		{
			BonusItem bonusItem = new BonusItem
			{
				Card = card,
				Name = receipt,
				Surname = string.Empty,
				OrderId = orderId,
				IsProcessed = false,
				Sum = sum
			};
			using (OrderWithInfoDataContext orderWithInfoDataContext = new OrderWithInfoDataContext(this.connection))
			{
				orderWithInfoDataContext.BonusItem.InsertOnSubmit(bonusItem);
				orderWithInfoDataContext.SubmitChanges();
			}
		}

		/// <summary>
		/// Deletes every BonusItem row in a single submit.
		/// </summary>
		public void ClearAll()
		{
			using (OrderWithInfoDataContext orderWithInfoDataContext = new OrderWithInfoDataContext(this.connection))
			{
				orderWithInfoDataContext.BonusItem.DeleteAllOnSubmit(orderWithInfoDataContext.BonusItem);
				orderWithInfoDataContext.SubmitChanges();
			}
		}

		/// <summary>
		/// Uses First, so an order with no row throws InvalidOperationException instead of doing
		/// nothing.
		/// </summary>
		public void RemoveBonusItem(Guid orderId)
		{
			using (OrderWithInfoDataContext orderWithInfoDataContext = new OrderWithInfoDataContext(this.connection))
			{
				BonusItem entity = orderWithInfoDataContext.BonusItem.First((BonusItem o) => o.OrderId == orderId);
				orderWithInfoDataContext.BonusItem.DeleteOnSubmit(entity);
				orderWithInfoDataContext.SubmitChanges();
			}
		}

        /// <summary>
        /// Replaces the stored receipt even on processed rows, unlike ChangeSum; a missing row is
        /// ignored.
        /// </summary>
        internal void ChangeReceipt(Guid orderID, string id)
        {
            using (OrderWithInfoDataContext orderWithInfoDataContext = new OrderWithInfoDataContext(this.connection))
            {
                BonusItem bonusItem = orderWithInfoDataContext.BonusItem.FirstOrDefault((BonusItem i) => i.OrderId == orderID);
                if (bonusItem == null)
                {
                    return;
                }
                bonusItem.Name = id;
                orderWithInfoDataContext.SubmitChanges();
            }
        }

        private const string dbName = "OrdersWithInfo.sdf";

		/// <summary>
		/// The one connection shared by every data context that the methods create.
		/// </summary>
		private readonly IDbConnection connection;

		/// <summary>
		/// Built by the type initializer, so the database is created or opened on the first access
		/// to Instance.
		/// </summary>
		private static readonly StorageManager instance = new StorageManager();
	}
}

/*
 * LINQ to SQL mapping for the stored points records, with System.Data.SqlServerCe imported.
 * OrderWithInfoDataContext exposes the records as a table, mapped by attributes unless another
 * mapping source is given. BonusItem holds one record per order, keyed by order ID, with the card,
 * transaction ID, operation name, points sum, processed flag and surname. Each setter raises
 * PropertyChanging and PropertyChanged only when the value actually differs.
 */
using System;
using System.Data.Linq.Mapping;
using System.Data.Linq;
using System.Data;
using System.Data.Common;
using System.Data.SqlServerCe;
using System.ComponentModel;

namespace Brarovo.Front.Api.TroykaPlugin
{
    /// <summary>
    /// Four constructors take a connection string or an open connection, with either the shared
    /// attribute mapping or the caller's own.
    /// </summary>
    public class OrderWithInfoDataContext : DataContext
    {
        public OrderWithInfoDataContext(String connection)
            : base(connection, OrderWithInfoDataContext.mappingSource)
        {
        }

        public OrderWithInfoDataContext(IDbConnection connection)
            : base(connection, OrderWithInfoDataContext.mappingSource)
        {
        }

        public OrderWithInfoDataContext(String connection, MappingSource mappingSource)
            : base(connection, mappingSource)
        {
        }

        public OrderWithInfoDataContext(IDbConnection connection, MappingSource mappingSource)
            : base(connection, mappingSource)
        {
        }

        /// <summary>
        /// Returns the context's table of BonusItem records for querying and changes.
        /// </summary>
        public Table<BonusItem> BonusItem
        {
            get
            {
                return GetTable<BonusItem>();
            }
        }


        /// <summary>
        /// AttributeMappingSource reads the Table and Column attributes below; it is shared by
        /// every context built without an explicit mapping.
        /// </summary>
        private static MappingSource mappingSource = new AttributeMappingSource();
    }

    [Table(Name = "")]
    public class BonusItem : INotifyPropertyChanging, INotifyPropertyChanged
    {

        /// <summary>
        /// One cached argument with no property name is reused for every PropertyChanging event.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

        public BonusItem()
        {
        }

        private System.Guid _OrderId;

        /// <summary>
        /// Order ID is the primary key, so each order has at most one record.
        /// </summary>
        [Column(Storage = "_OrderId", IsPrimaryKey = true)]
        public System.Guid OrderId
        {
            get
            {
                return this._OrderId;
            }
            set
            {
                if (this._OrderId != value)
                {
                    this.SendPropertyChanging();
                    this._OrderId = value;
                    this.SendPropertyChanged("OrderId");
                }
            }
        }

        private string _Card;

        /// <summary>
        /// Card is mapped as non-nullable, unlike the transaction and name columns.
        /// </summary>
        [Column(Storage = "_Card", CanBeNull = false)]
        public string Card
        {
            get
            {
                return this._Card;
            }
            set
            {
                if (this._Card != value)
                {
                    this.SendPropertyChanging();
                    this._Card = value;
                    this.SendPropertyChanged("Card");
                }
            }
        }

        private string _Transaction;

        /// <summary>
        /// Passed to RefundPoints when an order with processed points is deleted.
        /// </summary>
        [Column(Storage = "_Transaction")]
        public string TransactionId
        {
            get
            {
                return this._Transaction;
            }
            set
            {
                if (this._Transaction != value)
                {
                    this.SendPropertyChanging();
                    this._Transaction = value;
                    this.SendPropertyChanged("TransactionId");
                }
            }
        }

        private string _Track;

        /// <summary>
        /// Name is stored in _Track and reused as the operation ID for award and refund calls, with
        /// a new GUID when empty.
        /// </summary>
        [Column(Storage = "_Track")]
        public string Name
        {
            get
            {
                return this._Track;
            }
            set
            {
                if (this._Track != value)
                {
                    this.SendPropertyChanging();
                    this._Track = value;
                    this.SendPropertyChanged("Name");
                }
            }
        }

        private decimal _Sum;

        /// <summary>
        /// Points sum, counted as the points share of payment and taken out of the non-cash total.
        /// </summary>
        [Column(Storage = "_Sum")]
        public decimal Sum
        {
            get
            {
                return this._Sum;
            }
            set
            {
                if (this._Sum != value)
                {
                    this.SendPropertyChanging();
                    this._Sum = value;
                    this.SendPropertyChanged("Sum");
                }
            }
        }

        private bool _IsProcessed;

        /// <summary>
        /// Checked at printing, where true means skip, and at deletion, where true means refund
        /// rather than just remove.
        /// </summary>
        [Column(Storage = "_IsProcessed")]
        public bool IsProcessed
        {
            get
            {
                return this._IsProcessed;
            }
            set
            {
                if (this._IsProcessed != value)
                {
                    this.SendPropertyChanging();
                    this._IsProcessed = value;
                    this.SendPropertyChanged("IsProcessed");
                }
            }
        }

        private String _Surname;

        [Column(Storage = "_Surname", CanBeNull = false)]
        public string Surname
        {
            get
            {
                return this._Surname;
            }
            set
            {
                if (this._Surname != value)
                {
                    this.SendPropertyChanging();
                    this._Surname = value;
                    this.SendPropertyChanged("Surname");
                }
            }
        }


        public event PropertyChangingEventHandler PropertyChanging;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raised before each field change; LINQ to SQL change tracking relies on it to keep
        /// original values, so it must stay ahead of the assignment.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            if ((this.PropertyChanging != null))
            {
                this.PropertyChanging(this, emptyChangingEventArgs);
            }
        }

        /// <summary>
        /// Raised after the field changes, with the property's name.
        /// </summary>
        protected virtual void SendPropertyChanged(String propertyName)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }


    }
}

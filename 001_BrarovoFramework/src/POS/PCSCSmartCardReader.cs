/*
 * Exposes a PC/SC smart card reader as a POS for .NET RFID scanner service object, reporting each
 * inserted card's UID as the current tag. Open subscribes to the card library's insert and remove
 * callbacks, and setting DataEventEnabled to true starts card monitoring for the named reader; a
 * DataEvent needs both. On insertion the reader connects, asks the card for its UID length, reads
 * the UID, stores it and raises DataEvent, and on removal it resets the tag to empty. Failures
 * during a read reach ErrorStringEvent as formatted text instead of being thrown.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.PointOfService;
using Microsoft.PointOfService.BaseServiceObjects;
using Brarovo.Framework.Common;
using GemCard;
using SCARD_ATTR_VALUE = GemCard.SCARD_ATTR_VALUE;
using DISCONNECT = GemCard.DISCONNECT;
using SHARE = GemCard.SHARE;
using PROTOCOL = GemCard.PROTOCOL;
using Brarovo.Framework.Properties;

namespace Brarovo.Framework.POS
{
	internal static class PCSCHelpers
	{
		/// <summary>
		/// Status word 0x9000 is the ISO 7816 success code; SW1 0x6C means the requested length was
		/// wrong, and SW2 then holds the length the card expects.
		/// </summary>
		public static bool GetDataOK(this APDUResponse response)
		{
			return response.Status == 0x9000;
		}
		public static bool GetLengthOK(this APDUResponse response)
		{
			return response.SW1 == 0x6c;
		}
		public static byte GetRecievedLength(this APDUResponse response)
		{
			return response.SW2;
		}
	}

	/// <summary>
	/// Сканер RFID-меток, присоединённый к контактному смарт-карт-ридеру
	/// </summary>
	[ServiceObject(DeviceType.RFIDScanner, "PCSCSmartCardReader", "PCSCSmartCardReader", 0, 0)]
	public class PCSCSmartCardReader : RFIDScannerBase
	{
		// common APDU to get a card UID length
		private static readonly APDUCommand CommandAPDUGetUIDLength = new APDUCommand(0xff, 0xca, 0x00, 0x00, null, 0x01);

		private static readonly LogWrapper logWrapper = new LogWrapper(typeof(PCSCSmartCardReader));
		private readonly CardNative card;
		private readonly string deviceName;
		/// <summary>
		/// Used as the UID length when the length query answers 0x9000 instead of 0x6C; the
		/// single-argument constructor sets it to zero.
		/// </summary>
		private readonly byte uidLength;
		private RFIDTag currentTag;
		private bool dataEventEnabled;
		private bool deviceEnabled;


		[DllImport("kernel32.dll")]

		public static extern int GetLastError();


		public PCSCSmartCardReader(string deviceName)
		{
			card = new CardNative();
			currentTag = new RFIDTag();
			this.deviceName = deviceName;
			uidLength = 0;
			DevicePath = Properties.DeviceDescription = deviceName;
		}

		public PCSCSmartCardReader(string deviceName, byte uidLength)
		{
			card = new CardNative();
			currentTag = new RFIDTag();
			this.deviceName = deviceName;
			this.uidLength = uidLength;
			DevicePath = Properties.DeviceDescription = deviceName;
		}

		#region overrided properties

		public override bool DeviceEnabled
		{
			get { return deviceEnabled; }

			// The setter ignores the value and stores true, so after any set the device reports
			// enabled; before the first set it reports false.
			set
			{
				// it can't be disabled...
				deviceEnabled = true;
			}
		}

		private static log4net.ILog LOG
		{
			get
			{
				return logWrapper.Log;
			}
		}

		public override bool DataEventEnabled
		{
			get
			{
				return dataEventEnabled;
			}

			// Monitoring is started or stopped before the flag is stored, so if the library call
			// throws, the flag keeps its old value.
			set
			{
				if (value)
					card.StartCardEvents(deviceName);
				else
					card.StopCardEvents();

				dataEventEnabled = value;
			}
		}

		public string CurrentTagIdString
		{
			get { return HexStringHelper.ToHexString(currentTag.TagId); }
		}

		public override byte[] CurrentTagId
		{
			get { return currentTag.TagId; }
		}

		public override byte[] CurrentTagUserData
		{
			get { return currentTag.TagData; }
		}

		#endregion

		#region overrided methods

		private static APDUCommand CommandAPDUGetUID(byte length)
		{
			return new APDUCommand(0xff, 0xca, 0x00, 0x00, null, length);
		}

		public override void Open()
		{
			base.Open();
			card.OnCardInserted += CardInserted;
			card.OnCardRemoved += CardRemoved;
		}

		/// <summary>
		/// The handlers are removed before the base close, the reverse of Open, so this object
		/// stops receiving insertion and removal callbacks.
		/// </summary>
		public override void Close()
		{
			card.OnCardInserted -= CardInserted;
			card.OnCardRemoved -= CardRemoved;
			base.Close();
		}

		/// <summary>
		/// Claim and Release do nothing; CardInserted connects in shared mode.
		/// </summary>
		public override void Claim(int timeout)
		{
		}

		public override void Release()
		{
		}

		#endregion

		#region events

		/// <summary>
		/// Событие DataEvent обязательное событие для объекта обслуживания, событие наступает при наступлении
		/// соответствующих условий, которые настраиваются через параметры.
		/// </summary>
		public override event DataEventHandler DataEvent;

		/// <summary>
		/// Событие наступает при ошибках работы с устройством, передаёт текст ошибки.
		/// </summary>

		public event EventHandler<Brarovo.Framework.Common.EventArgs<string>> ErrorStringEvent;
		#endregion

		#region workers

		private void CardInserted(string reader)
		{
			try
			{
				card.Connect(deviceName, SHARE.Shared, PROTOCOL.T0orT1);
				try
				{
					var atr = card.GetAttribute(SCARD_ATTR_VALUE.ATR_STRING);
					LOG.Debug("Card ATR: " + HexStringHelper.ToHexString(atr));

						// Get UID length
					APDUResponse response = card.Transmit(CommandAPDUGetUIDLength);
					// If the answer is 6C 07, SW2 gives length 7 and the second command asks for 7
					// bytes. A 9000 answer falls back to the configured uidLength, and any other
					// status gives 0. A length of 0 skips the UID read and raises no event.
					byte length = response.GetLengthOK()
						? response.GetRecievedLength()
						: (response.GetDataOK() ? uidLength : (byte)0);
					if (length > 0)
					{
						// Get UID
						response = card.Transmit(CommandAPDUGetUID(length));
						if (response.GetDataOK())
						{
							// The tag takes the returned bytes as its ID, with empty user data and
							// the current local time.
							currentTag = new RFIDTag(response.Data, new byte[0], DateTime.Now);
							DataEventHandler handler = DataEvent;
							if (handler != null)
								handler(this, new DataEventArgs(0));
						}
						else
						{
							LOG.Debug("Read card UID failed, response: " + response);
						}
					}
				}
				finally
				{
					// Disconnect with Leave runs even when a transmit throws, so the connection is
					// released before the outer catch reports the error.
					card.Disconnect(DISCONNECT.Leave);
				}
			}
			catch (Exception exception)
			{
				// With no ErrorStringEvent subscriber the exception is dropped.
				var e = ErrorStringEvent;
				if (e != null)
				{
					e(this,
						new EventArgs<string>(string.Format(Resources.PCSCSmartCardReaderDeviceError,
							exception.Message)));
				}
			}
		}

		private void CardRemoved(string reader)
		{
			currentTag = new RFIDTag();
		}

		#endregion

		#region Static methods

		public static bool IsAvailable(string device)
		{
			try
			{
				string[] readers = new CardNative().ListReaders();
				// A fresh CardNative lists the readers and the name must match exactly; any
				// failure is logged as a warning and reported as unavailable.
				return readers != null && readers.Contains(device);
			}
			catch (Exception e)
			{
				LOG.Warn("PC/SC Smart card reader is not available.", e);
				return false;
			}
		}

		#endregion

		#region unimplemented methods and events

		public override void WriteTagDataImpl(byte[] tagId, byte[] userData, int start, int timeout, byte[] password, DateTime startTime)
		{
			throw new NotImplementedException();
		}

		public override void DisableTag(byte[] tagId, int timeout, byte[] password)
		{
			throw new NotImplementedException();
		}

		public override void LockTag(byte[] tagId, int timeout, byte[] password)
		{
			throw new NotImplementedException();
		}

		public override void WriteTagId(byte[] sourceTagId, byte[] destinationTagId, int timeout, byte[] password)
		{
			throw new NotImplementedException();
		}
		#endregion

		public override DirectIOData DirectIO(int command, int data, object obj)
		{
			// After the base state check, no device I/O happens and the given data and object are
			// echoed back.
			VerifyState(false, false);

			return new DirectIOData(data, obj);
		}
	}
}

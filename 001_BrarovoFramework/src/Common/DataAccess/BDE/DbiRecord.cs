/*
 * Wraps one record buffer that belongs to a cursor and reads or writes its fields through BDE
 * field calls, each taking the cursor's raw handle, a 1-based field number and this buffer. The
 * buffer is sized by the caller and prepared with InitRecord on construction; Initialize can be
 * called again to reset it. Every accessor first checks that the field number lies in 1..iFields
 * of the cursor's properties, then turns a non-zero BDE result into a DbiException through
 * CheckError. Blob access opens the blob on this buffer and remembers the open field in
 * m_blobField, so that FlushBlob or the error path can free it.
 */
using System;
using System.Text;

namespace Brarovo.Framework.Common.DataAccess.BDE
{
	public class DbiRecord
	{
		private readonly DbiCursor m_cursor;
		private readonly byte[] record;
		private const int NO_FIELD = -1;
		/// <summary>
		/// Field number of the blob currently open on this buffer, or NO_FIELD when none; PutBlob
		/// and GetBlob set it, FlushBlob and the catch blocks reset it.
		/// </summary>
		private int m_blobField = NO_FIELD;

		internal DbiRecord(DbiCursor cursor, int iRecBufSize)
		{
			m_cursor = cursor;
			record = new byte[iRecBufSize];

			// InitRecord runs on the fresh buffer before any field call uses it.
			Initialize();
		}

		public DbiCursor Cursor
		{
			get { return m_cursor; }
		}

		public byte[] RawRecord
		{
			get { return record; }
		}

		public bool IsActive
		{
			// True while the cursor still holds a non-zero raw handle; the record itself owns no
			// handle.
			get { return Cursor.RawCursor.Handle != IntPtr.Zero; }
		}

		public void Initialize()
		{
			ushort result = Dbi.InitRecord(m_cursor.RawCursor, record);
			Dbi.CheckError(result);
		}

		public void PutNull(int fieldIndex)
		{
			// Field numbers are 1-based: with 5 fields, 1 through 5 pass, while 0 or 6 throw
			// before any native call.
			if (0 >= fieldIndex || fieldIndex > m_cursor.m_props.iFields)
				throw new ArgumentOutOfRangeException("fieldIndex");

			// Passes IntPtr.Zero in place of a value, which BDE takes as setting the field blank.
			ushort result = Dbi.PutField(m_cursor.RawCursor, (ushort) fieldIndex, record, IntPtr.Zero);
			Dbi.CheckError(result);
		}

		public void PutBytes(int fieldIndex, byte[] value)
		{
			if (0 >= fieldIndex || fieldIndex > m_cursor.m_props.iFields)
				throw new ArgumentOutOfRangeException("fieldIndex");

			ushort result = Dbi.PutField(m_cursor.RawCursor, (ushort) fieldIndex, record, value);
			Dbi.CheckError(result);
		}

		public void PutString(int fieldIndex, Encoding encoding, string value)
		{
			if (0 >= fieldIndex || fieldIndex > m_cursor.m_props.iFields)
				throw new ArgumentOutOfRangeException("fieldIndex");

			// Замена в строке - так как в библиотеке BDE таблица 866 не имеет буквы Ё,
			// но PutField записывает её, а GetField читает её как Е!
			value = value.Replace('Ё', 'Е');
			value = value.Replace('ё', 'е');

			// The bytes from the given encoding go to PutField as they are; no terminator is added
			// here.
			byte[] bytes = encoding.GetBytes(value);
			ushort result = Dbi.PutField(m_cursor.RawCursor, (ushort) fieldIndex, record, bytes);
			Dbi.CheckError(result);
		}

		public void PutString(int fieldIndex, string value)
		{
			if (0 >= fieldIndex || fieldIndex > m_cursor.m_props.iFields)
				throw new ArgumentOutOfRangeException("fieldIndex");

			// This overload hands the string straight to PutField, with no letter replacement and
			// no encoding step.
			ushort result = Dbi.PutField(m_cursor.RawCursor, (ushort) fieldIndex, record, value);
			Dbi.CheckError(result);
		}

		public void PutInt16(int fieldIndex, System.Int16 value)
		{
			if (0 >= fieldIndex || fieldIndex > m_cursor.m_props.iFields)
				throw new ArgumentOutOfRangeException("fieldIndex");

			// The value goes to PutField by reference, so it is held in a local that the call
			// reads from.
			Int16 value_copy = value;
			ushort result = Dbi.PutField(m_cursor.RawCursor, (ushort) fieldIndex, record, ref value_copy);
			Dbi.CheckError(result);
		}

		public void PutInt32(int fieldIndex, Int32 value)
		{
			if (0 >= fieldIndex || fieldIndex > m_cursor.m_props.iFields)
				throw new ArgumentOutOfRangeException("fieldIndex");

			Int32 value_copy = value;
			ushort result = Dbi.PutField(m_cursor.RawCursor, (ushort) fieldIndex, record, ref value_copy);
			Dbi.CheckError(result);
		}

		public void PutUInt16(int fieldIndex, ushort value)
		{
			if (0 >= fieldIndex || fieldIndex > m_cursor.m_props.iFields)
				throw new ArgumentOutOfRangeException("fieldIndex");

			ushort value_copy = value;
			ushort result = Dbi.PutField(m_cursor.RawCursor, (ushort) fieldIndex, record, ref value_copy);
			Dbi.CheckError(result);
		}

		public void PutUInt32(int fieldIndex, uint value)
		{
			if (0 >= fieldIndex || fieldIndex > m_cursor.m_props.iFields)
				throw new ArgumentOutOfRangeException("fieldIndex");

			uint value_copy = value;
			ushort result = Dbi.PutField(m_cursor.RawCursor, (ushort) fieldIndex, record, ref value_copy);
			Dbi.CheckError(result);
		}

		public void PutDouble(int fieldIndex, double value)
		{
			if (0 >= fieldIndex || fieldIndex > m_cursor.m_props.iFields)
				throw new ArgumentOutOfRangeException("fieldIndex");

			double value_copy = value;
			ushort result = Dbi.PutField(m_cursor.RawCursor, (ushort) fieldIndex, record, ref value_copy);
			Dbi.CheckError(result);
		}

		public void PutDate(int fieldIndex, DateTime value)
		{
			if (0 >= fieldIndex || fieldIndex > m_cursor.m_props.iFields)
				throw new ArgumentOutOfRangeException("fieldIndex");

			int lDate;
			// BDE takes month, day and year in that order; the encoded int is written as a 4-byte
			// unsigned field through PutUInt32, which repeats the range check.
			ushort result = Dbi.DateEncode((ushort)value.Month, (ushort)value.Day, (short)value.Year, out lDate);
			Dbi.CheckError(result);

			PutUInt32(fieldIndex, (uint)lDate);
		}

		public void PutTime(int fieldIndex, DateTime value)
		{
			if (0 >= fieldIndex || fieldIndex > m_cursor.m_props.iFields)
				throw new ArgumentOutOfRangeException("fieldIndex");

			int lTime;
			// Seconds and milliseconds are packed into one millisecond count: 12:34:56.789 gives
			// 56*1000+789 = 56789, which stays under the ushort limit because seconds never exceed
			// 59.
			ushort result = Dbi.TimeEncode((ushort)value.Hour, (ushort)value.Minute, (ushort)(value.Second * 1000 + value.Millisecond), out lTime);
			Dbi.CheckError(result);

			PutUInt32(fieldIndex, (uint)lTime);
		}

		public void PutBlob(int fieldIndex, byte[] value)
		{
			if (0 >= fieldIndex || fieldIndex > m_cursor.m_props.iFields)
				throw new ArgumentOutOfRangeException("fieldIndex");

			try
			{
				// Opened read-write so the blob can be written; the field is recorded only after
				// the open succeeds, so a failed open leaves nothing to free.
				ushort result = Dbi.OpenBlob(m_cursor.RawCursor, record, (ushort) fieldIndex, Dbi.OpenMode.dbiREADWRITE);
				Dbi.CheckError(result);
				m_blobField = fieldIndex;

				// Writes the whole array from offset 0. On success the blob stays open and
				// m_blobField keeps the field until FlushBlob is called.
				result = Dbi.PutBlob(m_cursor.RawCursor, record, (ushort) fieldIndex, 0, (uint) value.Length, value);
				Dbi.CheckError(result);
			}
			catch (DbiException)
			{
				// On a DbiException from any blob call, a blob that was opened is freed and the
				// exception rethrown, so the failure does not leave it open.
				if (m_blobField != NO_FIELD)
				{
					Dbi.FreeBlob(m_cursor.RawCursor, record, (ushort) m_blobField);
					m_blobField = NO_FIELD;
				}
				throw;
			}
		}

		/// <summary>
		/// Чтение поля Blob из таблицы
		/// </summary>
		/// <param name="fieldIndex">Индекс поля</param>
		/// <returns>Блоб из таблицы</returns>
		public byte[] GetBlob(int fieldIndex)
		{
			if (0 >= fieldIndex || fieldIndex > m_cursor.m_props.iFields)
				throw new ArgumentOutOfRangeException("fieldIndex");

			byte[] value;

			try
			{
				// Opened read-only, since it is only read.
				ushort result = Dbi.OpenBlob(m_cursor.RawCursor, record, (ushort) fieldIndex, Dbi.OpenMode.dbiREADONLY);
				Dbi.CheckError(result);
				m_blobField = fieldIndex;

				uint blobSize;
				// The size is asked for first so the array can be allocated to fit; an empty blob
				// gives a zero-length array.
				result = Dbi.GetBlobSize(m_cursor.RawCursor, record, (ushort) fieldIndex, out blobSize);
				Dbi.CheckError(result);

				value = new byte[blobSize];
				uint bytesRead;
				result = Dbi.GetBlob(m_cursor.RawCursor, record, (ushort) fieldIndex, 0, blobSize, value, out bytesRead);
				Dbi.CheckError(result);

				// Frees the blob right after reading, so a successful GetBlob returns with no blob
				// open.
				FlushBlob();
			}
			catch (DbiException)
			{
				if (m_blobField != NO_FIELD)
				{
					Dbi.FreeBlob(m_cursor.RawCursor, record, (ushort) m_blobField);
					m_blobField = NO_FIELD;
				}
				throw;
			}

			return value;
		}


		/// <summary>
		/// Сбрасывает буффер, выделяемый технологией BDE при работе с Blob-полями. На данный момент по умолчанию BDE
		/// ограничивает размер таких буферов в 1Кб на *все* Blob-поля, в результате чего чтение Blob полей, размер
		/// которых выше этой отметки невозможно. Для избежания такой ситуации необходимо сбрасывать буфер после каждого
		/// чтения Blob-поля
		/// </summary>
		public void FlushBlob()
		{
			if (m_blobField != NO_FIELD)
			{
				// The field is cleared before FreeBlob: if FreeBlob fails and CheckError throws, a
				// catch block such as GetBlob's sees NO_FIELD and does not free the blob a second
				// time.
				ushort tempField = (ushort) m_blobField;
				m_blobField = NO_FIELD;

				ushort result = Dbi.FreeBlob(m_cursor.RawCursor, record, tempField);
				Dbi.CheckError(result);
			}
		}

		public bool GetBytes(int fieldIndex, byte[] buffer)
		{
			if (0 >= fieldIndex || fieldIndex > m_cursor.m_props.iFields)
				throw new ArgumentOutOfRangeException("fieldIndex");

			bool blank;
			// Returns true when the field holds a value and false when BDE reports it blank; the
			// caller supplies the buffer that GetField fills.
			ushort result = Dbi.GetField(m_cursor.RawCursor, (ushort) fieldIndex, record, buffer, out blank);
			Dbi.CheckError(result);

			return !blank;
		}

		public Int16? GetInt16(int fieldIndex)
		{
			if (0 >= fieldIndex || fieldIndex > m_cursor.m_props.iFields)
				throw new ArgumentOutOfRangeException("fieldIndex");

			Int16 value;
			bool blank;
			ushort result = Dbi.GetField(m_cursor.RawCursor, (ushort) fieldIndex, record, out value, out blank);
			Dbi.CheckError(result);

			// A blank field comes back as null rather than 0, so callers can tell an empty field
			// from a stored zero; the other typed getters follow the same rule.
			if (blank)
				return null;

			return value;
		}

		public Int32? GetInt32(int fieldIndex)
		{
			if (0 >= fieldIndex || fieldIndex > m_cursor.m_props.iFields)
				throw new ArgumentOutOfRangeException("fieldIndex");

			Int32 value;
			bool blank;
			ushort result = Dbi.GetField(m_cursor.RawCursor, (ushort) fieldIndex, record, out value, out blank);
			Dbi.CheckError(result);

			if (blank)
				return null;

			return value;
		}

		public UInt16? GetUInt16(int fieldIndex)
		{
			if (0 >= fieldIndex || fieldIndex > m_cursor.m_props.iFields)
				throw new ArgumentOutOfRangeException("fieldIndex");

			UInt16 value;
			bool blank;
			ushort result = Dbi.GetField(m_cursor.RawCursor, (ushort) fieldIndex, record, out value, out blank);
			Dbi.CheckError(result);

			if (blank)
				return null;

			return value;
		}

		public UInt32? GetUInt32(int fieldIndex)
		{
			if (0 >= fieldIndex || fieldIndex > m_cursor.m_props.iFields)
				throw new ArgumentOutOfRangeException("fieldIndex");

			UInt32 value;
			bool blank;
			ushort result = Dbi.GetField(m_cursor.RawCursor, (ushort) fieldIndex, record, out value, out blank);
			Dbi.CheckError(result);

			if (blank)
				return null;

			return value;
		}

		public Double? GetDouble(int fieldIndex)
		{
			if (0 >= fieldIndex || fieldIndex > m_cursor.m_props.iFields)
				throw new ArgumentOutOfRangeException("fieldIndex");

			Double value;
			bool blank;
			ushort result = Dbi.GetField(m_cursor.RawCursor, (ushort) fieldIndex, record, out value, out blank);
			Dbi.CheckError(result);

			if (blank)
				return null;

			return value;
		}

		public DateTime? GetDate(int fieldIndex)
		{
			if (0 >= fieldIndex || fieldIndex > m_cursor.m_props.iFields)
				throw new ArgumentOutOfRangeException("fieldIndex");

			int lDate;
			bool blank;
			// The stored date is read as an int and decoded back into month, day and year, the
			// reverse of PutDate.
			ushort result = Dbi.GetField(m_cursor.RawCursor, (ushort) fieldIndex, record, out lDate, out blank);
			Dbi.CheckError(result);

			if (blank)
				return null;

			ushort month, day;
			short year;
			result = Dbi.DateDecode(lDate, out month, out day, out year);
			Dbi.CheckError(result);

			return new DateTime(year, month, day);
		}

		public DateTime? GetTime(int fieldIndex)
		{
			if (0 >= fieldIndex || fieldIndex > m_cursor.m_props.iFields)
				throw new ArgumentOutOfRangeException("fieldIndex");

			int lTime;
			bool blank;
			ushort result = Dbi.GetField(m_cursor.RawCursor, (ushort) fieldIndex, record, out lTime, out blank);
			Dbi.CheckError(result);

			if (blank)
				return null;

			ushort hour, min, msec;
			// msec holds seconds and milliseconds together, as PutTime packed them. Only the time
			// part is meaningful: 12, 34 and 56789 give 0001-01-01 12:34:56.789.
			result = Dbi.TimeDecode(lTime, out hour, out min, out msec);
			Dbi.CheckError(result);

			return new DateTime().AddHours(hour).AddMinutes(min).AddMilliseconds(msec);
		}

		public String GetString(int fieldIndex, Encoding encoding)
		{
			if (0 >= fieldIndex || fieldIndex > m_cursor.m_props.iFields)
				throw new ArgumentOutOfRangeException("fieldIndex");

			// The cursor's field descriptors are 0-based, hence fieldIndex - 1; the buffer takes
			// the descriptor's full length iLen.
			byte[] buffer = new byte[m_cursor[fieldIndex - 1].iLen];
			bool blank;
			ushort result = Dbi.GetField(m_cursor.RawCursor, (ushort) fieldIndex, record, buffer, out blank);
			Dbi.CheckError(result);

			if (blank)
				return null;

			// иначе русские в ASCII приходят бяками
			char[] chars = new char[encoding.GetCharCount(buffer, 0, buffer.Length)];
			encoding.GetChars(buffer, 0, buffer.Length, chars, 0);
			return new String(chars).TrimEnd('\0');
		}

		public string GetString(int fieldIndex)
		{
			// Without an explicit encoding the field is decoded as ASCII.
			return GetString(fieldIndex, Encoding.ASCII);
		}
	}
}

using System;
using System.Text;

namespace Brarovo.Framework.Common.DataAccess.BDE
{
	/// <summary>
	/// Owns one BDE database handle, closed at most once, either by Dispose or by the finalizer.
	/// </summary>
	public class DbiDatabase : IDisposable
	{
		private bool m_disposed;
		private Dbi.Db db;

		public DbiDatabase(
			Dbi.OpenMode eOpenMode,
			Dbi.ShareMode eShareMode)
		{
			// Every name, type, password and option argument is null or zero, so nothing here
			// selects a particular database; Directory can be set afterwards.
			Dbi.CheckError(
				Dbi.OpenDatabase(
					null,
					null,
					eOpenMode,
					eShareMode,		
					null,
					0,
					null,
					null,
					out db));
		}

		/// <summary>
		/// The finalizer goes through the same Dispose, so an instance never disposed still closes
		/// its handle. Dispose does not suppress finalization, so m_disposed is what turns the
		/// second call into a no-op.
		/// </summary>
		~ DbiDatabase()
		{
			((IDisposable) this).Dispose();
		}

		/// Raw ссылка на текущую базу данных; нужна только для внутреннего использования
		public Dbi.Db RawDb
		{
			get { return db; }
		}

		/// <summary>
		/// Имя сетевой директории
		/// </summary>
		public string Directory
		{
			set
			{
				// The path is encoded in code page 866 before it reaches BDE. Characters outside
				// that page are replaced rather than rejected.
				Dbi.CheckError(Dbi.SetDirectory(db, Encoding.GetEncoding(866).GetBytes(value)));
			}
		}

		/// <summary>
		/// Открывает указанную таблицу
		/// </summary>
		/// <param name="pszTableName">Имя таблицы</param>
		/// <param name="eOpenMode">Режим открытия</param>
		/// <param name="eShareMode">Режим монопольной работы</param>
		/// <param name="exltMode">Таблица в формате Локального Сервера в случае dBASE</param>
		public DbiCursor OpenTable(
			string pszTableName,
			Dbi.OpenMode eOpenMode,
			Dbi.ShareMode eShareMode,
			Dbi.XLTMode exltMode)
		{
			return new DbiCursor(this, pszTableName, eOpenMode, eShareMode, exltMode);
		}

		/// <summary>
		/// Создает копию таблицы
		/// </summary>
		/// <param name="bOverWrite">если 1 - перезаписать старую таблицу</param>
		/// <param name="pszSrcTableName">Имя исходной таблицы</param>
		/// <param name="pszSrcDriverType">Родной драйвер, с которым ассоциируется таблица</param>
		/// <param name="pszDestTableName">Путь и имя результирующей таблицы (выходной файл)</param>
		public void CopyTable(
			bool bOverWrite,
			string pszSrcTableName,
			string pszSrcDriverType,
			string pszDestTableName)
		{
			Dbi.CheckError(Dbi.CopyTable(db, bOverWrite, pszSrcTableName, pszSrcDriverType, pszDestTableName));
		}

		/// <summary>
		/// Удаляет все записи таблицы
		/// </summary>
		/// <param name="hCursor">Курсор ассоциированный с таблицей</param>
		/// <param name="pszDriverType">Родной драйвер, с которым ассоциируется таблица</param>
		public void EmptyTable(DbiCursor hCursor, string pszDriverType)
		{
			// No table name is passed, so the table is identified by the cursor alone.
			Dbi.CheckError(Dbi.EmptyTable(db, hCursor.RawCursor, null, pszDriverType));
		}

		/// <summary>
		/// Удаляет все записи таблицы
		/// </summary>
		/// <param name="pszTableName">Имя таблицы</param>
		public void EmptyTable(string pszTableName)
		{
			// No cursor and no driver type are passed, so the table is found by name alone.
			Dbi.CheckError(Dbi.EmptyTable(db, IntPtr.Zero, pszTableName, null));
		}

		/// <summary>
		/// Удаляет все записи таблицы
		/// </summary>
		/// <param name="pszTableName">Имя таблицы</param>
		/// <param name="pszDriverType">Родной драйвер, с которым ассоциируется таблица</param>
		public void EmptyTable(
			string pszTableName,
			string pszDriverType)
		{
			Dbi.CheckError(Dbi.EmptyTable(db, IntPtr.Zero, pszTableName, pszDriverType));
		}

		/// <summary>
		/// Подготавливает и выполняет выражение, на выходе - курсор для просмотра результата
		/// </summary>
		/// <param name="queryLanguage">Язык запроса, используемый в выражении</param>
		/// <param name="query">Выражение, которое выполняется</param>
		public DbiCursor QExecDirect(
			Dbi.QueryLanguage queryLanguage,
			string query)
		{
			return new DbiCursor(this, queryLanguage, query);
		}
		
		#region Члены IDisposable

		void IDisposable.Dispose()
		{
			// The check and the close run under one lock, so concurrent Dispose calls close the
			// handle only once.
			lock (this)
			{
				if (!m_disposed)
				{
					// The handle stays zero if the constructor's open threw, and then the
					// finalizer has nothing to close.
					if (db.Handle != IntPtr.Zero)
						Dbi.CloseDatabase(ref db);
					m_disposed = true;
				}
			}
		}

		#endregion
	}
}

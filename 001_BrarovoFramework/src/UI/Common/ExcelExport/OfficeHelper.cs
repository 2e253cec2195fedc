using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace Brarovo.Framework.UI.Common.ExcelExport
{
	/// <summary>
	/// Папка файлов экспорта и общие действия с объектами Office по COM.
	/// </summary>
	public static class OfficeHelper
	{
		public static readonly string TEMP_FOLDER_BRAROVO = Path.Combine(Path.GetTempPath(), "Brarovo");

		/// <summary>
		/// Путь к файлу в папке; недопустимые в имени символы заменяются на "_".
		/// </summary>
		public static string GetNormalizeFilePath(string folder, string fileName)
		{
			var invalid = Path.GetInvalidFileNameChars().Concat(new[] { '\\', '/', ':' }).ToArray();
			return Path.Combine(folder, new string(fileName.Select(c => invalid.Contains(c) ? '_' : c).ToArray()));
		}

		public static void CreateTempFolderBrarovo()
		{
			Directory.CreateDirectory(TEMP_FOLDER_BRAROVO);
		}

		public static void SetScreenUpdating(object application, bool value)
		{
			((dynamic)application).ScreenUpdating = value;
		}

		public static void SetObjectVisible(object officeObject, bool value)
		{
			((dynamic)officeObject).Visible = value;
		}

		public static void ReleaseComReference(ref object comObject)
		{
			if (comObject != null && Marshal.IsComObject(comObject))
			{
				Marshal.ReleaseComObject(comObject);
			}
			comObject = null;
		}
	}
}

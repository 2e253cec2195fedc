using System.Windows;

namespace Brarovo.Framework.WpfCommon
{
	/// <summary>
	/// Метаданные свойства, вызывающие обработчик при каждом изменении его значения.
	/// </summary>
	public class HandleChangesPropertyMetadata : PropertyMetadata
	{
		public HandleChangesPropertyMetadata(object defaultValue, PropertyChangedCallback propertyChangedCallback)
			: base(defaultValue, propertyChangedCallback)
		{
		}
	}
}

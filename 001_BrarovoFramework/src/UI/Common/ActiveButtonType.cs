namespace Brarovo.Framework.UI.Common
{
	/// <summary>
	/// Тип кнопки для возможного деактивирования её кнопки
	/// </summary>
	public enum ActiveButtonType
	{
		/// <summary>
		/// Кнопка обновить
		/// </summary>
		RefreshButton,
		/// <summary>
		/// Кнопка принять
		/// </summary>
		ApplyButton,
		/// <summary>
		/// Кнопка с настройками
		/// </summary>
		SensitiveButton

	}
}

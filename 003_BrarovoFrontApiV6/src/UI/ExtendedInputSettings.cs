using System;
using System.Security.Permissions;
using System.Runtime.Serialization;

namespace Brarovo.Front.Api.UI
{
	/// <summary>
	/// Настройки расширенного ввода.
	/// </summary>
	[Serializable]
	public class ExtendedInputSettings : ISerializable
	{
		/// <summary>
		/// Конструктор по умолчанию.
		/// </summary>
		public ExtendedInputSettings() {}

		/// <summary>
		/// Значение, показывающее включена ли закладка телефонного ввода.
		/// </summary>
		public bool EnablePhone { get; set; }

		/// <summary>
		/// Значение, показывающее включена ли закладка ввода ноиера карты.
		/// </summary>
		public bool EnableNumericString { get; set; }

		/// <summary>
		/// Значение, показываюшее, включена ли закладка ввода штриход кода.
		/// </summary>
		public bool EnableBarcode { get; set; }

		/// <summary>
		/// Значение, показывающее, включни ли ввод из магнитной полоски карты.
		/// </summary>
		public bool EnableCardSlider { get; set; }

		/// <summary>
		/// Заголовок вкладки телефонного ввода.
		/// </summary>
		public string TabTitlePhone { get; set; }

		/// <summary>
		/// Заголовок вкладки номерного ввода.
		/// </summary>
		public string TabTitleNumericString { get; set; }

		/// <summary>
		/// Заголовок вкладки ввода штрих кода.
		/// </summary>
		public string TabTitleBarcode { get; set; }

		/// <summary>
		/// Специальный конструктор для создания динамических объектов при десериализации.
		/// </summary>
		/// <param name="info">Информация о десериализации.</param>
		/// <param name="context">Контекст десериализации.</param>
		protected ExtendedInputSettings(SerializationInfo info, StreamingContext context)
		{
			// The runtime always passes info, but a direct call from a derived class might not.
			if (info == null)
			{
				throw new ArgumentNullException("info");
			}
			// Key names must match GetObjectData exactly. GetValue throws SerializationException
			// for a missing key, so renaming a key breaks reading earlier data.
			EnablePhone = (bool)info.GetValue("EnablePhone", typeof(bool));
			EnableNumericString = (bool)info.GetValue("EnableNumericString", typeof(bool));
			EnableBarcode = (bool)info.GetValue("EnableBarcode", typeof(bool));
			EnableCardSlider = (bool)info.GetValue("EnableCardSlider", typeof(bool));
			// Strings may come back null because GetObjectData stores null titles as they are.
			TabTitlePhone = (string)info.GetValue("TabTitlePhone", typeof(string));
			TabTitleNumericString = (string)info.GetValue("TabTitleNumericString", typeof(string));
			TabTitleBarcode = (string)info.GetValue("TabTitleBarcode", typeof(string));
		}

		/// <summary>
		/// Возвращает данные, необходимые для сериализации.
		/// </summary>
		/// <param name="info">Информация о сериализации.</param>
		/// <param name="context">Контекст сериализации.</param>
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Every key written here is read back unconditionally by the protected constructor, so
			// both lists must change together.
			info.AddValue("EnablePhone", EnablePhone);
			info.AddValue("EnableNumericString", EnableNumericString);
			info.AddValue("EnableBarcode", EnableBarcode);
			info.AddValue("EnableCardSlider", EnableCardSlider);
			info.AddValue("TabTitlePhone", TabTitlePhone);
			info.AddValue("TabTitleNumericString", TabTitleNumericString);
			info.AddValue("TabTitleBarcode", TabTitleBarcode);
		}
	}
}

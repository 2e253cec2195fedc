using System;

namespace Brarovo.Front.Api.Data.View
{
	/// <summary>
	/// Типы возможного ввода.
	/// </summary>
	[Flags]
	public enum InputTypes
	{
		/// <summary>
		/// Считывание с магнитной полосы метки.
		/// </summary>
		Card					= 0x1,

		/// <summary>
		/// Ввод номера.
		/// </summary>
		Number					= 0x2
	}
}

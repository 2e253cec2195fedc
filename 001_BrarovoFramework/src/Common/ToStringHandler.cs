namespace Brarovo.Framework.Common
{
	/// <summary>
	/// Представление объекта в виде текста.
	/// </summary>
	public delegate string ToStringHandler(object value);
}

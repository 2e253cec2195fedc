namespace Brarovo.Framework.UI.Common
{
	/// <summary>
	/// Элемент управления, обновляющий свои данные по запросу менеджера вкладок.
	/// </summary>
	public interface ISupportAsyncUpdate
	{
		void AsyncUpdateControl();
	}
}

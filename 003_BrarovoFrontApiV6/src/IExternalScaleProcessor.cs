using Brarovo.Front.Api.V6.Data.Device.Results;

namespace Brarovo.Front.Api.V6
{
	public interface IExternalScaleProcessor : IExternalDeviceProcessor
	{
		/// <summary>
		/// Выполняет запрос веса товара.
		/// </summary>
		/// <returns>Результат взвешивания.</returns>
		ScaleWeightResult MeasureWeigth();
	}
}

using System;

namespace Brarovo.Front.Api.Data.Assortment
{
    /// <summary>
    /// Тип места приготовления.
    /// </summary>
    public interface ICookingPlaceType
    {
        Guid Id { get; }
        string Name { get; }
    }
}

/*
 * Describes a restaurant that exposes only its department Guid.
 */
using System;

namespace Brarovo.Front.Api.Data.Organization
{
    public interface IRestaurant
    {
        Guid DepartmentId { get; }
    }
}

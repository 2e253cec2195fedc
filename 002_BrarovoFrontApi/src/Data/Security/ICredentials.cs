using System;

namespace Brarovo.Front.Api.Data.Security
{
    /// <summary>
    /// Учетные данные.
    /// </summary>
    public interface ICredentials
    {
        Guid Id { get; }
    }
}

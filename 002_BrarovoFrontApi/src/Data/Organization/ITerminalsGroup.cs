/*
 * Describes a terminals group that exposes only a Guid Id.
 */
using System;

namespace Brarovo.Front.Api.Data.Organization
{
    public interface ITerminalsGroup
    {
        Guid Id { get; }
    }
}

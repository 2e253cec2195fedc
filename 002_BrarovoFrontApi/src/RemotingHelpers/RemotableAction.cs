/*
 * Declares an abstract generic MarshalByRefObject base with no members.
 */
using System;

namespace Brarovo.Front.Api.RemotingHelpers
{
    public abstract class RemotableAction<T> : MarshalByRefObject
    {
    }
}

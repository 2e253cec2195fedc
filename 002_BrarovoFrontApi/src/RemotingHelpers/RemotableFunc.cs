/*
 * Declares two abstract MarshalByRefObject bases, generic over one or two inputs and a result.
 */
using System;

namespace Brarovo.Front.Api.RemotingHelpers
{
    public abstract class RemotableFunc<T, TResult> : MarshalByRefObject
    {
    }

    public abstract class RemotableFunc<T1, T2, TResult> : MarshalByRefObject
    {
    }
}

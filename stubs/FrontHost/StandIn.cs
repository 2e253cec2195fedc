// Stand-in host: the host's side of an API interface, through a proxy that hands each call to the
// method of the same name and parameters of a plain object; members that no plugin calls throw.
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;

namespace FrontHost
{
    public class StandIn : RealProxy
    {
        private StandIn(Type type, object target) : base(type)
        {
            Target = target;
        }

        public object Target { get; }

        public static T For<T>(object target) => (T)new StandIn(typeof(T), target).GetTransparentProxy();

        /// <summary>The plain object behind a stand-in, or the object itself.</summary>
        public static T TargetOf<T>(object proxy) =>
            (T)(RemotingServices.IsTransparentProxy(proxy) ? ((StandIn)RemotingServices.GetRealProxy(proxy)).Target : proxy);

        public override IMessage Invoke(IMessage message)
        {
            var call = (IMethodCallMessage)message;
            var method = (MethodInfo)call.MethodBase;
            if (method.DeclaringType == typeof(object))
            {
                return new ReturnMessage(method.Invoke(Target, call.Args), null, 0, call.LogicalCallContext, call);
            }
            var types = method.GetParameters().Select(p => p.ParameterType).ToArray();
            var implementation = method.IsGenericMethod
                ? Target.GetType().GetMethods().FirstOrDefault(m => m.Name == method.Name && m.IsGenericMethod)
                    ?.MakeGenericMethod(method.GetGenericArguments())
                : Target.GetType().GetMethods().FirstOrDefault(m => m.Name == method.Name && !m.IsGenericMethod
                    && m.GetParameters().Select(p => p.ParameterType).SequenceEqual(types));
            if (implementation == null)
            {
                return new ReturnMessage(new NotSupportedException("The host stand-in has no " + method.Name), call);
            }
            try
            {
                return new ReturnMessage(implementation.Invoke(Target, call.Args), call.Args, call.ArgCount, call.LogicalCallContext, call);
            }
            catch (TargetInvocationException e)
            {
                return new ReturnMessage(e.InnerException, call);
            }
        }
    }
}

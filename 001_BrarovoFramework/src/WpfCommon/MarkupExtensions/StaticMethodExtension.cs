/*
 * Turns a "prefix:Type.Method" string in XAML into a delegate bound to a public static method.
 * ProvideValue splits the text at its first dot and resolves the type part through the parser's
 * IXamlTypeResolver. It finds the method by name and wraps it in an Action type built from its
 * parameter types when it returns void, otherwise in a Func type whose last argument is the return
 * type. The companion type converter lets XAML writers serialize the extension as a constructor
 * call taking Member.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows.Markup;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Security;

namespace Brarovo.Framework.WpfCommon.MarkupExtensions
{
    [MarkupExtensionReturnType(typeof(Delegate))]
    [TypeConverter(typeof(StaticMethodExtensionConverter))]
    public class StaticMethodExtension : MarkupExtension
    {
        private const string BadStaticExceptionFormat = "'{0}' StaticMethodExtension value cannot be resolved to static method only.";
        private const string NoContextExceptionFormat = "Markup extension 'StaticMethodExtension' requires 'IXamlTypeResolver' be implemented in the IServiceProvider for ProvideValue.";

        /// <summary>
        /// Ties Member to the constructor's "member" parameter, so a serialized form can pass it
        /// positionally.
        /// </summary>
        [ConstructorArgument("member")]
        public string Member { get; set; }

        public StaticMethodExtension() : base()
        {
        }

        public StaticMethodExtension(string member)
            : this()
        {
            if (member == null)
            {
                throw new ArgumentNullException("member");
            }
            Member = member;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Member stays null when the parameterless constructor was used and the property was
            // never set.
            if (Member == null)
            {
                throw new InvalidOperationException("Member must not be null");
            }
            //Member=xxx
            //special stuff for parsing enough namespaces to get to a dot.
            int dot = Member.IndexOf('.');
            // E.g. "local:Helpers.Format" gives type part "local:Helpers" and member "Format";
            // only the first dot splits, so later dots stay in the member name. A missing dot, a
            // leading dot or a trailing dot throws ArgumentException.
            if (dot < 0)
            {
                throw new ArgumentException(string.Format(BadStaticExceptionFormat, Member));
            }
            string typeNamespace = Member.Substring(0, dot);
            if (typeNamespace == string.Empty)
            {
                throw new ArgumentException(string.Format(BadStaticExceptionFormat, Member));
            }

            // get the xaml type resolver, and resolve the name by context
            var typeResolver = serviceProvider.GetService(typeof(IXamlTypeResolver)) as IXamlTypeResolver;
            if (typeResolver == null)
            {
                throw new ArgumentException(NoContextExceptionFormat);
            }

            Type memberType = typeResolver.Resolve(typeNamespace);

            //Get MemeberName
            string memberName = Member.Substring(dot + 1, Member.Length - dot - 1);
            if (memberName == string.Empty)
            {
                throw new ArgumentException(string.Format(BadStaticExceptionFormat, Member));
            }

            //Bind to the static method
            return GetDelegate(memberName, memberType);
        }

        private static object GetDelegate(string memberName, Type memberType)
        {
            // FlattenHierarchy also finds public static methods declared on base types; several
            // overloads with the name make GetMethod throw AmbiguousMatchException.
            var methodInfo = memberType.GetMethod(memberName,
                                                  BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy);
            // E.g. void Log(string) becomes Action<string>, and int Parse(string) becomes
            // Func<string, int>.
            if(methodInfo.ReturnType == typeof(void))
            {
                return GetAction(methodInfo);
            }
            else
            {
                return GetFunc(methodInfo);
            }
        }

        private static Delegate GetAction(MethodInfo methodInfo)
        {
            Type[] actionArgumentsTypes = methodInfo.GetParameters().Select(pi => pi.ParameterType).ToArray();
            // No target object is passed, so the delegate calls the static method directly.
            return Delegate.CreateDelegate(Expression.GetActionType(actionArgumentsTypes), methodInfo);
        }

        private static Delegate GetFunc(MethodInfo methodInfo)
        {
            Type[] funcArgumentsTypes = GetFuncTypeArguments(methodInfo).ToArray();
            return Delegate.CreateDelegate(Expression.GetFuncType(funcArgumentsTypes), methodInfo);
        }

        /// <summary>
        /// Yields the parameter types in declaration order and then the return type, the order
        /// GetFuncType expects.
        /// </summary>
        private static IEnumerable<Type> GetFuncTypeArguments(MethodInfo info)
        {
            //Add argument types
            foreach(ParameterInfo parameterInfo in info.GetParameters())
            {
                yield return parameterInfo.ParameterType;
            }

            //Add TResult
            yield return info.ReturnType;
        }
    }

    /// <summary>
    /// Lets the extension be written back as an InstanceDescriptor that names the one-string
    /// constructor with Member as its argument; other destination types go to the base
    /// TypeConverter.
    /// </summary>
    public class StaticMethodExtensionConverter : TypeConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            //We can convert to instance desceiptor
            return destinationType == typeof(InstanceDescriptor) || base.CanConvertTo(context, destinationType);
        }

        [SecurityCritical]
        [SecuritySafeCritical]
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType != typeof(InstanceDescriptor))
            {
                return base.ConvertTo(context, culture, value, destinationType);
            }
            var staticExtension = value as StaticMethodExtension;
            if (staticExtension == null)
            {
                // For an InstanceDescriptor destination, a value of any other type throws
                // ArgumentException.
                throw new ArgumentException("value must be of type StaticExtension");
            }
            var constructor = typeof(StaticMethodExtension).GetConstructor(new[] { typeof(string) });
            return new InstanceDescriptor(constructor, new object[] { staticExtension.Member });
        }
    }
}

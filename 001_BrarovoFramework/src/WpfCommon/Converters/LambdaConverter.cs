/*
 * Turns a converter parameter into a function and applies it to the bound value. A delegate or
 * LambdaExpression is called directly, while text is parsed with System.Linq.Dynamic.Core: the
 * part before ';' for Convert and the part after it for ConvertBack. Parsed text is compiled once
 * for each expression and set of runtime argument types, then kept in the static Converters
 * dictionary, which the public multi-value Invoke shares. An unset argument short-circuits to
 * DependencyProperty.UnsetValue before any parsing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Dynamic.Core;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Data;

namespace Brarovo.Framework.WpfCommon.Converters
{
    /// <summary>
    /// Конвертер, позволяющий задавать правило преобразования в виде lambda или dynamic linq-выражения.
    /// В качестве параметра должна быть указана строка, определяющая выражение.
    /// 
    /// Формат параметра: exprssion[;convertBackExpression]
    /// </summary>
    public sealed class LambdaConverter : IValueConverter
    {
        private const char ExpressionsSeparator = ';';

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (parameter is Delegate)
            {
                // Delegates are called as given and are not cached.
                return ((Delegate) parameter).DynamicInvoke(new[] { value });
            }

            if (parameter is LambdaExpression)
            {
                // A LambdaExpression is compiled again on every call; only parsed text goes
                // through the cache.
                Delegate converter = ((LambdaExpression) parameter).Compile();
                return converter.DynamicInvoke(new[] { value });
            }

            // Only the first segment is used here, and a parameter without ';' is used whole. A
            // null parameter makes ToString throw.
            var parameters = parameter.ToString().Split(ExpressionsSeparator);
            return Invoke(parameters[0], value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var parameters = parameter.ToString().Split(ExpressionsSeparator);
            // Text with no ';', such as "it * 2", has no back expression, so ConvertBack is
            // unsupported.
            if (parameters.Length < 2)
            {
                throw new NotSupportedException();
            }
            return Invoke(parameters[1], value);
        }

        private static object Invoke(string exprString, object value)
        {
            if (Equals(value, DependencyProperty.UnsetValue))
            {
                return DependencyProperty.UnsetValue;
            }

            // The key includes the value's runtime type, so one expression bound once to an int
            // and once to a double gets two cached delegates; null maps to object.
            Key key = GetKey(exprString, value);

            Delegate converter;
            if (Converters.TryGetValue(key, out converter))
            {
                return converter.DynamicInvoke(new[] { value });
            }

            // The value's type becomes the lambda's single parameter type, and the result is typed
            // object.
            var expr = DynamicExpressionParser.ParseLambda(GetType(value), typeof (object), exprString);
            converter = expr.Compile();

            Converters[key] = converter;
            return converter.DynamicInvoke(new[] { value });
        }

        /// <summary>
        /// Multi-value form: the values become parameters named x0, x1 and so on, so "x0 + x1"
        /// combines the first two values.
        /// </summary>
        public static object Invoke(string exprString, object[] values)
        {
            if (values.Contains(DependencyProperty.UnsetValue))
            {
                return DependencyProperty.UnsetValue;
            }

            Key key = GetKey(exprString, values);

            Delegate converter;
            if (Converters.TryGetValue(key, out converter))
            {
                return converter.DynamicInvoke(values);
            }

            // Each parameter's type is the runtime type of its value, matching the types stored in
            // the key.
            var parameters = values.Select((v, i) => System.Linq.Expressions.Expression.Parameter(GetType(v), GetName(i))).ToArray();
            var expr = DynamicExpressionParser.ParseLambda(parameters, typeof (object), exprString);
            converter = expr.Compile();

            Converters[key] = converter;
            return converter.DynamicInvoke(values);
        }

        private static Type GetType(object o)
        {
            return o != null ? o.GetType() : typeof (object);
        }

        private static string GetName(int i)
        {
            return "x" + i;
        }

        private static Key GetKey(string exprString, params object[] values)
        {
            return new Key(exprString, values.Select(GetType).ToArray());
        }

        /// <summary>
        /// Кеширование делегатов для доступа в горячих точках.
        /// </summary>
        private static readonly Dictionary<Key, Delegate> Converters = new Dictionary<Key, Delegate>();

        /// <summary>
        /// Ключ для кеширования преобразований.
        /// </summary>
        private struct Key : IEquatable<Key>
        {
            /// <summary>
            /// Создаёт новый экземпляр структуры Key.
            /// </summary>
            /// <param name="expression">Выражение.</param>
            /// <param name="parameterTypes">Типы параметров.</param>
            public Key(string expression, Type[] parameterTypes)
            {
                this.expression = expression;
                this.parameterTypes = parameterTypes;
            }

            public override bool Equals(object obj)
            {
                if (!(obj is Key))
                {
                    return false;
                }
                return Equals((Key) obj);
            }

            /// <summary>
            /// Two keys match when the expression text is equal and the parameter types agree
            /// position by position.
            /// </summary>
            public bool Equals(Key other)
            {
                return Equals(other.expression, expression) && EqualParameters(other.parameterTypes, parameterTypes);
            }

            private static bool EqualParameters(Type[] otherParameterTypes, Type[] types)
            {
                // The same array, or both null, counts as equal before any length is read.
                if (ReferenceEquals(otherParameterTypes, types))
                {
                    return true;
                }

                if (otherParameterTypes.Length != types.Length)
                {
                    return false;
                }

                for (var i = 0; i < otherParameterTypes.Length; i++)
                {
                    if (types[i] != otherParameterTypes[i])
                    {
                        return false;
                    }
                }

                return true;
            }

            /// <summary>
            /// Combines the text hash with an order-sensitive hash of the types; for example, types
            /// [int, string] give ((h(int)*397) ^ h(string))*397.
            /// </summary>
            public override int GetHashCode()
            {
                // ReSharper disable NonReadonlyFieldInGetHashCode
                return ((expression != null ? expression.GetHashCode() : 0)*397) ^
                       (parameterTypes != null ? GetParameterTypesHashCode() : 0);
                // ReSharper restore NonReadonlyFieldInGetHashCode
            }

            private int GetParameterTypesHashCode()
            {
                var result = 0;
                for (var i = 0; i < parameterTypes.Length; ++i)
                {
                    result ^= parameterTypes[i].GetHashCode();
                    result *= 397;
                }
                return result;
            }

            private readonly string expression;
            private readonly Type[] parameterTypes;
        }
    }
}

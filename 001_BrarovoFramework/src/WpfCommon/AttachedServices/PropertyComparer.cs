using System;
using System.Collections;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using JetBrains.Annotations;

namespace Brarovo.Framework.WpfCommon.AttachedServices
{
    /// <summary>
    /// Компаратор вычисляет значения свойства по его имени, свойства могут быть вложенными
    /// </summary>
    internal abstract class PropertyComparer
    {
        private readonly string propertyPath;
        private Func<object, IComparable> getter;
        
        protected PropertyComparer(string propertyPath)
        {
            this.propertyPath = propertyPath;
        }

        protected IComparable GetPropertyValue(object obj)
        {
            EnsureGetterCreated(obj);
            return getter(obj);
        }

        private void EnsureGetterCreated(object obj)
        {
            if (getter != null)
                return;

            var objParam = Expression.Parameter(typeof(object), "obj");
            var subpaths = propertyPath.Split('.');
            // The getter is compiled once, using the runtime type of the first object compared;
            // later objects must be of that type, or the conversion fails.
            MemberExpression result = Expression.Property(Expression.Convert(objParam, obj.GetType()), subpaths[0]);
            for (int i = 1; i < subpaths.Length; i++)
            {
                // The rest of the path is resolved on each step's declared type, falling back to
                // its interfaces.
                result = Expression.Property(result, GetPropertyInfo(result.Type, subpaths[i]));
            }

            // Value-type results are boxed into IComparable; a property type that is not
            // IComparable makes the conversion fail when the getter is called.
            var lambda = Expression.Lambda(
                Expression.Convert(result, typeof(IComparable)),
                objParam);

            getter = (Func<object, IComparable>)lambda.Compile();
        }
        
        [NotNull]
        private static PropertyInfo GetPropertyInfo(Type type, string propertyName)
        {
            var prop = type.GetProperty(propertyName);

            // we need to find it in interfaces
            if (prop == null)
            {
                // Takes the first interface that declares the property; if none does, First throws
                // InvalidOperationException.
                prop = type.GetInterfaces().Select(baseType => baseType.GetProperty(propertyName))
                                     .First(propertyInfo => propertyInfo != null);
            }
            return prop;
        }
    }

    /// <summary>
    /// Компаратор, сравнивающий два объекта по указанному имени свойства. Свойство тоже может быть вложенным.
    /// </summary>
    internal sealed class AscendingPropertyComparer : PropertyComparer, IComparer
    {
        public AscendingPropertyComparer(string propertyName)
            : base(propertyName)
        {
        }

        public int Compare(object x, object y)
        {
            IComparable xValue = GetPropertyValue(x);
            IComparable yValue = GetPropertyValue(y);
            // Equal values, including two nulls, compare as 0 before any null checks.
            if (Equals(xValue, yValue))
                return 0;

            // nulls are always at the beginning.
            if (!(yValue is ValueType) && yValue == null)
                return 1;
            if (!(xValue is ValueType) && xValue == null) 
                return -1;

            return xValue.CompareTo(yValue);
        }
    }

    /// <summary>
    /// Компаратор, сравнивающий два объекта по указанному имени свойства. Свойство тоже может быть вложенным.
    /// </summary>
    internal sealed class DescendingPropertyComparer : PropertyComparer, IComparer
    {
        private readonly AscendingPropertyComparer ascendingPropertyComparer;

        public DescendingPropertyComparer(string propertyName)
            : base(propertyName)
        {
            ascendingPropertyComparer = new AscendingPropertyComparer(propertyName);
        }

        public int Compare(object x, object y)
        {
            // Sign is taken before negating, so a result of int.MinValue from the ascending
            // compare cannot overflow the negation; nulls end up last.
            return -Math.Sign(ascendingPropertyComparer.Compare(x, y));
        }
    }

    /// <summary>
    /// Прямая обертка для мидлварного компаратара объектов, на случай, когда такового не указано в BeforeSortComparer
    /// </summary>
    internal sealed class AscendingComparer : IComparer
    {
        private readonly Func<object, object, int> comparer;

        public AscendingComparer(Func<object, object, int> comparer)
        {
            this.comparer = comparer;
        }

        public int Compare(object x, object y)
        {
            return comparer(x, y);
        }
    }

    /// <summary>
    /// Обертка мидлварного компаратора объектов, инвертирующая результат вызова этого компаратора
    /// </summary>
    internal sealed class DescendingComparer : IComparer
    {
        private readonly Func<object, object, int> comparer;

        public DescendingComparer(Func<object, object, int> comparer)
        {
            this.comparer = comparer;
        }

        public int Compare(object x, object y)
        {
            // Using only the sign of the result means int.MinValue from the wrapped function
            // becomes 1, not an overflowed value.
            return -Math.Sign(comparer(x, y));
        }
    }
}

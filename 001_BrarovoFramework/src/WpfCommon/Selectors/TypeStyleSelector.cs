using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;

namespace Brarovo.Framework.WpfCommon.Selectors
{
    /// <summary>
    /// Выбирает по типу нужный стиль из вариантов.
    /// </summary>
    public class TypeStyleSelector : StyleSelector
    {
        /// <summary>
        /// Значение ключа, возвращающее стиль по умолчанию.
        /// </summary>
        public static readonly Type Default = typeof(TypeStyleSelector);

        /// <summary>
        /// Стили для ключей-типов.
        /// </summary>
        public IDictionary Options { get; set; }

        /// <summary>
        /// Выбрать стиль, соответствующий указанному объекту.
        /// </summary>
        /// <param name="item">Переданный по бинду объект</param>
        /// <param name="container">Визуальный объект</param>
        /// <returns>Стиль или <see langword="null"/>, если нет соответствующего ключа.</returns>
        public override Style SelectStyle(object item, DependencyObject container)
        {
            // The first type in dictionary order that the item is an instance of wins, so a base
            // type listed earlier hides derived types.
            foreach (var key in Options.Keys)
            {
                // Every key must be a Type, otherwise this cast throws.
                var type = (Type)key;

                if (type.IsInstanceOfType(item))
                {
                    return (Style)Options[type];
                }
            }

            return Options.Contains(Default) ? ((Style)Options[Default]) : null;
        }
    }
}

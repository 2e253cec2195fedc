using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;

namespace Brarovo.Framework.WpfCommon.Selectors
{
    /// <summary>
    /// Selects template by dictionary. All dictionary values must be System.Windows.DataTemplate instances.
    /// All keys in dictionary must be instances of System.Type.
    /// </summary>
    public class DictionaryDataTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Key type marking the fallback template; it is never the type of an item, so it matches
        /// only as the fallback.
        /// </summary>
        public static readonly Type Default = typeof(DictionaryDataTemplateSelector);

        public IDictionary Options { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // The first key whose type matches wins, so the dictionary's order decides between a
            // base and a derived type. A null Options throws.
            foreach (var key in Options.Keys)
            {
                var type = (Type) key;

                if (type.IsInstanceOfType(item))
                {
                    return (DataTemplate) Options[type];
                }
            }

            // Returns null when nothing matched and no Default entry exists.
            return Options.Contains(Default) ? ((DataTemplate) Options[Default]) : null;
        }
    }
}

/*
 * Builds a Style for a Style's BasedOn property by merging resource styles named in one string.
 * ProvideValue first checks that its target is the BasedOn property of a Style. It then resolves
 * each key as a static resource and combines the styles in key order. The last setter for each
 * property wins, while event setters, triggers and resources are all carried over. The merged
 * target type is the most derived of the styles' target types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Markup;

namespace Brarovo.Framework.WpfCommon.MarkupExtensions
{
    [MarkupExtensionReturnType(typeof(Style))]
    public sealed class MergeStyleExtension : MarkupExtension
    {
        private object[] ResourceKeys { get; set; }

        public MergeStyleExtension(string inputResourceKeys)
        {
            if (inputResourceKeys == null)
            {
                throw new ArgumentNullException("inputResourceKeys");
            }
            // Spaces and commas both separate keys; e.g. "BaseText, Bold  Large" gives three keys,
            // while a string of only separators leaves none and throws.
            ResourceKeys = inputResourceKeys.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
            if (ResourceKeys.Length == 0)
            {
                throw new ArgumentException("No input resource keys specified.");
            }
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            IProvideValueTarget targetProvider = null;
            if (serviceProvider != null)
            {
                targetProvider = serviceProvider.GetService(typeof(IProvideValueTarget)) as IProvideValueTarget;
            }
            if (targetProvider == null)
            {
                throw new InvalidOperationException(string.Format("MergeStyleExtension requires 'IProvideValueTarget' be implemented in the IServiceProvider for ProvideValue."));
            }

            var style = targetProvider.TargetObject as Style;

            if (style == null)
            {
                throw new InvalidOperationException("MergeStyleExtension can be used only with styles");
            }

            var targetProperty = targetProvider.TargetProperty as PropertyInfo;
            // The check relies on the parser reporting the target as a PropertyInfo named BasedOn;
            // any other target throws.
            const string basedOnPropertyName = "BasedOn";

            if (targetProperty == null || targetProperty.Name != basedOnPropertyName)
            {
                throw new InvalidOperationException(string.Format("MergeStyleExtension can be used only for '{0}' property", basedOnPropertyName));
            }

            return GetMergedStyle(serviceProvider);
        }

        /// <summary>
        /// Setters are grouped by property across all styles, in key order and then in setter
        /// order, and only the last of each group is kept; e.g. A sets Background Red and B sets
        /// Background Blue, so only B's setter is added. Every event setter is kept, as a new copy.
        /// </summary>
        private object GetMergedStyle(IServiceProvider serviceProvider)
        {
            //Get base styles
            List<Style> baseStyles = GetBaseStyles(serviceProvider);

            //Get target type
            //Target type MUST BE not null and assignable from all types
            Type targetType = GetRequiredMergedTargetType(baseStyles);

            //Create new style
            var mergedStyle = new Style(targetType);

            //Merge setters
            mergedStyle.Setters.AddRange(
                baseStyles.SelectMany(s => s.Setters).OfType<Setter>().GroupBy(s => s.Property).Select(s => s.Last()).Cast<SetterBase>());

            //Merge Event setters
            mergedStyle.Setters.AddRange(
                baseStyles.SelectMany(s => s.Setters).OfType<EventSetter>().Select(es => new EventSetter(es.Event, es.Handler) { HandledEventsToo = es.HandledEventsToo }).Cast<SetterBase>());

            //Merge triggers
            mergedStyle.Triggers.AddRange(baseStyles.SelectMany(s => s.Triggers));

            //Merge resources
            foreach (Style baseStyle in baseStyles)
            {
                foreach (object key in baseStyle.Resources.Keys)
                {
                    // A later style's resource replaces an earlier one under the same key.
                    mergedStyle.Resources[key] = baseStyle.Resources[key];
                }
            }

            return mergedStyle;
        }

        private static Type GetRequiredMergedTargetType(IEnumerable<Style> baseStyles)
        {
            // Each step keeps the more derived type: Control then Button gives Button, while
            // Button then TextBox throws. With a single target type Aggregate returns it
            // unchanged; with none, DefaultIfEmpty supplies one null that falls back to
            // IFrameworkInputElement.
            return baseStyles.Where(s => s.TargetType != null).Select(s => s.TargetType).DefaultIfEmpty().Aggregate((type, nextType) =>
            {
                if(nextType.IsAssignableFrom(type))
                {
                    return type;
                }
                if(type.IsAssignableFrom(nextType))
                {
                    return nextType;
                }
                throw new InvalidOperationException(string.Format("Type '{0}' is incompatable with target types of previous styles", nextType.Name));
            }) ?? typeof(IFrameworkInputElement);
        }

        private List<Style> GetBaseStyles(IServiceProvider serviceProvider)
        {
            // Each key is looked up as a static resource through the same service provider; a
            // resource of another type makes the cast throw InvalidCastException.
            return ResourceKeys.Select(r => new StaticResourceExtension(r).ProvideValue(serviceProvider)).Cast<Style>().ToList();
        }
    }
}

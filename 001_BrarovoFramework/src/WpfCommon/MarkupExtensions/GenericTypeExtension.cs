/*
 * Resolves a closed generic type from XAML. A constructor takes a prefixed type name and one to
 * four type arguments, then splits the name into a prefix and a type name with the argument count
 * appended. ProvideValue maps the prefix to a XAML namespace and looks up the open generic type
 * there. It then closes that type over the stored arguments.
 */
using System;
using System.Xaml;
using System.Xaml.Schema;
using System.Windows.Markup;

using Brarovo.Framework.Common;

namespace Brarovo.Framework.WpfCommon.MarkupExtensions
{
    /// <summary>
    /// Расширение разметки генерализированного типа.
    /// Скопировано из частной реализации .NET Framework 4.0.
    /// http://msevents.microsoft.com/CUI/WebCastEventDetails.aspx?EventID=1032432924&EventCategory=4&culture=en-US&CountryCode=US, 53rd minute
    /// </summary>
    public sealed class GenericTypeExtension : TypeExtension
    {
        public GenericTypeExtension(string typeFullName, Type typeArgument1)
            :this(typeFullName, new[] { typeArgument1 })
        {
        }

        public GenericTypeExtension(string typeFullName, Type typeArgument1, Type typeArgument2)
            :this(typeFullName, new[] { typeArgument1, typeArgument2 })
        {
        }

        public GenericTypeExtension(string typeFullName, Type typeArgument1, Type typeArgument2, Type typeArgument3)
            :this(typeFullName, new[] { typeArgument1, typeArgument2, typeArgument3 })
        {
        }

        public GenericTypeExtension(string typeFullName, Type typeArgument1, Type typeArgument2, Type typeArgument3, Type typeArgument4)
            :this(typeFullName, new[] { typeArgument1, typeArgument2, typeArgument3, typeArgument4 })
        {
        }

        private GenericTypeExtension(string typeFullName, Type[] typeArguments)
        {
            this.typeArguments = typeArguments;
            // Only the first colon splits; e.g. "sys:Dictionary" with two arguments gives prefix
            // "sys" and type name "Dictionary`2". A name without a colon yields one part, so
            // reading parts[1] throws IndexOutOfRangeException.
            string[] parts = typeFullName.Split(new[] { ':' }, 2);
            namespacePrefix = parts[0];
            typeName = String.Format(GenericTypeNameFormat, parts[1], typeArguments.Length);
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            var xamlNamespaceResolver = serviceProvider.GetService<IXamlNamespaceResolver>();
            var xamlSchemaContextProvider = serviceProvider.GetService<IXamlSchemaContextProvider>();

            // The schema lookup needs the name with its backtick arity suffix because open generic
            // types carry that suffix in CLR metadata.
            string xamlNamespace = xamlNamespaceResolver.GetNamespace(namespacePrefix);
            XamlType xamlType = xamlSchemaContextProvider.SchemaContext.GetXamlType(new XamlTypeName(xamlNamespace, typeName));
            // MakeGenericType throws ArgumentException when the number of stored arguments differs
            // from the type's generic parameter count.
            return xamlType.UnderlyingType.MakeGenericType(typeArguments);
        }

        private const string GenericTypeNameFormat = "{0}`{1}";

        private readonly string namespacePrefix;

        private readonly string typeName;

        private readonly Type[] typeArguments;
    }
}

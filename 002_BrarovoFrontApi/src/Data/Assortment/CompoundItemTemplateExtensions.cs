/*
 * Extension methods that let a compound item template ask for its modifiers. Each one forwards to
 * the matching method of the given operation service, which does all the work. Common and
 * splittable modifiers come back as separate group and simple lists.
 */
using System.Collections.Generic;

namespace Brarovo.Front.Api.Data.Assortment
{
    /// <summary>
    /// Модификаторы шаблона составного блюда.
    /// </summary>
    public static class CompoundItemTemplateExtensions
    {
        /// <summary>
        /// Nothing is computed or cached here; each call goes to the service again.
        /// </summary>
        public static IReadOnlyList<IGroupModifier> GetCommonGroupModifiers(this ICompoundItemTemplate template, IOperationService operations)
            => operations.GetCommonGroupModifiersByCompoundItemTemplate(template);

        public static IReadOnlyList<ISimpleModifier> GetCommonSimpleModifiers(this ICompoundItemTemplate template, IOperationService operations)
            => operations.GetCommonSimpleModifiersByCompoundItemTemplate(template);

        public static IReadOnlyList<IGroupModifier> GetSplittableGroupModifiers(this ICompoundItemTemplate template, IOperationService operations)
            => operations.GetSplittableGroupModifiersByCompoundItemTemplate(template);

        public static IReadOnlyList<ISimpleModifier> GetSplittableSimpleModifiers(this ICompoundItemTemplate template, IOperationService operations)
            => operations.GetSplittableSimpleModifiersByCompoundItemTemplate(template);
    }
}

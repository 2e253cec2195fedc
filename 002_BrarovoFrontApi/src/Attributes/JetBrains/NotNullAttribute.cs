/*
 * Marks elements that must not be null for analysis tools; usages stay out of metadata unless
 * JETBRAINS_ANNOTATIONS is defined.
 */
using System;
using System.Diagnostics;

namespace Brarovo.Front.Api.Attributes.JetBrains
{
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Property |
        AttributeTargets.Delegate | AttributeTargets.Field | AttributeTargets.Event)]
    [Conditional("JETBRAINS_ANNOTATIONS")]
    public sealed class NotNullAttribute : Attribute
    {
    }
}

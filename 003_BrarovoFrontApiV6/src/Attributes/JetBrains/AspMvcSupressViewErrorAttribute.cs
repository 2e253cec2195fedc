/*
 * Memberless marker attribute for classes and methods; Conditional drops its uses unless
 * JETBRAINS_ANNOTATIONS is defined when compiling.
 */
using System;
using System.Diagnostics;

namespace Brarovo.Front.Api.V6.Attributes.JetBrains
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method), Conditional("JETBRAINS_ANNOTATIONS"), System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "InconsistentNaming")]
    public sealed class AspMvcSupressViewErrorAttribute : Attribute
    {
    } 
}

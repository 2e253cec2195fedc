/*
 * Memberless marker attribute usable on any target; its uses are kept in metadata only when
 * JETBRAINS_ANNOTATIONS is defined.
 */
using System;
using System.Diagnostics;
namespace Brarovo.Front.Api.V6.Attributes.JetBrains
{
	[AttributeUsage(AttributeTargets.All)]
	[Conditional("JETBRAINS_ANNOTATIONS"), System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "InconsistentNaming")]
	public sealed class NoReorder : Attribute
	{
	}
}

/*
 * Generic comparison delegate with contravariant T, so a base-type comparer also serves derived
 * types.
 */
namespace Brarovo.Framework.UI.Common {
	public delegate int ComparerDelegate<in T>(T x, T y);
}

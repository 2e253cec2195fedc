/*
 * Contract exposing a read-only TabWithoutGroup flag for tab page controls.
 */
namespace Brarovo.Framework.UI.Common
{
    public interface IExtendedBrarovoTabPageControl
    {
        bool TabWithoutGroup { get; }
    }
}

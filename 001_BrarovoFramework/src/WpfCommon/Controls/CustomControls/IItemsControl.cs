using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Brarovo.Framework.WpfCommon.Controls.CustomControls
{
	/// <summary>
	/// Exposes a WPF items control's host panel and item container generator, so both can be
	/// reached through one interface.
	/// </summary>
	public interface IItemsControl
	{
		/// <summary>Defines a panel to host the item containers created by this control.</summary>
		/// <returns>A Panel to use as the host for the item containers.</returns>
        Panel ItemsHostPanel { get; set; }

		/// <summary>Gets the generator that is tied to this control.</summary>
		/// <returns>The generator that is tied to this control.</returns>
		IItemContainerGenerator ItemContainerGenerator { get; }
	}
}

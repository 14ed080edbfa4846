/*
 * Extends the canvas margin so that network links reaching past its Width and Height stay visible.
 * A link whose Bounds change triggers a recompute, and any overflow becomes margin on that side.
 */
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout.Network;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Controls;

public partial class NetworkConfigurationLayout : Canvas
{
	private void NetworkLink_PropertyChanged(object sender, PropertyChangedEventArgs e)
	{
		if (e.PropertyName == "Bounds")
		{
			((NetworkLink)sender).PropertyChanged -= NetworkLink_PropertyChanged;

			UpdateBounds();
		}
	}

	private void UpdateBounds()
	{
		double left = 0;
		double top = 0;
		double right = 0;
		double bottom = 0;

		var nls = Children.OfType<INetworkLayoutLinkControl>().ToList();

		if (!nls.Any())
		{
			left = 0;
			top = 0;
			right = 0;
			bottom = 0;
		}
		else
		{
			var bounds = new Rect(0, 0, Width, Height);
			// The same rectangle is passed by ref to each link control, so their changes
			// accumulate, starting from the canvas's own area.
			nls.ForEach(p => p.UpdateBounds(ref bounds));

			// For example, bounds.X of -20 gives a left margin of 20.
			if (bounds.X < 0)
				left = -bounds.X;

			if (bounds.Y < 0)
				top = -bounds.Y;

			if (bounds.Right > Width)
				right = bounds.Right - Width;

			if (bounds.Bottom > Height)
				bottom = bounds.Bottom - Height;
		}

		// With no link controls, all four sides stay 0.
		Margin = new Thickness(left, top, right, bottom);
	}

	private void ManualRefreshZoneConnectorCoordinates()
	{
		foreach (object o in Children)
			if (o is ZoneControl)
				(o as ZoneControl).RefreshScreenLocation();
	}
}

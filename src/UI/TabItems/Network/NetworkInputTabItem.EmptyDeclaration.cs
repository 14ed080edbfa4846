using System.Windows;
using System.Windows.Controls;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.TabItems.Network
{
    public partial class NetworkInputTabItem
    {
	}
}

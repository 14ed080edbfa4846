/*
 * Code-behind that only builds this dialog's XAML-declared layout and inherits everything else
 * from MasterAssignBasedDialog.
 */
using System.Windows;
using System.Windows.Controls;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Windows
{
    /// <summary>
    /// Interaction logic for AddZonesDialog.xaml
    /// </summary>
    public partial class AddZonesDialog : MasterAssignBasedDialog
    {
        public AddZonesDialog()
        {
            // InitializeComponent loads the XAML markup and must run before any named element is
            // touched.
            InitializeComponent();
        }
    }
}

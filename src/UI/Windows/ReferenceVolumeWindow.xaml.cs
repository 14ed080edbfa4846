/*
 * Code-behind for a dialog built on MasterAssignBasedDialog that only loads its XAML-defined
 * layout.
 */
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using System.Windows.Controls;

namespace AlroVex.SI.UI.Windows
{
    public partial class ReferenceVolumeWindow : MasterAssignBasedDialog
    {
        public ReferenceVolumeWindow()
        {
            InitializeComponent();
        }
    }
}

using System.Windows.Controls;

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// Interaction logic for WizardProgressBar.xaml
    /// </summary>
    public partial class WizardProgressBar : UserControl
    {

        /// <summary>
        /// Builds the layout from the XAML; this class has no logic of its own.
        /// </summary>
        public WizardProgressBar()
        {
          InitializeComponent();
        }
    }
}

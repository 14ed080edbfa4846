/*
 * Code-behind for a dialog derived from MasterSiteBasedDialog that translates its controls, shows
 * or hides a tips border from a toggle button, and resizes the template's root grid columns once
 * loaded.
 */
#region Using directives

using System.Windows;
using System.Windows.Controls;

using AlroVex.SI.UI.Controls;

#endregion

namespace AlroVex.SI.UI.Windows
{
    /// <summary>
    /// Dialog to input intersection properties.
    /// </summary>

    public partial class SitePropertiesDialog : MasterSiteBasedDialog
    {
        #region Constructor

        public SitePropertiesDialog()
        {
            // Runs before InitializeComponent, so the XAML-defined named controls do not exist yet
            // at this point.
            this.TranslateControls();
            this.InitializeComponent();
        }

        #endregion

        #region Event handlers

        private void togglebuttontips1_Checked(object sender, RoutedEventArgs e)
        {
            this.dialogtips1_bd.Visibility = Visibility.Visible;
        }

        private void togglebuttontips1_Unchecked(object sender, RoutedEventArgs e)
        {
            // Hidden keeps the border's layout space, so the dialog layout does not shift when
            // tips are turned off.
            this.dialogtips1_bd.Visibility = Visibility.Hidden;
        }

        private void dialog_Loaded(object sender, RoutedEventArgs e)
        {
            // The applied template must contain a Grid named rootGrid with at least two column
            // definitions.
            var rootGrid = Template.FindName("rootGrid", this) as Grid;
            // The first column takes all remaining width and the second stays a fixed 5 pixels.
            rootGrid.ColumnDefinitions[0].Width = new GridLength(1.0, GridUnitType.Star);
            rootGrid.ColumnDefinitions[1].Width = new GridLength(5.0, GridUnitType.Pixel);
        }

        #endregion
    }
}

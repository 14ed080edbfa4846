/*
 * Edits project properties by binding the main grid to the current project of the inherited
 * project context, and binds it again each time that context changes. Validation accepts every
 * change. A toggle button shows or hides a tips panel.
 */
using System.Windows;
using System.Windows.Controls;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Resources;

namespace AlroVex.SI.UI.Windows
{
    public partial class ProjectPropertiesDialog : MasterSIProjectDBBasedDialog
    {
        public ProjectPropertiesDialog()
        {
            InitializeComponent();
        }

        protected override bool DoValidateChanges()
        {
            return true;
        }

        protected override void ProjectContextPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.ProjectContextPropertyChanged(args);

            // The base handler runs first, and then the grid is pointed at the project that is now
            // current.
            gridMain.DataContext = ProjectContext.CurrentProject;
        }

        private void togglebuttontips1_Checked(object sender, RoutedEventArgs e)
        {
            dialogtips1_bd.Visibility = Visibility.Visible;
        }

        private void togglebuttontips1_Unchecked(object sender, RoutedEventArgs e)
        {
            // Hidden keeps the panel's layout space, so the surrounding layout does not shift when
            // the tips are toggled.
            dialogtips1_bd.Visibility = Visibility.Hidden;
        }

        private void dialog_Loaded(object sender, RoutedEventArgs e)
        {
            // The template must contain a Grid named rootGrid with at least two columns; otherwise
            // the cast or the column indexing throws.
            Grid rootGrid = (Grid)Template.FindName("rootGrid", this);
            // The first column takes all the remaining width, and the second is fixed at 5 pixels.
            rootGrid.ColumnDefinitions[0].Width = new GridLength(1, GridUnitType.Star);
            rootGrid.ColumnDefinitions[1].Width = new GridLength(5, GridUnitType.Pixel);
        }
    }
}

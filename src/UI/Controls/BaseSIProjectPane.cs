/*
 * A WPF Grid base for project panes that carries two dependency properties, Project and
 * MainWindow, which can be set from code or by binding. Each property's static change callback
 * forwards to a protected virtual hook, so subclasses react to new values by overriding it. The
 * base hooks do nothing. The class also raises PropertyChanged for ordinary properties and shows
 * licensing warnings.
 */
using AlroVex.SI.Data;
using AlroVex.SI.UI.Windows;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;


namespace AlroVex.SI.UI.Controls
{
    public class BaseSIProjectPane: Grid, INotifyPropertyChanged
    {

        #region Properties

        public static DependencyProperty ProjectProperty =
            DependencyProperty.Register("Project",
                typeof(Project), typeof(BaseSIProjectPane),
                new UIPropertyMetadata(null, new PropertyChangedCallback(ProjectPropertyChanged)));

        public Project Project
        {
            get { return (Project)GetValue(ProjectProperty); }
            set { SetValue(ProjectProperty, value); }
        }

        /// <summary>
        /// WPF calls this static callback with the pane whose value changed, and the `as` cast
        /// routes it to that instance's overridable hook.
        /// </summary>
        private static void ProjectPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            (obj as BaseSIProjectPane).ProjectPropertyChanged(e);
        }

        protected virtual void ProjectPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
        }

        public static DependencyProperty MainWindowProperty =
            DependencyProperty.Register("MainWindow",
                typeof(MainWindow), typeof(BaseSIProjectPane),
                new UIPropertyMetadata(null, new PropertyChangedCallback(MainWindowPropertyChanged)));

        public MainWindow MainWindow
        {
            get { return (MainWindow)GetValue(MainWindowProperty); }
            set { SetValue(MainWindowProperty, value); }
        }

        private static void MainWindowPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            (obj as BaseSIProjectPane).MainWindowPropertyChanged(e);
        }

        protected virtual void MainWindowPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
        }

        protected void showLicensingWarningMessage(string msg)
        {
            // The caption is looked up by resource key through this element's resource tree, so it
            // is null if the key is missing or the resource is not a string.
            MessageBox.Show(msg, TryFindResource("msgboxtextLicensingWarningCaption") as string, MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        #endregion


        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Subclasses pass the name of a changed non-dependency property so bound views re-read it.
        /// </summary>
        protected virtual void SendPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

    }
}

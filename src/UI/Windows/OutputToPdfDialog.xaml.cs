using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Windows
{
    /// <summary>
    /// Writes PDF files of the chosen open report tabs of the main window (one file each, or one
    /// combined file) to the destination folder of the user options.
    /// </summary>
    public partial class OutputToPdfDialog : GeneralPurposeModelDialog
    {
        /// <summary>
        /// An open tab offered for output and whether it is chosen.
        /// </summary>
        public class PdfTabItem
        {
            public TabItemBase Tab { get; set; }
            public string Name => Tab.FullTabName;
            public bool IsSelected { get; set; } = true;
        }

        public static readonly DependencyProperty IsCombinedProperty = DependencyProperty.Register("IsCombined", typeof(bool), typeof(OutputToPdfDialog));
        public bool IsCombined { get { return (bool)GetValue(IsCombinedProperty); } set { SetValue(IsCombinedProperty, value); } }

        /// <summary>
        /// The open tabs that show a document and that the licence does not restrict.
        /// </summary>
        public List<PdfTabItem> TabItemsSource { get; }

        public UserSettings.Option UserOptions => UserSettingsManager.UserOptions;

        /// <summary>
        /// True when no open tab can be written to PDF.
        /// </summary>
        public bool IsAllTabItemsEmpty => !TabItemsSource.Any();

        public OutputToPdfDialog(MainWindow mainWindow)
        {
            List<TabItemBase> restrictedTabItems = mainWindow.restrictedNetworkTabItems();
            TabItemsSource = mainWindow.TabControlManager.AllTabManagers
                .SelectMany(t => t.AllTabItems)
                .Where(t => !restrictedTabItems.Contains(t) && t.DocumentViewer?.Document != null)
                .Select(t => new PdfTabItem { Tab = t })
                .ToList();
            InitializeComponent();
        }

        private void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var tabs = TabItemsSource.Where(t => t.IsSelected).Select(t => t.Tab).ToList();
            string path = UserOptions.OutputPdfDestinationPath;

            if (!tabs.Any())
            {
                MessageBox.Show(TryFindResource("dialogOutputNoSelectionErrorText") as string, TryFindResource("dialogOutputNoSelectionErrorCaption") as string, MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            if (string.IsNullOrEmpty(path) || !Directory.Exists(path))
            {
                MessageBox.Show("The destination folder does not exist.", TryFindResource("msgboxtextErrorCaption") as string, MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            // A cancelled file name conflict keeps the dialog open.
            if (PDFHelper.CreatePDFsFromTabItems(tabs, path, IsCombined, this))
            {
                UserSettingsManager.UserSetting.IsModified = true;
                DialogResult = true;
            }
        }

        private void commandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}

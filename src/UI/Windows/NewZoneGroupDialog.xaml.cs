/*
 * Creates a new volume bin, with a chosen number of zones, inside an assign bin folder. On load it
 * proposes a name from existing bin names, gets an ID that no bin already uses, and fills the
 * folder list, adding a folder to the project when it has none. Validation only requires a
 * selected folder. Acceptance then builds the bin, adds its zones, names it and refreshes its trip
 * matrix zones before the base acceptance runs.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Mapping;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;

namespace AlroVex.SI.UI.Windows
{
    public partial class NewZoneGroupDialog : MasterAssignBasedDialog
    {
        /// <summary>
        /// Number of zones added to the new bin on acceptance; the constructor starts it at 2.
        /// </summary>
        public static DependencyProperty NumberZonesProperty =
            DependencyProperty.Register("NumberZones",
            typeof(int), typeof(NewZoneGroupDialog), new PropertyMetadata(null));

        /// <summary>
        /// Stays null until acceptance, when CreateNewZoneGroup stores the bin it built here.
        /// </summary>
        public static DependencyProperty NewVolumeBinProperty =
            DependencyProperty.Register("NewVolumeBin",
            typeof(AssignVolumeBin), typeof(NewZoneGroupDialog), new PropertyMetadata(null));

        public static DependencyProperty NameTextProperty =
            DependencyProperty.Register("NameText",
            typeof(string), typeof(NewZoneGroupDialog), new PropertyMetadata(null));

        public static DependencyProperty IDTextProperty =
            DependencyProperty.Register("IDText",
            typeof(string), typeof(NewZoneGroupDialog), new PropertyMetadata(null));

        public static DependencyProperty AssignVolumeBinFoldersProperty =
           DependencyProperty.Register("AssignVolumeBinFolders",
           typeof(ObservableCollection<AssignVolumeBinFolder>), typeof(NewZoneGroupDialog), new PropertyMetadata(null));

        /// <summary>
        /// Folder that receives the new bin; DoValidateChanges rejects the dialog while this is
        /// null.
        /// </summary>
        public static DependencyProperty SelectedAssignBinFolderProperty =
           DependencyProperty.Register("SelectedAssignBinFolder",
           typeof(AssignVolumeBinFolder), typeof(NewZoneGroupDialog), new PropertyMetadata(null));

        [DllImport("user32.dll")]
        internal static extern int SetWindowLong(IntPtr hwnd, int index, int value);

        [DllImport("user32.dll")]
        internal static extern int GetWindowLong(IntPtr hwnd, int index);

        public int NumberZones
        {
            get => (int)GetValue(NumberZonesProperty);
            set => SetValue(NumberZonesProperty, value);
        }
        
        public AssignVolumeBin NewVolumeBin
        {    
            get => (AssignVolumeBin)GetValue(NewVolumeBinProperty);
            set => SetValue(NewVolumeBinProperty, value);
        }

        public string NameText
        {
            get => (string)GetValue(NameTextProperty);
            set => SetValue(NameTextProperty, value);
        }

        public string IDText
        {
            get => (string)GetValue(IDTextProperty);
            set => SetValue(IDTextProperty, value);
        }

        public ObservableCollection<AssignVolumeBinFolder> AssignVolumeBinFolders
        {
            get => (ObservableCollection<AssignVolumeBinFolder>)GetValue(AssignVolumeBinFoldersProperty);
            set => SetValue(AssignVolumeBinFoldersProperty, value);
        }

        public AssignVolumeBinFolder SelectedAssignBinFolder
        {
            get => (AssignVolumeBinFolder)GetValue(SelectedAssignBinFolderProperty);
            set => SetValue(SelectedAssignBinFolderProperty, value);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public NewZoneGroupDialog()
        {
            // Hides the apply and process buttons, leaving acceptance as the only way to create
            // the bin.
            ShowApplyButton = false;
            ShowProcessButton = false;
            // Set before InitializeComponent, so the value is in place when the XAML is loaded.
            NumberZones = 2;
            InitializeComponent();
        }

        protected override bool DoValidateChanges()
        {
            if (SelectedAssignBinFolder != null)
                return true;

            ShowErrorMessage("The Assign Bin Folder selection cannot be empty.");
            return false;          
        }

        protected override void DoAcceptChanges()
        {
            // CreateNewZoneGroup must run first because it sets NewVolumeBin, which the next line
            // dereferences.
            CreateNewZoneGroup();
            NewVolumeBin.UpdateTripMatrixZones();
            base.DoAcceptChanges();
        }

        private void CreateNewZoneGroup()
        {
            // The model is chosen by the signature in the user options and handed to the folder
            // when it creates the bin.
            var model = SIResourceManager.GetModel(UserSettingsManager.UserOptions.Model_signature);
            AssignVolumeBin volumeBin = SelectedAssignBinFolder.AddNewVolumeBin(model);
                       
            int num = NumberZones;
            string Prefix = SIResourceManager.GetStringResource("stringNewZoneNamePrefix");
            // Adds one zone per count; a count of zero or less leaves the bin without zones.
            for (int i = 0; i < num; i++)
                volumeBin.AddNewZoneWithIDOption(enumSIIDSuffixOptions.IDTextboxOnly);
            NewVolumeBin = volumeBin;
            // The name comes from NameText, which the load handler filled and the user may have
            // edited.
            volumeBin.Name = NameText;
        }

        private void ShowWarningMessage(string msg)
        {
            MessageBox.Show(Application.Current.MainWindow, msg, TryFindResource("msgboxtextWarningCaption") as string, MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        private void ShowErrorMessage(string msg)
        {
            MessageBox.Show(Application.Current.MainWindow, msg, TryFindResource("msgboxtextErrorCaption") as string, MessageBoxButton.OK, MessageBoxImage.Error);
        }


        private void dialog_Loaded(object sender, RoutedEventArgs e)
        {
            // Proposes a name one past the highest number found after the prefix. With prefix P
            // and bins named "P3", "p7" and "Px", the case-insensitive match takes all three. "Px"
            // does not parse and is ignored, so the highest number is 7 and the proposed name is
            // "P8". With no matches the result is "P1".
            string namePrefix = SIResourceManager.GetStringResource("stringNewVolumeBinAssignNamePrefix");
            string newName = namePrefix;
            int volumeBinCount = 0;
            // Searches bins in every folder and skips null entries, so numbering continues across
            // folders.
            foreach (string name in Project.AssignVolumeBinFolders.SelectMany(bf => bf.VolumeBins
                .Where(n => n != null && n.Name.StartsWith(namePrefix, StringComparison.OrdinalIgnoreCase))
                .Select(n => n.Name.Substring(namePrefix.Length))))
            {
                // Only suffixes that parse as integers count toward the highest number.
                if (int.TryParse(name, out int num))
                    volumeBinCount = num > volumeBinCount ? num : volumeBinCount;
            }
            newName += (volumeBinCount + 1).ToString();
            // The ID is made unique against the IDs of every bin in every folder.
            string newID = Project.GetNewUniqueName("", Project.AssignVolumeBinFolders.SelectMany(bf => bf.VolumeBins.Select(b => b.ID)));
            NameText = newName;
            IDText = newID;

            if (Project.HasAssignVolumeBinFolders)
            {
                // Copies the project's folders into a new collection for binding and preselects
                // the first one, so validation passes unless the user clears the selection.
                AssignVolumeBinFolders = new ObservableCollection<AssignVolumeBinFolder>(Project.AssignVolumeBinFolders);
                SelectedAssignBinFolder = AssignVolumeBinFolders.FirstOrDefault();
            }
            else
            {
                // With no folders in the project, one is created and preselected so that the
                // dialog can still be accepted, and the user is told about the new folder.
                AssignVolumeBinFolder folder = Project.AddNewAssignVolumeBinFolder(null);
                ObservableCollection<AssignVolumeBinFolder> folders = new ObservableCollection<AssignVolumeBinFolder>();
                folders.Add(folder);
                AssignVolumeBinFolders = folders;

                SelectedAssignBinFolder = AssignVolumeBinFolders.FirstOrDefault();
                ShowWarningMessage("A new Assign Volume Bin Folder has been created under the Volume Store Riboon.");
            }
        }
    }
}

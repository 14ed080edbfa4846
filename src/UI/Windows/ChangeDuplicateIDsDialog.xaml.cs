/*
 * Lets the user review and edit the IDs of a project's objects before they are applied. The
 * constructor fills AllIDs and CurrentIDs from two calls to the project's GetAllIDs. It then
 * enables a tab for each object kind that has entries and turns each entry into an IDInfo row.
 * Every row is hooked through the collection's change event: an edit to NewID updates CurrentIDs
 * and re-runs CheckDuplicates, and a change to IsDuplicate refreshes the visible grid. OK copies
 * each row's NewID into AllIDs, while the other commands only record a result and close.
 */
using AlroVex.SI.Data;
using AlroVex.SI.UI.Extension;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace AlroVex.SI.UI.Windows
{
    /// <summary>
    /// Interaction logic for ChangeDuplicateIDsDialog.xaml
    /// </summary>
    public partial class ChangeDuplicateIDsDialog : Controls.GeneralPurposeModelDialog
    {
        /// <summary>
        /// Rows shown in the grids, one per AllIDs entry, built by GetIDInfo, which also hooks each
        /// row's PropertyChanged.
        /// </summary>
        public ObservableCollection<IDInfo> idCollection;
        /// <summary>
        /// Object-to-ID map taken from the project; the OK command overwrites its values with the
        /// edited IDs, only for keys already present.
        /// </summary>
        public Dictionary<object, string> AllIDs;
        /// <summary>
        /// Map kept in step with edits as they happen: UpdateCurrentIDs sets the entry for a row's
        /// Source whenever that row's NewID changes.
        /// </summary>
        public Dictionary<object, string> CurrentIDs;
        private Project idProject;

        public bool TargetCurrent
        {
            get { return (bool)GetValue(TargetCurrentProperty); }
            set { SetValue(TargetCurrentProperty, value); }
        }

        public static readonly DependencyProperty TargetCurrentProperty = DependencyProperty.Register(nameof(TargetCurrent),
                                                                                                       typeof(bool),
                                                                                                       typeof(ChangeDuplicateIDsDialog),
                                                                                                       new PropertyMetadata(false));

        public Visibility DuplicatesExist
        {
            get { return (Visibility)GetValue(DuplicatesExistProperty); }
            set { SetValue(DuplicatesExistProperty, value); }
        }

        /// <summary>
        /// Registered with Hidden as the default, so anything bound to it stays hidden until the
        /// value is set to Visible.
        /// </summary>
        public static readonly DependencyProperty DuplicatesExistProperty = DependencyProperty.Register(nameof(DuplicatesExist),
                                                                                                        typeof(Visibility),
                                                                                                        typeof(ChangeDuplicateIDsDialog),
                                                                                                        new PropertyMetadata(Visibility.Hidden));

   
        public Visibility IconVisibility
        {
            get { return (Visibility)GetValue(IconVisibilityProperty); }
            set { SetValue(IconVisibilityProperty, value); }
        }

        /// <summary>
        /// Also Hidden by default, so a bound icon shows only after the value is set to Visible.
        /// </summary>
        public static readonly DependencyProperty IconVisibilityProperty = DependencyProperty.Register(nameof(IconVisibility),
                                                                                                        typeof(Visibility),
                                                                                                        typeof(ChangeDuplicateIDsDialog),
                                                                                                        new PropertyMetadata(Visibility.Hidden));


        /// <summary>
        /// Order matters here: AllIDs must be loaded before SetTabsEnabled and GetIDInfo read it,
        /// and the rows must exist before SetWasDuplicate and CheckDuplicates are given them.
        /// </summary>
        public ChangeDuplicateIDsDialog(Project project)
        {
            InitializeComponent();
                   
            idProject = project;
            // The two dictionaries come from separate GetAllIDs calls; edits reach CurrentIDs at
            // once but reach AllIDs only when OK runs.
            AllIDs = project.GetAllIDs();
            CurrentIDs = project.GetAllIDs();

            SetTabsEnabled();

            idCollection = GetIDInfo(AllIDs);
            SetWasDuplicate(idCollection);
            CheckDuplicates();
        }

        /// <summary>
        /// A tab is enabled when at least one key in AllIDs has the matching runtime type; for
        /// example, a project with sites but no routes enables the site tab and disables the route
        /// tab.
        /// </summary>
        private void SetTabsEnabled()
        {
            tabItemSiteGrid.IsEnabled       = AllIDs.Keys.OfType<Site>().Count() > 0;
            tabItemNetworkGrid.IsEnabled    = AllIDs.Keys.OfType<Network>().Count() > 0;
            tabItemRouteGrid.IsEnabled      = AllIDs.Keys.OfType<Route>().Count() > 0;
            tabItemSiteBinGrid.IsEnabled    = AllIDs.Keys.OfType<SiteVolumeBin>().Count() > 0;
            tabItemAssignBinGrid.IsEnabled  = AllIDs.Keys.OfType<AssignVolumeBin>().Count() > 0;
            tabItemAssignZoneGrid.IsEnabled = AllIDs.Keys.OfType<AssignZone>().Count() > 0;
        }

        /// <summary>
        /// Subscribes added rows to OnPropertyChanged and unsubscribes removed ones, so every row
        /// in the collection reports its edits to the dialog.
        /// </summary>
        private void IdCollection_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null) { foreach (IDInfo item in e.NewItems) item.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged); }
            if (e.OldItems != null) { foreach (IDInfo item in e.OldItems) item.PropertyChanged -= new PropertyChangedEventHandler(OnPropertyChanged); }
        }

        /// <summary>
        /// Property names are compared as literal strings. A NewID edit updates CurrentIDs before
        /// CheckDuplicates runs, so the check is made after the new value is stored. An IsDuplicate
        /// change instead redraws the grid.
        /// </summary>
        private void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "NewID")
            {
                UpdateCurrentIDs(sender as IDInfo);
                CheckDuplicates();
            }
            else if (e.PropertyName == "IsDuplicate")
            {
                RefreshGrids();
            }
        }

        private void UpdateCurrentIDs(IDInfo changedIDInfo)
        {
            // The indexer assignment replaces the value for an existing Source and adds an entry
            // if Source is not yet a key.
            CurrentIDs[changedIDInfo.Source] = changedIDInfo.NewID;
        }

        private void RefreshGrids()
        {
            // The break makes the loop run at most once, so it acts as a check that some tab is
            // selected; with no selection (index -1) nothing is refreshed.
            while (tabControl.SelectedIndex != -1)
            {
                var item = tabControl.SelectedItem;
                // Looks up a DataGrid named idGrid under the tab control through the UI extension
                // method, then refreshes it and re-runs its layout.
                DataGrid currentGrid = tabControl.FindChild<DataGrid>("idGrid");
                currentGrid.Refresh();
                currentGrid.UpdateLayout();
                break;
            }
        }

        /// <summary>
        /// Builds one IDInfo per dictionary entry, reading type label, folder label, name and
        /// current ID from the key object, and taking NewID from the dictionary value.
        /// </summary>
        public ObservableCollection<IDInfo> GetIDInfo(Dictionary<Object, string> newIDs)
        {
            var idCollection = new ObservableCollection<IDInfo>();
            // The handler is attached before any Add, so each row gets its PropertyChanged
            // subscription as it is added.
            idCollection.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(IdCollection_CollectionChanged);
      
            foreach (var id in newIDs)
            {
                // These stay empty for key types the switch does not match, but NewID and Source
                // are still filled for such rows.
                string idType = "",
                       idFolder = "",
                       idName = "",
                       oldID = "",
                       newID = id.Value;
                Object source = id.Key;

                // Matches on the key's runtime type; for example, a Site named Main in a folder
                // named North yields IDType Sites, Folder "Sites - North", Name Main and OldID
                // from its Intersectionid.
                switch (id.Key)
                {
                    case Network network:
                    {
                        idType = "Networks";
                        idFolder = "Networks - " + network.NetworkFolder.Name;
                        idName = network.Name;
                        oldID = network.NetworkID;
                        break;
                    }

                    case Site site:
                    {
                        idType = "Sites";
                        idFolder = "Sites - " + site.SiteFolder.Name;
                        idName = site.Name;
                        oldID = site.Intersectionid;
                        break;
                    }

                    case Route route:
                    {
                        idType = "Network Routes";
                        idFolder = "Network Routes - " + route.Network.Name;
                        idName = route.Name;
                        oldID = route.RouteID;
                        break;
                    }

                    case AssignScheme assignScheme:
                    {
                        idType = "Assign Schemes";
                        idFolder = "Assign Schemes - " + assignScheme.Network.Name;
                        idName = assignScheme.Name;
                        oldID = assignScheme.ID;
                        break;
                    }
         
                    case SiteVolumeBin siteVolumeBin:
                    {
                        idType = "Site Volume Bins";
                        idFolder = "Site Volume Bins - " + siteVolumeBin.VolumeBinFolder.Name;
                        idName = siteVolumeBin.Name;
                        oldID = siteVolumeBin.ID;
                        break;
                    }

                    case AssignVolumeBin assignVolumeBin:
                    {
                        idType = "Assign Volume Bins";
                        idFolder = "Assign Volume Bins - " + assignVolumeBin.VolumeBinFolder.Name;
                        idName = assignVolumeBin.Name;
                        oldID = assignVolumeBin.ID;
                        break;
                    }

                    case AssignZone zone:
                    {
                        idType = "Assign Zones";
                        idFolder = "Assign Zones - " + zone.VolumeBin.Name;
                        idName = zone.Name;
                        oldID = zone.ID;
                        break;
                    }
                    
                    default:
                        break;
                }

                // NewID is set before the row joins the collection and before its PropertyChanged
                // is hooked, so building the rows never calls UpdateCurrentIDs.
                IDInfo iDInfo = new IDInfo()
                {
                    IDType = idType,
                    Folder = idFolder,
                    Name = idName,
                    OldID = oldID,
                    NewID = newID,
                    Source = source
                };

                idCollection.Add(iDInfo);
            }
      
            return idCollection;
        }

        private void commandOK_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Each row's NewID is written to AllIDs only where its Source is already a key, so no
            // new entries are added; the result is then reported as YES.
            if (idCollection.Count > 0)
            {
                foreach (var idInfo in idCollection)
                {
                    if (AllIDs.ContainsKey(idInfo.Source)) AllIDs[idInfo.Source] = idInfo.NewID;
                }
            }

            buttonClicked = DlgResults.YES;
            Close();
        }

        private void commandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            buttonClicked = DlgResults.CANCEL;
            Close();
        }

        /// <summary>
        /// Yes, No and Cancel only record the result and close, leaving AllIDs as it was.
        /// </summary>
        private void commandYes_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            buttonClicked = DlgResults.YES;
            Close();
        }

        private void commandNo_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            buttonClicked = DlgResults.NO;
            Close();
        }

        /// <summary>
        /// Returns false for anything that is not an IDInfo, so the predicate can be applied to
        /// items of any type.
        /// </summary>
        private static bool WasDuplicate(object item)
        {
            var idInfo = item as IDInfo;
            if (idInfo == null) return false;
            return idInfo.WasDuplicate;
        }

        /// <summary>
        /// Depends on the exact IDType text set in GetIDInfo; changing the "Sites" label there
        /// would make this return false for every site row.
        /// </summary>
        private static bool IsSite(object item)
        {
            var idInfo = item as IDInfo;
            if (idInfo == null) return false;
            return idInfo.IDType == "Sites";
        }

        /// <summary>
        /// Same rule for network rows, matching the "Networks" label set in GetIDInfo.
        /// </summary>
        private static bool IsNetwork(object item)
        {
            var idInfo = item as IDInfo;
            if (idInfo == null) return false;
            return idInfo.IDType == "Networks";
        }
    }
}

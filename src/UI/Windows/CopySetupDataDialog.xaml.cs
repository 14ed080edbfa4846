/*
 * Copies movement-class settings and leg geometry from a chosen source site or volume bin onto the
 * dialog's target volume bin. Setting Site or SiteVolumeBin decides whether the source project is
 * the target's own project (option 0) or another project file (option 1). A change of
 * ProjectSourceOptions sets SourceProject, which in turn rebuilds SourceSites and SourceVolumes
 * and resets both combo boxes to their first entry. Another project is read from a temporary copy
 * of the picked file and stays open in _otherSIProjectDB until a new file replaces it or the
 * window closes. On OK, the radio button and whichever target property is set choose the copy
 * routine.
 */
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Win32;

namespace AlroVex.SI.UI.Windows
{
    public partial class CopySetupDataDialog
    {
        /// <summary>
        /// A new Site or SiteVolumeBin value runs the matching change method, which picks the
        /// source project for that target.
        /// </summary>
        public static DependencyProperty SiteProperty = DependencyProperty.Register("Site", typeof(Site), typeof(CopySetupDataDialog),
                                                new PropertyMetadata((s, e) => ((CopySetupDataDialog)s).SitePropertyChanged(e)));
        public static DependencyProperty SiteVolumeBinProperty = DependencyProperty.Register("SiteVolumeBin", typeof(SiteVolumeBin), typeof(CopySetupDataDialog),
                                                new PropertyMetadata((s, e) => ((CopySetupDataDialog)s).SiteVolumeBinPropertyChanged(e)));

        /// <summary>
        /// Option 0 means the target's own project and option 1 another project file. The default
        /// is 0, so setting 0 again raises no change callback.
        /// </summary>
        public static DependencyProperty ProjectSourceOptionsProperty = DependencyProperty.Register("ProjectSourceOptions", typeof(int), typeof(CopySetupDataDialog),
                                                new PropertyMetadata(0, (s, e) => ((CopySetupDataDialog)s).ProjectSourceOptionsPropertyChanged(e)));
        public static DependencyProperty TypeSourceOptionsProperty = DependencyProperty.Register("TypeSourceOptions", typeof(int), typeof(CopySetupDataDialog),
                                                new PropertyMetadata(0, (s, e) => ((CopySetupDataDialog)s).TypeSourceOptionsPropertyChanged(e)));
        public static DependencyProperty SourceProjectProperty = DependencyProperty.Register("SourceProject", typeof(Project), typeof(CopySetupDataDialog),
                                                new PropertyMetadata(null, (s, e) => ((CopySetupDataDialog)s).SourceProjectPropertyChanged(e)));
        /// <summary>
        /// Candidate sources for the combo boxes, set only by SourceProjectPropertyChanged and
        /// cleared when there is no source project.
        /// </summary>
        public static DependencyProperty SourceSitesProperty = DependencyProperty.Register("SourceSites", typeof(IEnumerable<Site>), typeof(CopySetupDataDialog),
                                                new PropertyMetadata(null));
        public static DependencyProperty SourceVolumesProperty = DependencyProperty.Register("SourceVolumes", typeof(IEnumerable<SiteVolumeBin>), typeof(CopySetupDataDialog),
                                                new PropertyMetadata(null));

        public Site Site
        {
            get { return (Site)GetValue(SiteProperty); }
            set { SetValue(SiteProperty, value); }
        }

        public SiteVolumeBin SiteVolumeBin
        {
            get { return (SiteVolumeBin)GetValue(SiteVolumeBinProperty); }
            set { SetValue(SiteVolumeBinProperty, value); }
        }

        public int ProjectSourceOptions
        {
            get { return (int)GetValue(ProjectSourceOptionsProperty); }
            set { SetValue(ProjectSourceOptionsProperty, value); }
        }

        public int TypeSourceOptions
        {
            get { return (int)GetValue(TypeSourceOptionsProperty); }
            set { SetValue(TypeSourceOptionsProperty, value); }
        }

        public Project SourceProject
        {
            get { return (Project)GetValue(SourceProjectProperty); }
            set { SetValue(SourceProjectProperty, value); }
        }

        public IEnumerable<Site> SourceSites
        {
            get { return (IEnumerable<Site>)GetValue(SourceSitesProperty); }
            set { SetValue(SourceSitesProperty, value); }
        }

        public IEnumerable<SiteVolumeBin> SourceVolumes
        {
            get { return (IEnumerable<SiteVolumeBin>)GetValue(SourceVolumesProperty); }
            set { SetValue(SourceVolumesProperty, value); }
        }

        public static DependencyProperty IsImportGeometryApproachCheckBoxBlockProperty = DependencyProperty.Register("IsImportGeometryApproachCheckBoxBlock", typeof(bool), typeof(CopySetupDataDialog),
                                                new PropertyMetadata(null));

        public bool IsImportGeometryApproachCheckBoxBlock
        {
            get { return (bool)GetValue(IsImportGeometryApproachCheckBoxBlockProperty); }
            set { SetValue(IsImportGeometryApproachCheckBoxBlockProperty, value); }
        }

        /// <summary>
        /// The other project, opened from the temp copy. It is non-null only between a successful
        /// OpenOtherProjectDB and CloseOtherProjectDB.
        /// </summary>
        private SIProjectDB _otherSIProjectDB;
        /// <summary>
        /// Path the user picked, written onto the opened project as its original file path.
        /// </summary>
        private string _otherProjectFile;
        /// <summary>
        /// Temp copy that is actually opened, deleted when the project closes or the open fails.
        /// </summary>
        private string _tempFileName;
        /// <summary>
        /// True while the Site or SiteVolumeBin callbacks adjust ProjectSourceOptions, so a switch
        /// to option 1 made there does not show a file dialog.
        /// </summary>
        private bool _isInitialisingProjectSource = false;

        public CopySetupDataDialog()
        {
            InitializeComponent();
        }

        protected virtual void SitePropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            if (Site != null && Site.Project != null)
            {
                try
                {
                    _isInitialisingProjectSource = true;
                    // Counts every site plus every volume bin in the project, the target included.
                    // A total above one means some other source exists locally. For example, one
                    // site and no bins gives 1, so the option switches to another project.
                    if (Site.Project.AllSites.Count() + Site.Project.SiteVolumeBinFolders.SelectMany(f => f.SortedVolumeBins).Count() > 1)
                    {
                        // If the option is already 0, assigning 0 raises no callback, so
                        // SourceProject is set here directly; otherwise the change to 0 runs
                        // ProjectSourceOptionsPropertyChanged.
                        if (ProjectSourceOptions == 0)
                            SourceProject = Site.Project;
                        else
                            ProjectSourceOptions = 0;
                    }
                    else
                        ProjectSourceOptions = 1;
                }
                finally
                {
                    // Reset in finally, so an exception above cannot leave later user changes of
                    // the option unable to open the file dialog.
                    _isInitialisingProjectSource = false;
                }
            }
        }

        protected virtual void SiteVolumeBinPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            if (SiteVolumeBin != null && SiteVolumeBin.VolumeBinFolder.Project != null)
            {
                try
                {
                    _isInitialisingProjectSource = true;
                    // Same count as for Site, taken over the bin folders and site folders of the
                    // bin's project.
                    if (SiteVolumeBin.VolumeBinFolder.Project.SortedSiteVolumeBinFolders.SelectMany(f => f.SortedVolumeBins).Count() +
                        SiteVolumeBin.VolumeBinFolder.Project.SiteFolders.SelectMany(f => f.Sites).Count() > 1)
                    {
                        if (ProjectSourceOptions == 0)
                            SourceProject = SiteVolumeBin.VolumeBinFolder.Project;
                        else
                            ProjectSourceOptions = 0;
                    }
                    else
                        ProjectSourceOptions = 1;
                }
                finally
                {
                    _isInitialisingProjectSource = false;
                }
            }
        }

        /// <summary>
        /// Option 0 takes the target bin's project. Option 1 takes the other opened project.
        /// </summary>
        protected virtual void ProjectSourceOptionsPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            if (ProjectSourceOptions == 0)
                SourceProject = SiteVolumeBin == null ? null : SiteVolumeBin.VolumeBinFolder.Project;
            else
            {
                // A file is requested only for a change the user makes: not during target
                // initialisation, not once the dialog has a result, and not while another project
                // is already open.
                if (_isInitialisingProjectSource == false && DialogResult == null && _otherSIProjectDB == null)
                    OpenOtherProjectDB();
                // If the file dialog is cancelled or the open fails, this is null and both source
                // lists are cleared.
                SourceProject = _otherSIProjectDB == null ? null : _otherSIProjectDB.CurrentProject;
            }
        }

        protected virtual void TypeSourceOptionsPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
        }

        protected virtual void SourceProjectPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            if (SourceProject != null)
            {
                // When the source is the target's own project, the target site and bin are
                // filtered out so neither can be chosen as its own source.
                if (Site != null && Site.Project == SourceProject)
                {
                    SourceSites = SourceProject.SortedInputCompatibleSites.Where(s => s != Site);
                    SourceVolumes = SourceProject.SortedInputCompatibleSiteVolumeBins.Where(b => b != SiteVolumeBin);
                }
                else if (SiteVolumeBin != null && SiteVolumeBin.VolumeBinFolder.Project == SourceProject)
                {
                    SourceSites = SourceProject.SortedInputCompatibleSites.Where(s => s != Site);
                    SourceVolumes = SourceProject.SortedInputCompatibleSiteVolumeBins.Where(b => b != SiteVolumeBin);
                }
                else
                {
                    SourceSites = SourceProject.SortedInputCompatibleSites;
                    SourceVolumes = SourceProject.SortedInputCompatibleSiteVolumeBins;
                }
                // Preselects the first entry after each list is replaced.
                comboboxSites.SelectedIndex = 0;
                comboboxVolumes.SelectedIndex = 0;
            }
            else
            {
                SourceSites = null;
                SourceVolumes = null;
            }
        }

        /// <summary>
        /// A previously opened project is closed only after the user confirms a new file, so
        /// cancelling keeps the current one open.
        /// </summary>
        private void OpenOtherProjectDB()
        {
            var openfileDialog = new OpenFileDialog();
            openfileDialog.Multiselect = false;
            openfileDialog.Filter = Application.Current.TryFindResource("stringSaveFileDialogFilter") as String;
            var result = openfileDialog.ShowDialog();
            if (result == true)
            {
                CloseOtherProjectDB();
                _otherProjectFile = openfileDialog.FileName;
                _tempFileName = TempFilesManager.AllocateTransitoryTempFile();
                try
                {
                    // The copy overwrites any file at the temp path. A read-only attribute carried
                    // over from the picked file is then cleared on the copy.
                    File.Copy(_otherProjectFile, _tempFileName, true);
                    FileInfo tempFileInfo = new FileInfo(_tempFileName);
                    if (tempFileInfo.IsReadOnly)
                        tempFileInfo.IsReadOnly = false;
                    _otherSIProjectDB = SIProjectDB.OpenSIProjectDB(_tempFileName, false);
                }
                catch (Exception ex)
                {
                    // Any failure deletes the temp copy and shows the message. _otherSIProjectDB
                    // stays null because CloseOtherProjectDB already ran and the open did not
                    // complete.
                    TempFilesManager.DeleteTransitoryTempFile(_tempFileName);
                    MessageBox.Show(this, ex.Message);
                    return;
                }
                // The project was loaded from the temp path, so the user's file path is recorded
                // on it here.
                if(_otherSIProjectDB.CurrentProject != null)
                    _otherSIProjectDB.CurrentProject.OriginalProjectFileFullPath = _otherProjectFile;
            }
        }

        private void CloseOtherProjectDB()
        {
            if (_otherSIProjectDB != null)
            {
                try
                {
                    // Errors from Dispose are swallowed, so the temp file is still deleted and the
                    // field still cleared.
                    _otherSIProjectDB.Dispose();
                }
                catch { }
                TempFilesManager.DeleteTransitoryTempFile(_tempFileName);
                _otherSIProjectDB = null;
            }
        }

        /// <summary>
        /// Shows the file dialog whatever the current option is, then reloads the source lists from
        /// the open project. If the user cancels, the previously opened project is kept.
        /// </summary>
        private void btnBrowse_Click(object sender, RoutedEventArgs e)
        {
            OpenOtherProjectDB();
            SourceProject = _otherSIProjectDB == null ? null : _otherSIProjectDB.CurrentProject;
        }

        private void CopySetupData(Site sourceSite)
        {
        }

        /// <summary>
        /// Copies from a source site onto the target bin. Movement classes are matched by class and
        /// legs by orientation, and then the vehicle movements and pedestrian crossings that exist
        /// are derived from the new geometry.
        /// </summary>
        private void CopySetupDataToBin(Site sourceSite)
        {
            if (chkBoxMovClasses.IsChecked == true)
            {
                var mcs = sourceSite.CurrentVersionMovementClasses;
                foreach (var targetMC in SiteVolumeBin.CurrentVersionVolumeMCs)
                {
                    // A target class with no matching source class is left unchanged. Only user
                    // classes take the source name.
                    Movement_class mc = mcs.FirstOrDefault(mc0 => mc0.MC_class == targetMC.MCClass);
                    if (mc != null)
                    {
                        if (targetMC.IsUserClass)
                            targetMC.Name = mc.Name;
                        targetMC.IsIncluded = mc.Is_included;
                    }
                }
            }
            if (chkBoxLegGeometry.IsChecked == true)
            {
                var legs = sourceSite.Legs;
                foreach (var targetLeg in SiteVolumeBin.VolumeLegs)
                {
                    // A target leg with no source leg in the same orientation gets geometry 0.
                    var leg = legs.FirstOrDefault(i => i.Orientation == targetLeg.Orientation);
                    if(leg !=null)
                        targetLeg.LegGeometry = leg.LegGeometry;
                    else
                        targetLeg.LegGeometry = 0;
                }
                // This loop runs only after every leg geometry is set, because each movement reads
                // the geometry of both its own leg and its destination leg.
                foreach (var volumeLeg in SiteVolumeBin.VolumeLegs)
                {
                    foreach (var mov in volumeLeg.SortedPossibleVolVehODs)
                    {
                        var volumeMovVehOD = SiteVolumeBin.VolumeLegs.FirstOrDefault(l => l.Orientation == mov.Destination);
                        var sourceMovVehOD = sourceSite.SortedMovVehODs.FirstOrDefault(mv => mv.Destination == mov.Destination && mv.Origin == mov.Origin);
                        // Geometry 0 on either leg, 3 on the origin leg or 2 on the destination
                        // leg removes the movement. Origin 1 or 2 with destination 1 or 3 copies
                        // Exists from the source movement with the same origin and destination, or
                        // false if there is none. For example, (2,3) copies and (1,2) gives false.
                        // Any other pair leaves Exists unchanged.
                        switch ((volumeLeg.LegGeometry, volumeMovVehOD.LegGeometry))
                        {
                            case (0, _):
                            case (_, 0):
                            case (3, _):
                            case (_, 2):
                                mov.Exists = false;
                                break;
                            case (1 or 2, 1 or 3):
                                mov.Exists = sourceMovVehOD?.Exists ?? false;
                                break;
                        }
                    }
                    // Pedestrian crossings on a leg exist exactly when that leg's geometry is
                    // non-zero.
                    foreach (var ped in volumeLeg.SortedPossibleVolPeds)
                        ped.Exists = volumeLeg.LegGeometry != 0;
                }
            }
        }

        private void CopySetupData(SiteVolumeBin sourceVolumeBin)
        {
        }

        /// <summary>
        /// Same rules as the site overload, but classes, legs and movements are read from the
        /// source bin.
        /// </summary>
        private void CopySetupDataToBin(SiteVolumeBin sourceVolumeBin)
        {
            if (chkBoxMovClasses.IsChecked == true)
            {
                var mcs = sourceVolumeBin.VolumeMCs;
                foreach (var targetMC in SiteVolumeBin.VolumeMCs)
                {
                    SiteVolumeMC mc = mcs.FirstOrDefault(mc0 => mc0.MCClass == targetMC.MCClass);
                    if (mc != null)
                    {
                        if (targetMC.IsUserClass)
                            targetMC.Name = mc.Name;
                        targetMC.IsIncluded = mc.IsIncluded;
                    }
                }
            }
            if (chkBoxLegGeometry.IsChecked == true)
            {
                var legs = sourceVolumeBin.VolumeLegs;
                foreach (var targetLeg in SiteVolumeBin.VolumeLegs)
                {
                    var leg = legs.FirstOrDefault(i => i.Orientation == targetLeg.Orientation);
                    if (leg != null)
                        targetLeg.LegGeometry = leg.LegGeometry;
                    else
                        targetLeg.LegGeometry = 0;
                }
                foreach (var volumeLeg in SiteVolumeBin.VolumeLegs)
                {
                    foreach (var mov in volumeLeg.SortedPossibleVolVehODs)
                    {
                        var volumeMovVehOD = SiteVolumeBin.VolumeLegs.FirstOrDefault(l => l.Orientation == mov.Destination);
                        var sourceMovVehOD = sourceVolumeBin.SortedPossibleMovVehODs.FirstOrDefault(mv => mv.Destination == mov.Destination && mv.Origin == mov.Origin);
                        switch ((volumeLeg.LegGeometry, volumeMovVehOD.LegGeometry))
                        {
                            case (0, _):
                            case (_, 0):
                            case (3, _):
                            case (_, 2):
                                mov.Exists = false;
                                break;
                            case (1 or 2, 1 or 3):
                                mov.Exists = sourceMovVehOD?.Exists ?? false;
                                break;
                        }
                    }
                    foreach (var ped in volumeLeg.SortedPossibleVolPeds)
                        ped.Exists = volumeLeg.LegGeometry != 0;
                }
            }
        }

        /// <summary>
        /// The radio button decides whether the site list or the volume list supplies the source. A
        /// set Site takes precedence over SiteVolumeBin as the target.
        /// </summary>
        private void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            Site sourceSite = comboboxSites.SelectedItem as Site;
            SiteVolumeBin sourceVolumeBin = comboboxVolumes.SelectedItem as SiteVolumeBin;
            if (sourceSite != null && radioBtnSelectionTypeSite.IsChecked == true)
            {
                if (Site != null)
                    CopySetupData(sourceSite);
                else if (SiteVolumeBin != null)
                    CopySetupDataToBin(sourceSite);
            }
            else if (sourceVolumeBin != null && radioBtnSelectionTypeSite.IsChecked == false)
            {
                if (Site != null)
                    CopySetupData(sourceVolumeBin);
                else if (SiteVolumeBin != null)
                    CopySetupDataToBin(sourceVolumeBin);
            }
            // Without a usable selection nothing is copied, but the dialog still closes with a
            // true result.
            DialogResult = true;
            Close();
        }

        private void commandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            // Runs however the dialog ended, so the other project is closed and its temp copy
            // deleted.
            CloseOtherProjectDB();
        }

        private void dialog_Loaded(object sender, RoutedEventArgs e)
        {
        }
    }
}

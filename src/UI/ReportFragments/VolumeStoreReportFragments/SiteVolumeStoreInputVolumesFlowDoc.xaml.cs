/*
 * Builds a report section that draws a volume bin's input volumes as a site diagram, with a
 * caption for the volume display method and a movement-class table. When the SiteVolumeBin
 * property changes, the change-submitted and display-option handlers move from the old bin to the
 * new one and the content is rebuilt. The content is rebuilt again when that bin submits changes
 * or the volume display options change. Each rebuild replaces the diagram with a new SiteDisplay2
 * bound to a Site built from the bin. Background callers go through the dispatcher so the rebuild
 * runs on the UI thread.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.Data;
using AlroVex.SI.Mapping;
using AlroVex.SI.Resources;
using System.Windows.Threading;
using AlroVex.SI.UI.Reports;

namespace AlroVex.SI.UI.ReportFragments.VolumeStoreReportFragments
{
    /// <summary>
    /// Interaction logic for SiteVolumeStoreInputVolumesFlowDoc.xaml
    /// </summary>
    public partial class SiteVolumeStoreInputVolumesFlowDoc : BaseVolumeStoreFlowDocument
    {
        /// <summary>
        /// Holds a Site built from the bin only for drawing; the diagram binds to it, and it is
        /// reset to null whenever the diagram is discarded.
        /// </summary>
        public static readonly DependencyProperty SiteInternalProperty = DependencyProperty.Register(
            "SiteInternal", typeof(Site), typeof(SiteVolumeStoreInputVolumesFlowDoc), null);

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Site SiteInternal
        {
            get
            {
                return (Site)GetValue(SiteInternalProperty);
            }
            set
            {
                SetValue(SiteInternalProperty, value);
            }
        }

        SiteDisplay2 volumeDisplay;

        public SiteVolumeStoreInputVolumesFlowDoc()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The old bin is unhooked, the diagram dropped, then the new bin hooked and the content
        /// rebuilt; with a null new bin the section stays empty. Each path detaches or attaches the
        /// static settings handler once, so at most one subscription remains.
        /// </summary>
        protected override void SiteVolumeBinPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SiteVolumeBinPropertyChanged(args);

            SiteVolumeBin prevSiVb = args.OldValue as SI.Data.SiteVolumeBin;

            if (prevSiVb != null)
            {
                prevSiVb.ChangesSubmitted -= SiteVolumeBin_ChangesSubmitted;
                UserSettingsManager.Options_Volume_Display_Changed -= UserSettingsManager_Options_Volume_Displays_Changed;
            }

            DisposeSiteDisplay();

            if (SiteVolumeBin != null)
            {
                SiteVolumeBin.ChangesSubmitted += new EventHandler(SiteVolumeBin_ChangesSubmitted);
                UserSettingsManager.Options_Volume_Display_Changed += new EventHandler(UserSettingsManager_Options_Volume_Displays_Changed);

                CreateDocumentContent();
            }
        }
        void UserSettingsManager_Options_Volume_Displays_Changed(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        protected override void CreateDocumentContent_Thread()
        {
            try
            {
                // Invoke blocks until the rebuild finishes on the UI thread; any exception from it
                // is discarded and the earlier content stays.
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => CreateDocumentContent()));
            }
            catch { }
        }


        #region Change notification handler

        void SiteVolumeBin_ChangesSubmitted(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }
        #endregion


        protected override void CreateDocumentContent()
        {
            if (SiteVolumeBin == null)
                return;

            // Uses the bin's own entry method when displays follow it, otherwise the method chosen
            // in the user settings.
            enumSIVolumeDataMethods Vm = UserSettingsManager.Options_VolumeDisplay.IsVolDisplayMethodSameAsVolEntryMethod ?
                SiteVolumeBin.VolumeDataMethod :
                UserSettingsManager.Options_VolumeDisplay.Volume_display_method;

            // The key ends in the method's integer value, so a value of 2 looks up "..._2"; a
            // missing resource leaves the text null.
            runDisplayMethod.Text = Application.Current.TryFindResource(String.Format("dialogtextSettingsVolDataMethodForDisplays_{0}", (int)Vm)) as String;

            populateVolumesDisplay();

            ReportCommon.PopulateAllMCVolumesInVolumeStoreDisplayTable(movementTable, SiteVolumeBin);
        }


        /// <summary>
        /// Does nothing when no diagram exists; the finally clears both fields even if removing the
        /// bindings throws.
        /// </summary>
        void DisposeSiteDisplay()
        {
            if (volumeDisplay != null)
            {
                try
                {
                    BindingOperations.ClearAllBindings(volumeDisplay);
                    
                }
                catch { }
                finally
                {
                    volumeDisplay = null;
                    SiteInternal = null;
                }
            }
        }


        /// <summary>
        /// Repeats the method choice in CreateDocumentContent and reads SiteVolumeBin unchecked, so
        /// it needs a bin to be set.
        /// </summary>
        public Boolean IsPercentage
        {
            get
            {
                return UserSettingsManager.Options_VolumeDisplay.IsVolDisplayMethodSameAsVolEntryMethod ?
                             SiteVolumeBin.VolumeDataMethod == enumSIVolumeDataMethods.Percentages :
                             UserSettingsManager.Options_VolumeDisplay.Volume_display_method == enumSIVolumeDataMethods.Percentages;
            }
        }


        private void populateVolumesDisplay()
        {
            // The old diagram leaves the paragraph before its bindings are cleared.
            paragraphContainer.Inlines.Clear();

            DisposeSiteDisplay();

            // Percentage displays get their own leg template; the centre template is left null
            // unless pedestrians are included.
            volumeDisplay = new SiteDisplay2()
            {
                ItemTemplate = (DataTemplate)TryFindResource(IsPercentage ? "inputVolumesAllMCSiteVolumeLegTemplate_Percent" : "inputVolumesAllMCSiteVolumeLegTemplate"),
                SiteCentreTemplate = !UserSettingsManager.Options_VolumeDisplay.IsPedIncludedForVolDisplays ? null :
                                                     (DataTemplate)TryFindResource("inputVolumesAllMCCentreVolumeBinTemplate"),
                ShowIntersectionId = false,
                ShowSiteTypeIcon = true,
                ShowSiteVolumeBinIcon = true,
                ShowRoadNames = false,
                IsForVolumeBinSiteVolumeInputDisplay = true,
                IsForVolumeBinVolumeStoreVolumeInputDisplay = true,
            };

            // Binding by path to this control keeps the diagram following later changes to this
            // SiteVolumeBin.
            volumeDisplay.SetBinding(SiteDisplay2.SiteVolumeBinProperty, new Binding("SiteVolumeBin") { Source = this });

            // Metric bins take the standard left or right model by drive side; other bins take the
            // standard left model when driving on the left, else the US-units model.
            SiteInternal = new Site(enumSIIntersectionTypes.Intersection,
                                    SiteVolumeBin.Units == (int)enumSIUnits.Metric ?
                                                (SiteVolumeBin.DriveOnLeft ? SIResourceManager.StandardLeftModel : SIResourceManager.StandardRightModel) :
                                                SiteVolumeBin.DriveOnLeft ? SIResourceManager.StandardLeftModel : SIResourceManager.USHCMUSUnitsModel,
                                    SiteVolumeBin, false);

            SiteInternal.CurrentMC = Movement_class.All;

            SiteInternal.AddPedestrianDataForVolumeDialogs(SiteVolumeBin);

            // Volumes and factors are copied from the bin after the movement class and pedestrian
            // data are set.
            Site.UpdateInternalSiteVolumesAndFactorsFromVolumeBin(SiteInternal, SiteVolumeBin);

            // Bound only once the site is filled, so the diagram's first Site value is already
            // complete.
            volumeDisplay.SetBinding(SiteDisplay2.SiteProperty, new Binding("SiteInternal") { Source = this });

            // The Viewbox scales the diagram into 810 by 540, and the container uses the same
            // limits for its copies.
            Viewbox grdViewbox = new Viewbox() { MaxWidth = 810, MaxHeight = 540, Child = volumeDisplay };

            BitmappableInlineUIContainer biuic = new BitmappableInlineUIContainer(grdViewbox) { PreferredCopyMaxWidth = 810, PreferredCopyMaxHeight = 540 };

            paragraphContainer.Inlines.Add(biuic);
        }
    }
}

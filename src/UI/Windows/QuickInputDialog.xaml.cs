/*
 * A WPF dialog in which the user picks where a quick input applies: which sites, legs, lanes,
 * networks, routes, CCGs, sequences, phases, movement classes, grades or OD volumes. The caller
 * fills the dependency properties (Site, TargetSetting, Title, Record and so on) before showing
 * it. dialog_Loaded then sets the icon and title, hides the choices the Record does not offer, and
 * works out the network-site flags. On OK, commandOk_Executed validates the choices, copies each
 * checked radio button into the matching enum property, marks a MasterDialog owner as edited and
 * closes with DialogResult true. The caller reads the enum properties back after that.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using AlroVex.SI.UI.Controls;
using AlroVex.SI.Data;


namespace AlroVex.SI.UI.Windows
{
    public partial class QuickInputDialog : GeneralPurposeModelDialog
    {
        /// <summary>
        /// Static, so one dictionary is shared by every instance of the dialog for the life of the
        /// process rather than belonging to one dialog.
        /// </summary>
        public static Dictionary<string, object> list_AllSitesAllLegs = new Dictionary<string, object>();
        public static Dictionary<string, object> list_AllSitesAllLanes = new Dictionary<string, object>();
        public static Dictionary<string, object> list_AllSites = new Dictionary<string, object>();

        /// <summary>
        /// Target setting numbers under the names their callers give them: the pedestrian movement
        /// ID reset is the reset option, 1 (as the geometry dialog's reset passes it).
        /// </summary>
        public static class enumTargetSetting
        {
            /// <summary>
            /// A TargetSetting of 1 falls in the first case group of dialog_Loaded, so the dialog
            /// gets the site quick input title unless its title is the reset-to-defaults text.
            /// </summary>
            public const int PedMovIDDisplayId = 1;
        }

        #region Constructor

        public QuickInputDialog()
		{
            // Builds the XAML tree; every radio button, panelScopes and StackPanel_MC_selection
            // used below exist only after this call.
            InitializeComponent();
        }

        #endregion


        #region Properties

        /// <summary>
        /// Read by dialog_Loaded to set AreNetworkSitesAvailable and IsNetworkSiteSelected; with
        /// null both flags stay false apart from the explicit false for AreNetworkSitesAvailable.
        /// </summary>
        public static readonly DependencyProperty SiteProperty = DependencyProperty.Register("Site", typeof(Site), typeof(QuickInputDialog), new UIPropertyMetadata(null));
        public Site Site
        {
            get { return (Site)GetValue(SiteProperty); }
            set { this.SetValue(SiteProperty, value); }
        }

        /// <summary>
        /// Registered as a dependency property, as are all the inputs below, so the dialog's markup
        /// can bind to it; the default is null until the caller sets it.
        /// </summary>
        public static readonly DependencyProperty NetworkCCGProperty = DependencyProperty.Register("NetworkCCG", typeof(NetworkCCG), typeof(QuickInputDialog), new UIPropertyMetadata(null));
        public NetworkCCG NetworkCCG
        {
            get { return (NetworkCCG)GetValue(NetworkCCGProperty); }
            set { this.SetValue(NetworkCCGProperty, value); }
        }


        public static readonly DependencyProperty SiteVolumeBinProperty = DependencyProperty.Register("SiteVolumeBin", typeof(SiteVolumeBin), typeof(QuickInputDialog), new UIPropertyMetadata(null));
        public SiteVolumeBin SiteVolumeBin
        {
            get { return (SiteVolumeBin)GetValue(SiteVolumeBinProperty); }
            set { this.SetValue(SiteVolumeBinProperty, value); }
        }


        public static readonly DependencyProperty AssignVolumeBinProperty = DependencyProperty.Register("AssignVolumeBin", typeof(AssignVolumeBin), typeof(QuickInputDialog), new UIPropertyMetadata(null));
        public AssignVolumeBin AssignVolumeBin
        {
            get { return (AssignVolumeBin)GetValue(AssignVolumeBinProperty); }
            set { this.SetValue(AssignVolumeBinProperty, value); }
        }


        public static readonly DependencyProperty NetworkScenarioProperty = DependencyProperty.Register("NetworkScenario", typeof(NetworkScenario), typeof(QuickInputDialog), new UIPropertyMetadata(null));
        public NetworkScenario NetworkScenario
        {
            get { return (NetworkScenario)GetValue(NetworkScenarioProperty); }
            set { this.SetValue(NetworkScenarioProperty, value); }
        }


        /// <summary>
        /// Chooses the window title in dialog_Loaded; the default 0 matches no case there, so the
        /// title the caller gave is kept.
        /// </summary>
        public static readonly DependencyProperty TargetSettingProperty = DependencyProperty.Register("TargetSetting", typeof(int), typeof(QuickInputDialog), new UIPropertyMetadata(0));
        public int TargetSetting
        {
            get { return (int)(GetValue(TargetSettingProperty)); }
            set { this.SetValue(TargetSettingProperty, value); }
        }


        /// <summary>
        /// Output of the OK command. The OK handler only assigns it when a matching radio button is
        /// checked, so with none checked the caller's value (or None) comes back unchanged. The
        /// same holds for every enum property below.
        /// </summary>
        public static readonly DependencyProperty TargetOptionProperty = DependencyProperty.Register("TargetOption", typeof(enumSIQuickInputTargetOptions), typeof(QuickInputDialog), new UIPropertyMetadata(enumSIQuickInputTargetOptions.None));
        public enumSIQuickInputTargetOptions TargetOption
        {
            get { return (enumSIQuickInputTargetOptions)GetValue(TargetOptionProperty); }
            set { this.SetValue(TargetOptionProperty, value); }
        }


        public static readonly DependencyProperty TargetMCOptionProperty = DependencyProperty.Register("TargetMCOption", typeof(enumSIQuickInputTargetMCOptions), typeof(QuickInputDialog), new UIPropertyMetadata(enumSIQuickInputTargetMCOptions.None));
        public enumSIQuickInputTargetMCOptions TargetMCOption
        {
            get { return (enumSIQuickInputTargetMCOptions)GetValue(TargetMCOptionProperty); }
            set { this.SetValue(TargetMCOptionProperty, value); }
        }


        public static readonly DependencyProperty TargetSiteMCOptionProperty = DependencyProperty.Register("TargetSiteMCOption", typeof(enumSIQuickInputTargetSiteMCOptions), typeof(QuickInputDialog), new UIPropertyMetadata(enumSIQuickInputTargetSiteMCOptions.None));
        public enumSIQuickInputTargetSiteMCOptions TargetSiteMCOption
        {
            get { return (enumSIQuickInputTargetSiteMCOptions)GetValue(TargetSiteMCOptionProperty); }
            set { this.SetValue(TargetSiteMCOptionProperty, value); }
        }


        public static readonly DependencyProperty TargetPhaseOptionProperty = DependencyProperty.Register("TargetPhaseOption", typeof(enumSIQuickInputTargetPhaseOptions), typeof(QuickInputDialog), new UIPropertyMetadata(enumSIQuickInputTargetPhaseOptions.None));
        public enumSIQuickInputTargetPhaseOptions TargetPhaseOption
        {
            get { return (enumSIQuickInputTargetPhaseOptions)GetValue(TargetPhaseOptionProperty); }
            set { this.SetValue(TargetPhaseOptionProperty, value); }
        }


        public static readonly DependencyProperty TargetSequenceOptionProperty = DependencyProperty.Register("TargetSequenceOption", typeof(enumSIQuickInputTargetSequenceOptions), typeof(QuickInputDialog), new UIPropertyMetadata(enumSIQuickInputTargetSequenceOptions.None));
        public enumSIQuickInputTargetSequenceOptions TargetSequenceOption
        {
            get { return (enumSIQuickInputTargetSequenceOptions)GetValue(TargetSequenceOptionProperty); }
            set { this.SetValue(TargetSequenceOptionProperty, value); }
        }


        /// <summary>
        /// Defaults to the enum's zero value; the OK handler overwrites it only when one of the two
        /// setting-mode radio buttons is checked.
        /// </summary>
        public static readonly DependencyProperty DefaultSettingModeProperty = DependencyProperty.Register("DefaultSettingMode", typeof(enumSIQuickInputDefaultSettingModes), typeof(QuickInputDialog), new UIPropertyMetadata(default(enumSIQuickInputDefaultSettingModes)));
        public enumSIQuickInputDefaultSettingModes DefaultSettingMode
        {
            get { return (enumSIQuickInputDefaultSettingModes)GetValue(DefaultSettingModeProperty); }
            set { this.SetValue(DefaultSettingModeProperty, value); }
        }


        public static readonly DependencyProperty DetectedSettingModeProperty = DependencyProperty.Register("DetectedSettingMode", typeof(enumSIQuickInputDetectedSettingModes), typeof(QuickInputDialog), new UIPropertyMetadata(default(enumSIQuickInputDetectedSettingModes)));
        public enumSIQuickInputDetectedSettingModes DetectedSettingMode
        {
            get { return (enumSIQuickInputDetectedSettingModes)GetValue(DetectedSettingModeProperty); }
            set { this.SetValue(DetectedSettingModeProperty, value); }
        }


        /// <summary>
        /// A plain string dependency property; nothing in this class reads or writes it, so it only
        /// carries what the caller or the markup puts in it.
        /// </summary>
        public static readonly DependencyProperty MessageProperty = DependencyProperty.Register("Message", typeof(string), typeof(QuickInputDialog), new UIPropertyMetadata(null));
        public string Message
        {
            get { return (string)GetValue(MessageProperty); }
            set { this.SetValue(MessageProperty, value); }
        }


        public static readonly DependencyProperty NoteProperty = DependencyProperty.Register("Note", typeof(string), typeof(QuickInputDialog), new UIPropertyMetadata(null));
        public string Note
        {
            get { return (string)GetValue(NoteProperty); }
            set { this.SetValue(NoteProperty, value); }
        }


        public static readonly DependencyProperty ParaName_ForDisplayProperty = DependencyProperty.Register("ParaName_ForDisplay", typeof(string), typeof(QuickInputDialog), new UIPropertyMetadata(null));
        public string ParaName_ForDisplay
        {
            get { return (string)(GetValue(ParaName_ForDisplayProperty)); }
            set { this.SetValue(ParaName_ForDisplayProperty, value); }
        }


        public static readonly DependencyProperty MCNoteProperty = DependencyProperty.Register("MCNote", typeof(string), typeof(QuickInputDialog), new UIPropertyMetadata(null));
        public string MCNote
        {
            get { return (string)GetValue(MCNoteProperty); }
            set { this.SetValue(MCNoteProperty, value); }
        }


        /// <summary>
        /// Written by the last-but-one chain of the OK handler from the seven grade radio buttons;
        /// the first checked one in that chain wins.
        /// </summary>
        public static readonly DependencyProperty GradeOptionProperty = DependencyProperty.Register("GradeOption", typeof(enumSIQuickInputGradeOptions), typeof(QuickInputDialog), new UIPropertyMetadata(default(enumSIQuickInputGradeOptions)));
        public enumSIQuickInputGradeOptions GradeOption
        {
            get { return (enumSIQuickInputGradeOptions)GetValue(GradeOptionProperty); }
            set { this.SetValue(GradeOptionProperty, value); }
        }


        /// <summary>
        /// Stays at the enum's zero value unless the current or both growth-rate radio button is
        /// checked on OK.
        /// </summary>
        public static readonly DependencyProperty ODGrowthRateOptionProperty = DependencyProperty.Register("ODGrowthRateOption", typeof(enumSIQuickInputODGrowthRateSettingOptions), typeof(QuickInputDialog), new UIPropertyMetadata(default(enumSIQuickInputODGrowthRateSettingOptions)));
        public enumSIQuickInputODGrowthRateSettingOptions ODGrowthRateOption
        {
            get { return (enumSIQuickInputODGrowthRateSettingOptions)GetValue(ODGrowthRateOptionProperty); }
            set { this.SetValue(ODGrowthRateOptionProperty, value); }
        }


        /// <summary>
        /// Holds a movement class set by the caller; the OK and load handlers do not read it.
        /// </summary>
        public static readonly DependencyProperty CurrentMCProperty = DependencyProperty.Register("CurrentMC", typeof(Movement_class), typeof(QuickInputDialog), new UIPropertyMetadata(null));
        public Movement_class CurrentMC
        {
            get { return (Movement_class)GetValue(CurrentMCProperty); }
            set { this.SetValue(CurrentMCProperty, value); }
        }

        /// <summary>
        /// Set by dialog_Loaded only when Site is used in a network, true if at least one selected
        /// network contains the site; otherwise it keeps its earlier value, false by default.
        /// </summary>
        public static readonly DependencyProperty IsNetworkSiteSelectedProperty = DependencyProperty.Register("IsNetworkSiteSelected", typeof(bool), typeof(QuickInputDialog), new UIPropertyMetadata(false));
        public bool IsNetworkSiteSelected
        {
            get { return (bool)GetValue(IsNetworkSiteSelectedProperty); }
            set { this.SetValue(IsNetworkSiteSelectedProperty, value); }
        }

        /// <summary>
        /// Set by dialog_Loaded: true when Site is non-null and used in a network, false in every
        /// other case.
        /// </summary>
        public static readonly DependencyProperty AreNetworkSitesAvailableProperty = DependencyProperty.Register("AreNetworkSitesAvailable", typeof(bool), typeof(QuickInputDialog), new UIPropertyMetadata(false));
        public bool AreNetworkSitesAvailable
        {
            get { return (bool)GetValue(AreNetworkSitesAvailableProperty); }
            set { this.SetValue(AreNetworkSitesAvailableProperty, value); }
        }

        /// <summary>
        /// The record behind the control whose value the quick input gives on; when set, the
        /// dialog offers only the scopes it implements (QuickInputScopes).
        /// </summary>
        public object Record { get; set; }

        /// <summary>
        /// A flag the caller can set; nothing in the shown handlers reads it.
        /// </summary>
        public static readonly DependencyProperty HasOwnerProperty = DependencyProperty.Register("HasOwner", typeof(bool), typeof(QuickInputDialog), new UIPropertyMetadata(false));
        public bool HasOwner
        {
            get { return (bool)GetValue(HasOwnerProperty); }
            set { this.SetValue(HasOwnerProperty, value); }
        }
        #endregion


        #region UI event response methods

        /// <summary>
        /// Rejected input returns here before any property is written, so the dialog stays open and
        /// the outputs keep their previous values. After that, each block is an independent if/else
        /// chain for one group of radio buttons, and within a chain the first checked button wins.
        /// The volume-bin buttons map onto the same site enums (all site volume bins, all legs
        /// gives AllSitesAllLegs), so the caller tells them apart only by what it opened the dialog
        /// for.
        /// </summary>
        private void commandOk_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            if (!ValidateChanges()) return;

            if (radioAllSitesCurrentFolder.IsChecked == true) { TargetOption = enumSIQuickInputTargetOptions.AllSitesCurrentFolder; }
            else if (radioAllSites.IsChecked == true) { TargetOption = enumSIQuickInputTargetOptions.AllSites; }
            else if (radioCurrentLeg.IsChecked == true) { TargetOption = enumSIQuickInputTargetOptions.CurrentLeg; }
            else if (radioSite.IsChecked == true) { TargetOption = enumSIQuickInputTargetOptions.CurrentSiteAllLegs; }
            else if (radioAllSitesAllLegs.IsChecked == true) { TargetOption = enumSIQuickInputTargetOptions.AllSitesAllLegs; }
            else if (radioAllSitesAllLegsCurrentFolder.IsChecked == true) { TargetOption = enumSIQuickInputTargetOptions.AllSitesAllLegsCurrentFolder; }
            else if (radioCurrentApproachLane.IsChecked == true) { TargetOption = enumSIQuickInputTargetOptions.CurrentApproachLane; }
            else if (radioAllNetworksCurrentFolder.IsChecked == true) { TargetOption = enumSIQuickInputTargetOptions.AllNetworksCurrentFolder; }
            else if (radioAllNetworks.IsChecked == true) { TargetOption = enumSIQuickInputTargetOptions.AllNetworks; }
            else if (radioAllRoutes.IsChecked == true) { TargetOption = enumSIQuickInputTargetOptions.AllRoutes; }
            else if (radioAllNetworksAllRoutesCurrentFolder.IsChecked == true) { TargetOption = enumSIQuickInputTargetOptions.AllNetworksAllRoutesCurrentFolder; }
            else if (radioAllNetworksAllRoutes.IsChecked == true) { TargetOption = enumSIQuickInputTargetOptions.AllNetworksAllRoutes; }
            else if (radioAllCCGs.IsChecked == true) { TargetOption = enumSIQuickInputTargetOptions.AllCCGs; }
            else if (radioAllNetworkSitesAllLegs.IsChecked == true) { TargetOption = enumSIQuickInputTargetOptions.AllNetworkSitesAllLegs; }
            else if (radioAllSitesAllSelectedNetworks.IsChecked == true) { TargetOption = enumSIQuickInputTargetOptions.AllSitesAllSelectedNetworks; }
            else if (radioAllSitesAllNetworks.IsChecked == true) { TargetOption = enumSIQuickInputTargetOptions.AllSitesAllNetworks; }
            else if (radioCurrentSite.IsChecked == true) { TargetOption = enumSIQuickInputTargetOptions.CurrentSite; }
            else if (radioAllSitesAllLegsAllSelectedNetworks.IsChecked == true) { TargetOption = enumSIQuickInputTargetOptions.AllSitesAllLegsAllSelectedNetworks; }
            else if (radioAllSitesAllLegsAllNetworks.IsChecked == true) { TargetOption = enumSIQuickInputTargetOptions.AllSitesAllLegsAllNetworks; }
            else if (radioAllSelectedNetworksAllRoutes.IsChecked == true) { TargetOption = enumSIQuickInputTargetOptions.AllSelectedNetworksAllRoutes; }
            else if (radioAllCCGsAllNetworksCurrentFolder.IsChecked == true) { TargetOption = enumSIQuickInputTargetOptions.AllCCGsAllNetworksCurrentFolder; }
            else if (radioAllCCGsAllNetworks.IsChecked == true) { TargetOption = enumSIQuickInputTargetOptions.AllCCGsAllNetworks; }
            else if (radioAllSiteVolumeBinsAllLegs.IsChecked == true) { TargetOption = enumSIQuickInputTargetOptions.AllSitesAllLegs; }
            else if (radioAllSiteVolumeBinsAllLegsCurrentFolder.IsChecked == true) { TargetOption = enumSIQuickInputTargetOptions.AllSitesAllLegsCurrentFolder; }
            else if (radioCurrentVolumeBinLeg.IsChecked == true) { TargetOption = enumSIQuickInputTargetOptions.CurrentLeg; }
            else if (radioSiteVolumeBin.IsChecked == true) { TargetOption = enumSIQuickInputTargetOptions.CurrentSiteAllLegs; }
            else if (radioAllSiteVolumeBinsCurrentFolder.IsChecked == true) { TargetOption = enumSIQuickInputTargetOptions.AllSitesCurrentFolder; }
            else if (radioAllSiteVolumeBins.IsChecked == true) { TargetOption = enumSIQuickInputTargetOptions.AllSites; }
            else if (radioCurrentODVolumeCurrentBin.IsChecked == true) { TargetOption = enumSIQuickInputTargetOptions.CurrentODVolume; }
            else if (radioAllODVolumeCurrentBin.IsChecked == true) { TargetOption = enumSIQuickInputTargetOptions.AllODVolumes; }
            else if (radioAllODVolumeCurrentBinFolder.IsChecked == true) { TargetOption = enumSIQuickInputTargetOptions.AllODVolumesCurrentFolder; }
            else if (radioAllODVolumeAllBinFolders.IsChecked == true) { TargetOption = enumSIQuickInputTargetOptions.AllODVolumesAllFolders; }

            // radioAllMCs and radioAllMCsOnly both give AllMCs, so the caller cannot tell which of
            // the two was picked.
            if (radioCurrentMC.IsChecked == true) { TargetMCOption = enumSIQuickInputTargetMCOptions.CurrentMC; }
            else if (radioAllMCs.IsChecked == true) { TargetMCOption = enumSIQuickInputTargetMCOptions.AllMCs; }
            else if (radioAllMCsOnly.IsChecked == true) { TargetMCOption = enumSIQuickInputTargetMCOptions.AllMCs; }

            if (radioAllSitesCurrentMC.IsChecked == true) { TargetSiteMCOption = enumSIQuickInputTargetSiteMCOptions.AllSitesCurrentMC; }
            else if (radioSiteAllMCs.IsChecked == true) { TargetSiteMCOption = enumSIQuickInputTargetSiteMCOptions.SiteAllMCs; }
            else if (radioAllSitesAllMCs.IsChecked == true) { TargetSiteMCOption = enumSIQuickInputTargetSiteMCOptions.AllSitesAllMCs; }

            // Each of these two setting-mode pairs writes only when one of its buttons is checked;
            // an unchecked pair leaves the property as the caller set it.
            if (radioSettingMode_Defaults.IsChecked == true)
            {
                DefaultSettingMode = enumSIQuickInputDefaultSettingModes.Defaults;
            }
            else if (radioSettingMode_Equal.IsChecked == true)
            {
                DefaultSettingMode = enumSIQuickInputDefaultSettingModes.EqualValues;
            }

            if (radioSettingMode_Undetected.IsChecked == true)
            {
                DetectedSettingMode = enumSIQuickInputDetectedSettingModes.Undetected;
            }
            else if (radioSettingMode_Detected.IsChecked == true)
            {
                DetectedSettingMode = enumSIQuickInputDetectedSettingModes.Detected;
            }

            if (radioAllPhasesCurrentSequence.IsChecked == true) { TargetPhaseOption = enumSIQuickInputTargetPhaseOptions.AllPhasesCurrentSequence; }
            else if (radioAllPhasesAllSequences.IsChecked == true) { TargetPhaseOption = enumSIQuickInputTargetPhaseOptions.AllPhasesAllSequences; }
            else if (radioAllSitesAllPhasesAllSequencesCurrentFolder.IsChecked == true) { TargetPhaseOption = enumSIQuickInputTargetPhaseOptions.AllSitesAllPhasesAllSequencesCurrentFolder; }
            else if (radioAllSitesAllPhasesAllSequences.IsChecked == true) { TargetPhaseOption = enumSIQuickInputTargetPhaseOptions.AllSitesAllPhasesAllSequences; }
            else if (radioAllSitesAllSelectedNetworksAllPhasesAllSequences.IsChecked == true) { TargetPhaseOption = enumSIQuickInputTargetPhaseOptions.AllSitesAllSelectedNetworksAllPhasesAllSequences; }
            else if (radioAllSitesAllNetworksAllPhasesAllSequences.IsChecked == true) { TargetPhaseOption = enumSIQuickInputTargetPhaseOptions.AllSitesAllNetworksAllPhasesAllSequences; }

            // The site sequence chain runs first. The CCG sequence ifs at 307 and 309 run after it
            // and overwrite TargetSequenceOption, so a checked CCG button wins. For example, with
            // AllSequencesCurrentSite and AllSequencesCurrentCCG both checked, the result is
            // AllSequencesCurrentCCG.
            if (radioCurrentSequenceCurrentSite.IsChecked == true) { TargetSequenceOption = enumSIQuickInputTargetSequenceOptions.CurrentSequenceCurrentSite; }
            else if (radioAllSequencesCurrentSite.IsChecked == true) { TargetSequenceOption = enumSIQuickInputTargetSequenceOptions.AllSequencesCurrentSite; }
            else if (radioAllSequencesAllSitesCurrentFolder.IsChecked == true) { TargetSequenceOption = enumSIQuickInputTargetSequenceOptions.AllSequencesAllSitesCurrentFolder; }
            else if (radioAllSequencesAllSites.IsChecked == true) { TargetSequenceOption = enumSIQuickInputTargetSequenceOptions.AllSequencesAllSites; }
            else if (radioAllSequencesAllSitesAllSelectedNetworks.IsChecked == true) { TargetSequenceOption = enumSIQuickInputTargetSequenceOptions.AllSequencesAllSitesAllSelectedNetworks; }
            else if (radioAllSequencesAllSitesAllNetworks.IsChecked == true) { TargetSequenceOption = enumSIQuickInputTargetSequenceOptions.AllSequencesAllSitesAllNetworks; }

            // A separate if rather than part of the next chain, so a checked button in the chain
            // at 309 overwrites this value.
            if (radioCurrentSequenceCurrentCCG.IsChecked == true) { TargetSequenceOption = enumSIQuickInputTargetSequenceOptions.CurrentSequenceCurrentCCG; }

            if (radioAllSequencesCurrentCCG.IsChecked == true) { TargetSequenceOption = enumSIQuickInputTargetSequenceOptions.AllSequencesCurrentCCG; }
            else if (radioAllSequencesAllCCGs.IsChecked == true) { TargetSequenceOption = enumSIQuickInputTargetSequenceOptions.AllSequencesAllCCGs; }
            else if (radioAllSequencesAllCCGsAllNetworksCurrentFolder.IsChecked == true) { TargetSequenceOption = enumSIQuickInputTargetSequenceOptions.AllSequencesAllCCGSAllNetworksCurrentFolder; }
            else if (radioAllSequencesAllCCGsAllNetworks.IsChecked == true) { TargetSequenceOption = enumSIQuickInputTargetSequenceOptions.AllSequencesAllCCGSAllNetworks; }

            // Runs after the site phase chain at 293, so a checked CCG phase button replaces
            // whatever that chain set in TargetPhaseOption.
            if (radioAllPhasesCurrentCCGSequence.IsChecked == true) { TargetPhaseOption = enumSIQuickInputTargetPhaseOptions.AllPhasesCurrentCCGSequence; }
            else if (radioAllPhasesAllCCGSequences.IsChecked == true) { TargetPhaseOption = enumSIQuickInputTargetPhaseOptions.AllPhasesAllCCGSequences; }
            else if (radioAllCCGsAllPhasesAllSequences.IsChecked == true) { TargetPhaseOption = enumSIQuickInputTargetPhaseOptions.AllCCGsAllPhasesAllSequences; }
            else if (radioAllCCGsAllNetworksAllPhasesAllSequencesCurrentFolder.IsChecked == true) { TargetPhaseOption = enumSIQuickInputTargetPhaseOptions.AllCCGsAllNetworksAllPhasesAllSequencesCurrentFolder; }
            else if (radioAllCCGsAllNetworksAllPhasesAllSequences.IsChecked == true) { TargetPhaseOption = enumSIQuickInputTargetPhaseOptions.AllCCGsAllNetworksAllPhasesAllSequences; }

            //Pass data from boolean radio to corresponding enum
            if (radioGradeCurrentLegBothDirections.IsChecked == true)
            { GradeOption = enumSIQuickInputGradeOptions.CurrentLegBothDirections; }
            else if (radioGradeCurrentLegCurrentDirection.IsChecked == true)
            { GradeOption = enumSIQuickInputGradeOptions.CurrentLegCurrentDirection; }
            else if (radioGradeCurrentSiteAllLegs.IsChecked == true)
            { GradeOption = enumSIQuickInputGradeOptions.CurrentSiteAllLegs; }
            else if (radioGradeAllSitesAllLegsCurrentFolder.IsChecked == true)
            { GradeOption = enumSIQuickInputGradeOptions.AllSitesAllLegsCurrentFolder; }
            else if (radioGradeAllSitesAllLegs.IsChecked == true)
            { GradeOption = enumSIQuickInputGradeOptions.AllSitesAllLegs; }
            else if (radioGradeAllSitesAllLegsAllSelectedNetworks.IsChecked == true)
            { GradeOption = enumSIQuickInputGradeOptions.AllSitesAllLegsAllSelectedNetworks; }
            else if (radioGradeAllSitesAllLegsAllNetworks.IsChecked == true)
            { GradeOption = enumSIQuickInputGradeOptions.AllSitesAllLegsAllNetworks; }

            if (radioGrowthRateCurrent.IsChecked == true)
            {
                ODGrowthRateOption = enumSIQuickInputODGrowthRateSettingOptions.Current;
            }
            else if (radioGrowthRateBoth.IsChecked == true)
            {
                ODGrowthRateOption = enumSIQuickInputODGrowthRateSettingOptions.Both;
            }

            // Only a MasterDialog owner is flagged as edited; any other owner, or no owner, is
            // left alone.
            MasterDialog owner = this.Owner as MasterDialog;
            if (owner != null)
                owner.DialogEdited = true;
            // Setting DialogResult closes a window shown with ShowDialog and makes ShowDialog
            // return true. WPF throws InvalidOperationException here if the dialog was opened with
            // Show, so callers must show it modally.
            this.DialogResult = true;
            this.Close();
        }



        private void commandCancel_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            // Closes without setting DialogResult, so ShowDialog returns false and none of the
            // output properties are written.
            this.Close();
        }

        private bool ValidateChanges()
        {
            // Rejects only the one pair of current site with current movement class; every other
            // combination passes.
            if (radioCurrentSite.IsChecked == true && radioCurrentMC.IsChecked == true)
            {
                // The error box is modal, so the user sees it before the dialog returns to
                // editing; returning false stops the OK handler.
                System.Windows.MessageBox.Show("Current Site and Current Movement Class cannot be selected together", "Invalid Data", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                return false;
            }

            return true;
        }



		private void dialog_Loaded(object sender, RoutedEventArgs e)
		{
			// Copies the owner's icon only when the owner is a MasterDialog; otherwise the window
			// keeps its own icon.
			MasterDialog owner = this.Owner as MasterDialog;

			if (owner != null)
				this.Icon = owner.Icon;

			// Maps TargetSetting to a title resource: the site numbers, 14 and 30 for networks, 31
			// for routes and 41 for OD volumes. Any other value leaves the title as it was.
			switch (this.TargetSetting)
			{
				case 1:
				case 2:
				case 4:
				case 10:
				case 11:
				case 12:
				case 13:
				case 15:
				case 16:
				case 22:
				case 23:
				case 24:
				case 25:
				case 26:
				case 27:
				case 28:
				case 29:

					// A caller that set the title to the reset-to-defaults text keeps it; any
					// other title is replaced by the quick input title for that group.
					if (this.Title != this.TryFindResource("dialogtextResetToDefaults") as string)
						this.Title = this.TryFindResource("stringSiteQuickInput") as string;

					break;

				case 14:
				case 30:

					if (this.Title != this.TryFindResource("dialogtextResetToDefaults") as string)
						this.Title = this.TryFindResource("stringNetworkQuickInput") as string;

					break;

				case 31:

					if (this.Title != this.TryFindResource("dialogtextResetToDefaults") as string)
						this.Title = this.TryFindResource("stringRouteQuickInput") as string;

					break;

				case 41:

					if (this.Title != this.TryFindResource("dialogtextResetToDefaults") as string)
						this.Title = this.TryFindResource("stringODVolumeQuickInput") as string;

					break;

				default:
					break;
			}

			// Scopes are narrowed only when the caller gave a record; without one, every choice
			// keeps the visibility the caller or the markup set.
			if (Record != null)
				ShowOnlyScopesOf(Record);

			if (Site != null && Site.IsUsedInNetwork)
			{
				AreNetworkSitesAvailable = true;

				// Looks through the currently selected networks, excluding folders, for one whose
				// sorted sites include this Site. For example, with two selected networks of which
				// only one holds the site, the count is 1 and the flag is set.
				if (Site.Project.CurrentSelectedNetworksExcludeFolders.Where(n => n.SortedNetworkSites.Any(s => s.Site == Site)).Count() > 0)
					IsNetworkSiteSelected = true;
				else
					IsNetworkSiteSelected = false;
			}
			else
			{
				// IsNetworkSiteSelected is not reset here, so it keeps whatever value it had
				// before.
				AreNetworkSitesAvailable = false;
			}
		}


        /// <summary>
        /// Shows only the choices of the scopes the record implements (an apply-to option shown
        /// when it takes it with or without a class option, a class option when some apply-to
        /// option takes it) and the groups left with a choice; a record that takes no scope
        /// without a class option starts on the current class. A choice the caller hid stays hidden.
        /// </summary>
        private void ShowOnlyScopesOf(object record)
        {
            // Materialised once, because the list is scanned by every Any call below and again at
            // the end.
            List<QuickInputScopes.Scope> offered = QuickInputScopes.OfferedBy(record).ToList();
            // Collects the radio buttons allowed to stay visible; any button in the scanned panels
            // that is missing from this set is collapsed.
            var shown = new HashSet<RadioButton>();
            // Only these twelve apply-to buttons can stay visible, each when some offered scope
            // has its target, whatever that scope's class option is.
            foreach (var (radio, target) in new[] {
                (radioCurrentSite, enumSIQuickInputTargetOptions.CurrentSite), (radioAllSitesCurrentFolder, enumSIQuickInputTargetOptions.AllSitesCurrentFolder),
                (radioAllSites, enumSIQuickInputTargetOptions.AllSites), (radioCurrentApproachLane, enumSIQuickInputTargetOptions.CurrentApproachLane),
                (radioCurrentLeg, enumSIQuickInputTargetOptions.CurrentLeg), (radioSite, enumSIQuickInputTargetOptions.CurrentSiteAllLegs),
                (radioAllSitesAllLegsCurrentFolder, enumSIQuickInputTargetOptions.AllSitesAllLegsCurrentFolder), (radioAllSitesAllLegs, enumSIQuickInputTargetOptions.AllSitesAllLegs),
                (radioAllSitesAllSelectedNetworks, enumSIQuickInputTargetOptions.AllSitesAllSelectedNetworks), (radioAllSitesAllLegsAllSelectedNetworks, enumSIQuickInputTargetOptions.AllSitesAllLegsAllSelectedNetworks),
                (radioAllSitesAllNetworks, enumSIQuickInputTargetOptions.AllSitesAllNetworks), (radioAllSitesAllLegsAllNetworks, enumSIQuickInputTargetOptions.AllSitesAllLegsAllNetworks) })
                if (offered.Any(s => s.Target == target))
                    shown.Add(radio);
            // Only the current-class and all-classes buttons are paired here, so any other radio
            // button in the class panel is collapsed.
            foreach (var (radio, mc) in new[] { (radioCurrentMC, enumSIQuickInputTargetMCOptions.CurrentMC), (radioAllMCs, enumSIQuickInputTargetMCOptions.AllMCs) })
                if (offered.Any(s => s.MC == mc))
                    shown.Add(radio);
            // Only these two sequence buttons can stay visible, each when some offered scope names
            // its sequence option.
            foreach (var (radio, sequence) in new[] { (radioAllSequencesCurrentSite, enumSIQuickInputTargetSequenceOptions.AllSequencesCurrentSite), (radioAllSequencesAllSites, enumSIQuickInputTargetSequenceOptions.AllSequencesAllSites) })
                if (offered.Any(s => s.Sequence == sequence))
                    shown.Add(radio);

            // Scans the radio buttons that are direct children of each group box's content panel
            // in panelScopes, plus the class panel. Each content must be a Panel or the cast
            // throws. Buttons are only ever collapsed, never made visible, so a button the caller
            // hid stays hidden.
            foreach (Panel panel in panelScopes.Children.OfType<GroupBox>().Select(g => (Panel)g.Content).Append(StackPanel_MC_selection))
                foreach (RadioButton radio in panel.Children.OfType<RadioButton>())
                    if (!shown.Contains(radio))
                        radio.Visibility = Visibility.Collapsed;
            // A group stays visible only if at least one of its direct radio buttons is still
            // Visible; a group whose buttons were all collapsed or hidden is collapsed.
            foreach (GroupBox group in panelScopes.Children.OfType<GroupBox>())
                group.Visibility = ((Panel)group.Content).Children.OfType<RadioButton>().Any(r => r.Visibility == Visibility.Visible) ? Visibility.Visible : Visibility.Collapsed;

            // When every offered scope needs a class option (none has MC None) and the
            // current-class button is still shown, that button is checked. For example, offered
            // scopes (CurrentLeg, CurrentMC) and (AllSites, AllMCs) contain no None, so current
            // class is preselected.
            if (!offered.Any(s => s.MC == enumSIQuickInputTargetMCOptions.None) && radioCurrentMC.Visibility == Visibility.Visible)
                radioCurrentMC.IsChecked = true;
        }

        #endregion
    }
}

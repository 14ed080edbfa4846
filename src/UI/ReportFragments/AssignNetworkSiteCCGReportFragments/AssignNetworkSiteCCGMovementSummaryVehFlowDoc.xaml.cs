using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteCCGReportFragments
{
    /// <summary>
    /// This report document presents Movement Summary results for vehicle flow for 
    /// the current scenario.
    /// </summary>
    public partial class AssignNetworkSiteCCGMovementSummaryVehFlowDoc : BaseNetworkCCGOutputFlowDocument
    {
        private Style _styleOutputReportParagraphHeader = null;
        private Style _styleBlockValue = null;
        private Style _styleBlockUnit = null;

        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        public AssignNetworkSiteCCGMovementSummaryVehFlowDoc()
        {
            InitializeComponent();
            // TryFindResource returns null when a key is missing, and the "as" cast gives null for
            // a resource of another type. So each of these styles may be null when the content is
            // built.
            _styleOutputReportParagraphHeader = this.TryFindResource("outputReportStyleParagraphHeader") as Style;
            _styleBlockValue = this.TryFindResource("styleBlockValue") as Style;
            _styleBlockUnit = this.TryFindResource("styleBlockUnit") as Style;
        }

        /// <summary>
        /// Overrides the base class helper method for handling a change to the AssociatedScheme DependencyProperty.
        /// </summary>
        /// <param name="args">The DependencyPropertyChangedEventArgs object passed from the base class</param>
        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // Detach from the old scheme's option events before the base handles the change.
            // UserSettingsManager events are referenced through the type, so a handler left
            // attached would keep this document alive and rebuild it once for each time it was
            // subscribed.
            if (args.OldValue != null)
            {
                // One handler serves all three option events, whatever its name says; each one
                // triggers a full rebuild.
                UserSettingsManager.Options_Highlight_Special_Results_Changed -= UserSettingsManager_Show_Road_Names_Changed;
                UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Show_Road_Names_Changed;
                UserSettingsManager.Options_StandardReportMCs_Changed -= UserSettingsManager_Show_Road_Names_Changed;
            }

            base.AssignSchemePropertyChanged(args);

            // Subscribe only while a scheme is assigned, so clearing the scheme leaves no handlers
            // attached. Pairing this with the removal above keeps at most one subscription per
            // event.
            if (args.NewValue != null)
            {
                UserSettingsManager.Options_Highlight_Special_Results_Changed += UserSettingsManager_Show_Road_Names_Changed;
                UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Show_Road_Names_Changed;
                UserSettingsManager.Options_StandardReportMCs_Changed += UserSettingsManager_Show_Road_Names_Changed;
            }
        }

        /// <summary>
        /// Overrides the base class helper method for handling a change to the UserReportTemplateReportFragment DependencyProperty.
        /// </summary>
        /// <param name="args">The DependencyPropertyChangedEventArgs object passed from the base class</param>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);
            // The base runs first, then the content is rebuilt with the new report fragment
            // settings.
            CreateDocumentContent();
        }

        /// <summary>
        /// Handles the situation that one or more Options settings associated with this document has changed - 
        /// so we need to re-create the document contents.
        /// </summary>
        /// <param name="sender">The object sending this event</param>
        /// <param name="e">EventArgs associated with this event</param>
        private void UserSettingsManager_Show_Road_Names_Changed(object sender, EventArgs e)
        {
            // Rebuilds the whole document rather than patching it, so every option change is
            // applied at once.
            CreateDocumentContent();
        }

        /// <summary>
        /// Handles the situation that the user has changed the settings relevant to this document - so we need to
        /// re-create the document contents.
        /// </summary>
        /// <param name="sender">The object sending this event</param>
        /// <param name="e">EventArgs associated with this event</param>
        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }
    }
}

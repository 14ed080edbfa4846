using System;
using System.Windows;

using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;



// ReSharper disable InconsistentNaming

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkReportFragments
{
    /// <summary>
    /// Defines a flow document for displaying a network model.
    /// </summary>
    /// <remarks>This class leverages C#'s support for partial classes to encapsulate methods needed
    ///     to support a flow document used to display a network model in MIMEVIA INTERSECTION.</remarks>
    public partial class AssignNetworkDisplayFlowDoc : BaseNetworkOutputFlowDocument
    {
        private NetworkDisplay display;
        private BitmappableBlockUIContainer _bitmappableContainer;

        #region Constructors

        /// <summary>
        /// Create an instance.
        /// </summary>
        public AssignNetworkDisplayFlowDoc()
        {
            InitializeComponent();

        }
        #endregion

        #region Properties
        /// <summary>
        /// This is a dependency property. It indicates whether the network display is a movement display or not.
        /// </summary>
        public static DependencyProperty MovementDisplayInfoProperty =
            DependencyProperty.Register("MovementDisplayInfo",
            typeof(string),
            typeof(AssignNetworkDisplayFlowDoc),
            null);

        /// <summary>
        /// This is a dependency property. It indicates the movement class, for the network display.
        /// </summary>
        public static DependencyProperty MCClassProperty =
            DependencyProperty.Register("MCClass",
            typeof(string),
            typeof(AssignNetworkDisplayFlowDoc),
            null);

        /// <summary>
        /// This is a dependency property. It indicates whether the arrival volumes 
        /// are shown on the network diagram.
        /// </summary>
        public static DependencyProperty ShowArrivalValuesProperty =
                    DependencyProperty.Register(
                        name: "ShowArrivalValues",
                        propertyType: typeof(string),
                        ownerType: typeof(AssignNetworkDisplayFlowDoc),
                        typeMetadata: null);

        /// <summary>
        /// This is a dependency property. It indicates whether the input volumes 
        /// are shown on the network diagram.
        /// </summary>
        public static DependencyProperty ShowInputValuesProperty =
                    DependencyProperty.Register(
                        "ShowInputValues",
                        typeof(string),
                        typeof(AssignNetworkDisplayFlowDoc),
                        null);

        #endregion

        #region fields
        /// <summary>
        /// Stored per instance and not exposed as a dependency property.
        /// </summary>
        private bool isMovementDisplay;

        // ReSharper disable once NotAccessedField.Local
        private NetworkSite _selectedNetworkSite;
        #endregion

        #region Methods
        /// <summary>
        /// Handles a change in site/document output scheme.
        /// </summary>
        /// <param name="args">Event arguments.</param>
        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // The old diagram is released before the base handler applies the new scheme, so any
            // rebuild it triggers does not stack a second diagram beside the old one.
            DisposeNetworkDisplay();

            // Select the scheme that was in place before the change (for future diagnostics/debugging)
            // ReSharper disable once UnusedVariable
            object oldScheme = args.OldValue;

            // Handle the scheme change!
            base.AssignSchemePropertyChanged(args);

            // Select the new scheme that is now in place
            // ReSharper disable once UnusedVariable
            object newScheme = args.NewValue;
        }

        /// <summary>
        /// Handles a change in the report fragment used as a template.
        /// </summary>
        /// <param name="args">Event arguments.</param>
        /// <remarks>When a different report fragment is chosen as a template, 
        /// this will force a refresh of the graphs, and a context change of the 
        /// view. Each report fragment has a different layout grid, but the graph 
        /// settings (colour etc) are retained.</remarks>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);
            // Runs after the base handler so the rebuilt diagram uses the newly chosen fragment's
            // layout.
            CreateDocumentContent();
        }

        /// <summary>
        /// Creates the content of the document.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            // Always regenerate the display because the document may be being used for editing
            CreateOrRefreshDisplay();

            // The display is refreshed first so the base content build works with the current
            // diagram rather than a stale one.
            base.CreateDocumentContent();
        }

        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            // Any change to the standard report fragment settings rebuilds the whole document, not
            // just the diagram.
            CreateDocumentContent();
        }

        /// <summary>
        /// Releases the current diagram and empties the content section; runs on a scheme change
        /// and on disposal, so it must tolerate being called twice or before any display exists.
        /// </summary>
        private void DisposeNetworkDisplay()
        {
            try
            {
                display?.Dispose();
            }
            catch
            {
                // Don't worry if the passed-in display cannot be disposed
            }
            finally
            {
                // Cleared in finally so a throwing Dispose never leaves a reference to a
                // half-released display that a later call would dispose again.
                display = null;
            }

            try
            {
                // Removing the blocks detaches the old diagram from the document, so no stale
                // visual is left showing after the display itself is released.
                sectionContainer.Blocks.Clear();
            }
            catch
            {
                // Don't worry if the blocks cannot be cleared, which might happen 
                // if the document has been corrupted by the user
            }
            finally
            {
                // The container belonged to the cleared blocks, so the reference is dropped even
                // when clearing fails and the next build starts from a fresh container.
                _bitmappableContainer = null;
            }
        }

        /// <summary>
        /// Performs tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public override void Dispose()
        {
            // The base is disposed first; the diagram and content are released afterwards, and
            // failures there are swallowed so disposal always completes.
            base.Dispose();

            DisposeNetworkDisplay();
        }
        #endregion
    }
}

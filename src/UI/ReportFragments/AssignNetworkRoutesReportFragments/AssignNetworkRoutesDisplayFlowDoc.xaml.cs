/*
 * Builds a flow-document report of network routes and keeps it in step with the assigned scheme
 * and the user's route output settings. When the scheme changes, the current network display is
 * disposed and the settings-changed handler is moved to follow the new value. A template fragment
 * change or a settings change both rebuild the content through CreateDocumentContent. Disposal
 * releases the base document first and then the network display.
 */
using System;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Controls;

using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.Data;
using AlroVex.GUIResources;
using AlroVex.SI.UI.ReportFragments.NetworkReportFragments;
using AlroVex.SI.Mapping;


namespace AlroVex.SI.UI.ReportFragments.AssignNetworkRoutesReportFragments
{
    #region Class
    
    /// <summary>
    /// Interaction logic for AssignNetworkRoutesDisplayFlowDoc.xaml
    /// </summary>
    public partial class AssignNetworkRoutesDisplayFlowDoc : BaseNetworkByRoutesOutputFlowDocument
	{

		#region Private Variables

		private System.Windows.Style _styleBlockRowHeader = null;
		private NetworkDisplay display = null;
		private bool isMovementDisplay;

		#endregion

		#region Dependency properties

		public static DependencyProperty MovementDisplayInfoProperty;

		public static DependencyProperty MCClassProperty;

		public static DependencyProperty ShowArrivalValuesProperty;

		public static DependencyProperty ShowInputValuesProperty;

		#endregion

		#region Scheme property callbacks

		/// <summary>
		/// The old display is dropped before anything else, so no view built for the previous
		/// scheme survives the switch.
		/// </summary>
		protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs e)
		{
			// Dispose of previous view
			DisposeNetworkDisplay();

			if (e.OldValue is not null)
			{
				// A fresh delegate still unsubscribes the earlier one, because delegate equality
				// compares target and method. Switching from scheme A to scheme B removes and
				// re-adds the handler, leaving exactly one subscription.
				UserSettingsManager.Options_Route_Output_Changed -= new System.EventHandler(UserSettingsManager_NetworkRoute_Output_Changed);
			}

			if (e.NewValue is not null)
			{
				UserSettingsManager.Options_Route_Output_Changed += new System.EventHandler(UserSettingsManager_NetworkRoute_Output_Changed);
			}

			base.AssignSchemePropertyChanged(e);
		}

		#endregion

		#region Constructor 

		/// <summary>
		/// Construct a new flowDocument.
		/// </summary>
		public AssignNetworkRoutesDisplayFlowDoc()
		{
			InitializeComponent();
		}
		#endregion

		#region Scheme Manager property changed

		protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
		{
			base.UserReportTemplateReportFragmentPropertyChanged(args);

			// The rebuild runs after the base class has taken in the new fragment.
			CreateDocumentContent();
		}

		#endregion

		#region Background data changed

		private void UserSettingsManager_NetworkRoute_Output_Changed(object sender, EventArgs e)
		{
			// Any change to the route output options rebuilds the whole document.
			CreateDocumentContent();
		}


		private void PageWidth_Changed(object sender, EventArgs e)
		{
		}

		#endregion

		#region Create new content

		/// <summary>
		/// Create the flowDocument container and all child control elements.
		/// </summary>
		protected override void CreateDocumentContent()
		{
			// The display is created or refreshed before the base content is built.
			CreateOrRefreshDisplay();
			base.CreateDocumentContent();
		}


		
		#endregion

		#region Dispose

		private void DisposeNetworkDisplay()
		{
			// Errors thrown while disposing are swallowed. The finally block still clears the
			// field, so a repeated call never disposes the same object twice.
			try
			{
				if (display is not null)
				{
					display.Dispose();
				}
			}
			catch
			{ }
			finally
			{
				display = null;
			}
		}

		public override void Dispose()
		{
			base.Dispose();

			DisposeNetworkDisplay();
		}
		#endregion

	}
	#endregion
}

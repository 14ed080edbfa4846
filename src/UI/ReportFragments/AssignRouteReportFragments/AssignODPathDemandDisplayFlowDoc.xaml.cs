/*
 * A report flow document that keeps one network display and rebuilds its content whenever the
 * report template fragment or the network route or standard fragment settings change. Each rebuild
 * creates or refreshes the display first and then lets the base class build the document. When the
 * assign scheme changes, the held display is disposed before the base class handles the change.
 * The display is released again when the document itself is disposed.
 */
#region Imports

using System;
using System.Windows;
using System.Windows.Markup;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;
using AlroVex.SI.Data;
using AlroVex.GUIResources;

#endregion

namespace AlroVex.SI.UI.ReportFragments.AssignRouteReportFragments
{
	/// <summary>
	/// Interaction logic for AssignODPathDemandDisplayFlowDoc.xaml
	/// </summary>
	public partial class AssignODPathDemandDisplayFlowDoc : BaseNetworkOutputFlowDocument
	{

		#region private variables

		/// <summary>
		/// The currently held network display. It is reset to null after every disposal, even when
		/// disposing throws.
		/// </summary>
		private NetworkDisplay display;

		private bool isMovementDisplay;

		#endregion

		#region Public parameters

		/// <summary>
		/// These properties are registered with this page as owner, so each name may be registered
		/// only once for it.
		/// </summary>
		public static DependencyProperty MovementDisplayInfoProperty = DependencyProperty.Register("MovementDisplayInfo", typeof(AlroVex.SI.Resources.Res_movementdisplay), typeof(AssignODPathDemandDisplayFlowDoc));
		/// <summary>
		/// Registered without metadata, so it reads 0 until a value is set.
		/// </summary>
		public static DependencyProperty MCClassProperty = DependencyProperty.Register("MCClass", typeof(int), typeof(AssignODPathDemandDisplayFlowDoc));
		/// <summary>
		/// Registered without metadata, so this and the next flag read false until set.
		/// </summary>
		public static DependencyProperty ShowArrivalValuesProperty = DependencyProperty.Register("ShowArrivalValues", typeof(bool), typeof(AssignODPathDemandDisplayFlowDoc));
		public static DependencyProperty ShowInputValuesProperty = DependencyProperty.Register("ShowInputValues", typeof(bool), typeof(AssignODPathDemandDisplayFlowDoc));

		#endregion

		/// <summary>
		/// Constructor
		/// </summary>
		public AssignODPathDemandDisplayFlowDoc()
		{
			InitializeComponent();
		}

		#region Private methods

		/// <summary>
		/// Drops the display before base handling, so a display built for the previous scheme is
		/// not kept.
		/// </summary>
		protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs e)
		{
			DisposeNetworkDisplay();
			base.AssignSchemePropertyChanged(e);
		}

		/// <summary>
		/// The base class takes in the new fragment first, and only then is the content rebuilt
		/// from it.
		/// </summary>
		protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
		{
			base.UserReportTemplateReportFragmentPropertyChanged(args);
			CreateDocumentContent();
		}

		/// <summary>
		/// A settings change triggers a full rebuild, not an in-place update.
		/// </summary>
		private void UserSettingsManager_NetworkRoute_Output_Changed(object sender, EventArgs e)
		{
			CreateDocumentContent();
		}

		private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
		{
			CreateDocumentContent();
		}

		protected override void CreateDocumentContent()
		{
			// Runs before the base build, so the display is created or refreshed before the
			// document content is built.
			CreateOrRefreshDisplay();

			base.CreateDocumentContent();
		}

		/// <summary>
		/// Dispose of the display.
		/// </summary>
		private void DisposeNetworkDisplay()
		{
			// Errors from Dispose are swallowed, and the finally block clears the field anyway, so
			// a second call finds null and does nothing.
			try
			{
				if (display != null)
				{
					display.Dispose();
				}
			}
			catch
			{
				// Ignore.
			}
			finally
			{
				display = null;
			}
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Dispose of resources.
		/// </summary>
		public override void Dispose()
		{
			base.Dispose();
			// The base resources are released first, then the held display.
			DisposeNetworkDisplay();
		}

		#endregion
	}
}

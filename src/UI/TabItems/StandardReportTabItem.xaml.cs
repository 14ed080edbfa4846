using Serilog;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace AlroVex.SI.UI.TabItems {
   public partial class StandardReportTabItem : ProjectBasedTabItem {
      public static readonly DependencyProperty StandardReportOptionProperty;
      public static readonly DependencyProperty ReportIDProperty;
      public static readonly DependencyProperty ReportOptionProperty;
      /// <summary>
      /// The new modifier hides an inherited MovementClassProperty. Code that reaches this tab
      /// through a base-class reference uses the inherited property, not this one.
      /// </summary>
      public new static readonly DependencyProperty MovementClassProperty;
      public static readonly DependencyProperty SiteProperty;
      public static readonly DependencyProperty SiteVolumeBinProperty;
      public static readonly DependencyProperty AssignVolumeBinProperty;
      public static readonly DependencyProperty AssignVolumeSetProperty;
      public static readonly DependencyProperty NetworkProperty;
      public static readonly DependencyProperty RouteProperty;
      public static readonly DependencyProperty NetworkSiteProperty;
      public static readonly DependencyProperty AssignSchemeProperty;
      public static readonly DependencyProperty ODSelectionProperty;
      public static readonly DependencyProperty AssignSchemeZoneOriginProperty;
      public static readonly DependencyProperty AssignSchemeZoneDestinationProperty;
      /// <summary>
      /// The registered name must stay identical to the CLR property name, including its casing, or
      /// XAML and bindings will not resolve it.
      /// </summary>
      public static readonly DependencyProperty MultipleMCCLassesTableForReportProperty;
      public static readonly DependencyProperty TripMatrixTypeProperty;

      private bool _isCCGReport;
      /// <summary>
      /// This is a plain CLR property, not a dependency property, so bindings get no change
      /// notification when it is set.
      /// </summary>
      public bool isCCGReport { get => _isCCGReport; set => _isCCGReport = value; }

      // Non-fragment report variables
      private List<object> _objectToDisposeList = new();
      private List<List<SimpleDisplayLinkPopupInfo>> sPopupStates;
      private List<bool> _firstRun = new();

      /// <summary>
      /// These lists overlap: 115, 117, 126 and 127 appear here and in ShowMovementClassSubtitle
      /// and GraphReportIDs, and 106, 114 and 124 also appear in NetworkDisplayReportIDs. A report
      /// ID can therefore set several flags at once.
      /// </summary>
      private List<int> HasSubtitleReportIDs = new List<int> { 106, 107, 114, 115, 116, 117, 118, 124, 126, 127 };
      /// <summary>
      /// This holds the same numbers as GraphReportIDs, so HasMCOutput and IsGraphReport currently
      /// agree. Editing only one of the two lists makes them differ.
      /// </summary>
      private List<int> ShowMovementClassSubtitle = new List<int> { 115, 117, 120, 126, 127 };
      private List<int> ShowTimingInfoReportIDs = new List<int> { 120 };
      private List<int> NetworkDisplayReportIDs = new List<int> { 106, 114, 124 };
      private List<int> RouteDisplayReportIDs = new List<int> { 121 };
      private List<int> SignalTimingBarReportIDs = new List<int> { 111 };
      private List<int> GraphReportIDs = new List<int> { 115, 117, 120, 126, 127 };
      private List<int> VariableRunReportIDs = new List<int> { 125 };

      /// <summary>
      /// FragmentList must be assigned before this or IsInputReport is read, because Any throws
      /// ArgumentNullException on a null source. An empty list makes both flags false.
      /// </summary>
      public bool IsOutputReport => FragmentList.Any(o => o.ReportDataType == enumSIReportDataType.Output);

      /// <summary>
      /// Fragments 10203, 50101 and 60101 count as input whatever their ReportDataType. A report
      /// can be both input and output, for example when fragment 10203 is typed Output.
      /// </summary>
      public bool IsInputReport => FragmentList.Any(o => o.ReportDataType == enumSIReportDataType.Input
      || (o.ReportFragmentID == 10203 || o.ReportFragmentID == 50101 || o.ReportFragmentID == 60101));

      /// <summary>
      /// These flags test ReportID, the user-facing number, not StandardReportOption. A report is
      /// classified by the number it is shown under.
      /// </summary>
      public bool IsNetworkDisplayReport => NetworkDisplayReportIDs.Contains(ReportID);

      public bool IsRouteDisplayReport => RouteDisplayReportIDs.Contains(ReportID);

      public bool IsSignalTimingBarReport => SignalTimingBarReportIDs.Contains(ReportID);

      public bool IsGraphReport => GraphReportIDs.Contains(ReportID);
      public bool HasMCOutput => ShowMovementClassSubtitle.Contains(ReportID);

      public bool IsVariableRunReport => VariableRunReportIDs.Contains(ReportID);

      /// <summary>
      /// Report 105 is tested directly here and appears in none of the ID lists above.
      /// </summary>
      public bool IsSiteMovementDisplayReport => ReportID == 105;

      #region -- Dependency properies --
      /// <summary>
      /// Option number used to run this standard report type
      /// </summary>
      public int StandardReportOption {
         // The value defaults to 0, so the unboxing cast cannot meet null unless null is set
         // explicitly.
         get => (int)GetValue(StandardReportOptionProperty); 
         set => SetValue(StandardReportOptionProperty, value);
      }
      /// <summary>
      /// Report number provided by user (can be different to the standard report options)
      /// </summary>
      public int ReportID {
         get => (int)GetValue(ReportIDProperty);
         set => SetValue(ReportIDProperty, value);
      }
      /// <summary>
      /// Further option possibly needed to run the report
      /// </summary>
      public int ReportOption {
         get => (int)GetValue(ReportOptionProperty);
         set => SetValue(ReportOptionProperty, value);
      }
      /// <summary>
      ///  Index of movement class of interest (zero if no movement class required by report)
      /// </summary>
      public int MovementClass {
         // The value 0 means no movement class; any other value is an index (see the summary
         // above).
         get => (int)GetValue(MovementClassProperty);
         set => SetValue(MovementClassProperty, value);
      }
      /// <summary>
      /// The ID of a speed bin (if needed by the report)
      /// </summary>
      public SiteVolumeBin SiteVolumeBin {
         get => (SiteVolumeBin)GetValue(SiteVolumeBinProperty);
         set => SetValue(SiteVolumeBinProperty, value);
      }
      /// <summary>
      /// The ID of an assignment bin (if needed by the report)
      /// </summary>
      public AssignVolumeBin AssignVolumeBin{
         get => (AssignVolumeBin)GetValue(AssignVolumeBinProperty);
         set => SetValue(AssignVolumeBinProperty, value);
      }
      /// <summary>
      /// An assignment volume set, if needed by the report 
      /// </summary>
      public AssignVolumeSet AssignVolumeSet {
         get => (AssignVolumeSet)GetValue(AssignVolumeSetProperty);
         set => SetValue(AssignVolumeSetProperty, value);
      }
      /// <summary>
      /// Site of interest, if needed by the report 
      /// </summary>
      public Site Site {
         get => (Site)GetValue(SiteProperty);
         set => SetValue(SiteProperty, value);
      }
      /// <summary>
      /// Network of interest, if needed by the report 
      /// </summary>
      public SI.Data.Network Network {
         get => (SI.Data.Network)GetValue(NetworkProperty);
         set => SetValue(NetworkProperty, value);
      }
      /// <summary>
      /// Route of interest, if needed by the report 
      /// </summary>
      public SI.Data.Route Route {
         get => (SI.Data.Route)GetValue(RouteProperty);
         set => SetValue(RouteProperty, value);
      }
      /// <summary>
      /// Network site of interest, if needed by the report 
      /// </summary>
      public NetworkSite NetworkSite {
         get => (NetworkSite)GetValue(NetworkSiteProperty);
         set => SetValue(NetworkSiteProperty, value);
      }
      /// <summary>
      /// Assignment scheme of interest, if needed by the report 
      /// </summary>
      public AssignScheme AssignScheme {
         get => (AssignScheme)GetValue(AssignSchemeProperty);
         set => SetValue(AssignSchemeProperty, value);
      }
      /// <summary>
      /// ODSelection of interest, if needed by the report 
      /// </summary>
      public AssignZoneODSelection ODSelection {
         get => (AssignZoneODSelection)GetValue(ODSelectionProperty);
         set => SetValue(ODSelectionProperty, value);
      }
      /// <summary>
      /// Assignment scheme zone of interest, if needed by the report 
      /// </summary>
      public AssignSchemeZone AssignSchemeZoneOrigin {
         get => (AssignSchemeZone)GetValue(AssignSchemeZoneOriginProperty);
         set => SetValue(AssignSchemeZoneOriginProperty, value);
      }
      /// <summary>
      /// Destination assignment scheme zone of interest, if needed by the report 
      /// </summary>
      public AssignSchemeZone AssignSchemeZoneDestination {
         get => (AssignSchemeZone)GetValue(AssignSchemeZoneDestinationProperty);
         set => SetValue(AssignSchemeZoneDestinationProperty, value);
      }
      /// <summary>
      /// Movement classes highlighted in multiple colours, if needed by the report 
      /// </summary>
      public IEnumerable<int> MultipleMCCLassesTableForReport {
         // This returns null until a value is set, so callers must handle null before enumerating.
         get => (IEnumerable<int>)GetValue(MultipleMCCLassesTableForReportProperty);
         set => SetValue(MultipleMCCLassesTableForReportProperty, value);
      }

      /// <summary>
      /// This property has no metadata, so it defaults to the enum member whose value is zero.
      /// </summary>
      public enumSITripMatrixDialogTypes TripMatrixType {
         get => (enumSITripMatrixDialogTypes)GetValue(TripMatrixTypeProperty);
         set => SetValue(TripMatrixTypeProperty, value);
      }
      #endregion
   }
}

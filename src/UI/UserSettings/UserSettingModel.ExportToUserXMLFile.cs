/*
 * Builds an XML snapshot of the user settings held by this model and writes it to a file. A single
 * root element gets one child per settings area, in a fixed order. Single-object areas are passed
 * with a new, empty element to ExportDataToXML. List-valued areas are written here, one item
 * element per entry, each list sorted by an id or position key so the file's entry order comes
 * from that key and not from the collection's current order. Movement displays, detailed tables
 * and standard report settings are written as groups that hold nested lists. The document is built
 * in memory and saved once, at the end.
 */
using System.Data;
using System.Linq;
using System.Xml.Serialization;
using System.Xml.Linq;
using System.Windows;
using System;
using System.Runtime.Serialization;


namespace AlroVex.SI.UI.UserSettings
{
    public partial class UserSettingModel
    {

        /// <summary>
        /// Each settings property read here must be non-null. The collections go through OrderBy,
        /// which throws on a null source, and nothing here catches exceptions, so such a failure
        /// reaches the caller before any file is written. An I/O error from the final save also
        /// propagates.
        /// </summary>
        public void ExportToUserXMLFile(string xmlFilePath = null)
        {
            /***** Constructing XML file for user settings *****/

            XDocument UserSettingXML = new XDocument();

            // The root element; every section below is appended to it as a direct child, so
            // section order here is child order in the file.
            XElement UserSettingModelElement = new XElement("UserSettingModel");
            // An XElement with no parent is attached as the same instance, not a copy. Attaching
            // the root before its children are added still puts every later child into the
            // document, and the same holds for each section below, whether it is attached before
            // or after being filled.
            UserSettingXML.Add(UserSettingModelElement);
            
            {
                // The bare braces only limit each section's variables to that section; they have
                // no effect on the output.
                var FileVersionElement = new XElement("FileVersion");
                // ExportDataToXML receives the FileVersion value and the empty element, and
                // whatever it adds to the element ends up under the root. Because this section
                // comes first, FileVersion is the root's first child.
                ExportDataToXML(FileVersion, FileVersionElement); 
                UserSettingModelElement.Add(FileVersionElement);  
            } 
            {
                // Same pattern as FileVersion: a fresh element named after the property, filled by
                // ExportDataToXML and then appended.
                var OptionElement = new XElement("Option");
                ExportDataToXML(Option, OptionElement);
                UserSettingModelElement.Add(OptionElement);
            }
            {
                var Options_SignalTimingOutputElement = new XElement("Options_SignalTimingOutput");
                ExportDataToXML(Options_SignalTimingOutput, Options_SignalTimingOutputElement);
                UserSettingModelElement.Add(Options_SignalTimingOutputElement);
            }
            {
                var Options_InterfaceElement = new XElement("Options_Interface");
                ExportDataToXML(Options_Interface, Options_InterfaceElement);
                UserSettingModelElement.Add(Options_InterfaceElement);
            }                                    
            {
                var Options_RouteOutputElement = new XElement("Options_RouteOutput");
                ExportDataToXML(Options_RouteOutput, Options_RouteOutputElement);
                UserSettingModelElement.Add(Options_RouteOutputElement);
            }
            {
                var Options_ReportElement = new XElement("Options_Report");
                ExportDataToXML(Options_Report, Options_ReportElement);
                UserSettingModelElement.Add(Options_ReportElement);
            }
            {
                var Options_VolumeDisplayElement = new XElement("Options_VolumeDisplay");
                ExportDataToXML(Options_VolumeDisplay, Options_VolumeDisplayElement);
                UserSettingModelElement.Add(Options_VolumeDisplayElement); 
            }
            {
                var Options_DesireLinesDisplayElement = new XElement("Options_DesireLinesDisplay");
                ExportDataToXML(Options_DesireLinesDisplay, Options_DesireLinesDisplayElement);
                UserSettingModelElement.Add(Options_DesireLinesDisplayElement); 
            }
            {
                // The trip matrix options and the other single-object sections up to the trip
                // displays all follow the ExportDataToXML pattern, so their inner layout is
                // decided entirely by that helper.
                var Options_TripMatrixElement = new XElement("Options_TripMatrix");
                ExportDataToXML(Options_TripMatrix, Options_TripMatrixElement);
                UserSettingModelElement.Add(Options_TripMatrixElement);
            }
            {
                var Options_AssignBinODVolumesElement = new XElement("Options_AssignBinODVolumes");
                ExportDataToXML(Options_AssignBinODVolumes, Options_AssignBinODVolumesElement);
                UserSettingModelElement.Add(Options_AssignBinODVolumesElement);
            }
            {
                var Options_GATripsDisplayElement = new XElement("Options_GATripsDisplay");
                ExportDataToXML(Options_GATripsDisplay, Options_GATripsDisplayElement);
                UserSettingModelElement.Add(Options_GATripsDisplayElement);
            }
            {
                var Options_AssignODDisplaysElement = new XElement("Options_AssignODDisplays");
                ExportDataToXML(Options_AssignODDisplays, Options_AssignODDisplaysElement);
                UserSettingModelElement.Add(Options_AssignODDisplaysElement);  
            }             
            {
                var Options_AssignODTripDisplaysElement = new XElement("Options_AssignODTripDisplays");
                // Each trip display is written as its own element, as the import reads them.
                foreach (var o in Options_AssignODTripDisplay.OrderBy(o => o.Position))
                {
                    // Entries are visited in Position order. OrderBy is a stable sort, so two
                    // displays with the same Position keep their relative order from the
                    // collection.
                    var Options_AssignODTripDisplayElement = new XElement("Options_AssignODTripDisplay");
                    ExportDataToXML(o, Options_AssignODTripDisplayElement);
                    Options_AssignODTripDisplaysElement.Add(Options_AssignODTripDisplayElement);
                }
                // The container is attached only after it is filled. Because attaching does not
                // copy the element, this gives the same result as attaching it first.
                UserSettingModelElement.Add(Options_AssignODTripDisplaysElement);
            }          
            {
                var MrulistsElement = new XElement("Mrulists");
                // Here the container is attached first and filled afterwards. The items still
                // appear in the saved file, because the root holds this same element instance.
                UserSettingModelElement.Add(MrulistsElement);
                foreach (var o in Mrulists.OrderBy(g => g.Position))
                {
                    // Each value is converted to text by LINQ to XML. An entry with a null
                    // Filename produces an empty Filename element rather than an error.
                    var MrulistElement = new XElement("Mrulist",
                        new XElement("Position", o.Position),
                        new XElement("Filename", o.Filename));
                    MrulistsElement.Add(MrulistElement);
                }
            }
            {
                var Options_ProjectSummaryElement = new XElement("Options_ProjectSummary");
                ExportDataToXML(Options_ProjectSummary, Options_ProjectSummaryElement);
                UserSettingModelElement.Add(Options_ProjectSummaryElement);
            }
            {
                var Options_ApproachDisplaysElement = new XElement("Options_ApproachDisplays");
                UserSettingModelElement.Add(Options_ApproachDisplaysElement);
                // Entries are sorted by ApproachDisplay_id. The boolean flags are written through
                // XmlConvert, so they appear as lowercase true or false.
                foreach (var o in Options_ApproachDisplays.OrderBy(o => o.ApproachDisplay_id))
                {
                    var Options_ApproachDisplayElement = new XElement("Options_ApproachDisplay",
                        new XElement("ApproachDisplay_id", o.ApproachDisplay_id),
                        new XElement("Visible", o.Visible),
                        new XElement("IsSelected_Site", o.IsSelected_Site),
                        new XElement("IsSelected_Network", o.IsSelected_Network),
                        new XElement("IsSelected_Route", o.IsSelected_Route),
                        new XElement("IsSelected_Assign", o.IsSelected_Assign));
                    Options_ApproachDisplaysElement.Add(Options_ApproachDisplayElement);
                }
            }
            {
                var Options_AssignDisplayRouteOptionsElement = new XElement("Options_AssignDisplayRouteOptions");
                UserSettingModelElement.Add(Options_AssignDisplayRouteOptionsElement);
                foreach (var o in Options_AssignDisplayRouteOptions.OrderBy(o => o.Position))
                {
                    // Each entry is written under the name Options_AssignDisplayRouteOptions, the
                    // same name as its container. Entries are told apart from the container only
                    // by nesting depth.
                    var Options_AssignDisplayRouteOptionElement = new XElement("Options_AssignDisplayRouteOptions",
                        new XElement("Position", o.Position),
                        new XElement("Type", o.Type),
                        new XElement("IsSelected_Approach", o.IsSelected_Approach),
                        new XElement("IsSelected_Lane", o.IsSelected_Lane),
                        new XElement("IsSelected_Movement", o.IsSelected_Movement),
                        new XElement("IsSelected_Flow", o.IsSelected_Flow),
                        new XElement("IsSelected_Demand", o.IsSelected_Demand));
                    Options_AssignDisplayRouteOptionsElement.Add(Options_AssignDisplayRouteOptionElement);
                }
            }
            {
                var Options_MovementDisplayGroupsElement = new XElement("Options_MovementDisplayGroups");
                UserSettingModelElement.Add(Options_MovementDisplayGroupsElement);
                // Groups are sorted by MovementDisplayGroup_id. Each group element holds its id
                // followed by an Options_MovementDisplays list.
                foreach (var o in Options_MovementDisplayGroups.OrderBy(g => g.MovementDisplayGroup_id))
                {
                    var Options_MovementDisplayGroupElement = new XElement("Options_MovementDisplayGroup", new XElement("MovementDisplayGroup_id", o.MovementDisplayGroup_id));
                    Options_MovementDisplayGroupsElement.Add(Options_MovementDisplayGroupElement);

                    // The list element is attached to the group before it is filled. The entries
                    // added in the inner loop still end up in the document.
                    var Options_MovementDisplaysElement = new XElement("Options_MovementDisplays");
                    Options_MovementDisplayGroupElement.Add(Options_MovementDisplaysElement);
                    // Within a group, displays are sorted by MovementDisplay_id. The group id
                    // written on each display comes from the display itself, not from the
                    // enclosing group, so any value it holds is written as it stands.
                    foreach (var o1 in o.Options_MovementDisplays.OrderBy(o => o.MovementDisplay_id))
                    {
                        var Options_MovementDisplayElement = new XElement("Options_MovementDisplay",
                            new XElement("MovementDisplayGroup_id", o1.MovementDisplayGroup_id),
                            new XElement("MovementDisplay_id", o1.MovementDisplay_id),
                            new XElement("Visible", o1.Visible),
                            new XElement("IsSelected_Site", o1.IsSelected_Site),
                            new XElement("IsSelected_Network", o1.IsSelected_Network),
                            new XElement("IsSelected_Route", o1.IsSelected_Route),
                            new XElement("IsSelected_Assign", o1.IsSelected_Assign));
                        Options_MovementDisplaysElement.Add(Options_MovementDisplayElement);
                    }
                }
            }
            {
                var Options_LaneDisplaysElement = new XElement("Options_LaneDisplays");
                UserSettingModelElement.Add(Options_LaneDisplaysElement);
                // Lane displays use the same six-field layout as approach displays, keyed and
                // sorted by LaneDisplay_id.
                foreach (var o in Options_LaneDisplays.OrderBy(o => o.LaneDisplay_id))
                {
                    var Options_LaneDisplayElement = new XElement("Options_LaneDisplay",
                        new XElement("LaneDisplay_id", o.LaneDisplay_id),
                        new XElement("Visible", o.Visible),
                        new XElement("IsSelected_Site", o.IsSelected_Site),
                        new XElement("IsSelected_Network", o.IsSelected_Network),
                        new XElement("IsSelected_Route", o.IsSelected_Route),
                        new XElement("IsSelected_Assign", o.IsSelected_Assign));
                    Options_LaneDisplaysElement.Add(Options_LaneDisplayElement);
                }
            }
            {
                var Options_DetailedTableGroupsElement = new XElement("Options_DetailedTableGroups");
                UserSettingModelElement.Add(Options_DetailedTableGroupsElement);
                // Groups are sorted by GroupID. For example, groups 3, 1 and 2 in the collection
                // are written in the order 1, 2, 3, each with its nested Options_DetailedTables
                // list.
                foreach (var o in Options_DetailedTableGroups.OrderBy(g => g.GroupID))
                {
                    var Options_DetailedTableGroupElement = new XElement("Options_DetailedTableGroup", new XElement("GroupID", o.GroupID));
                    Options_DetailedTableGroupsElement.Add(Options_DetailedTableGroupElement);

                    var Options_DetailedTablesElement = new XElement("Options_DetailedTables");
                    Options_DetailedTableGroupElement.Add(Options_DetailedTablesElement);
                    // Tables within a group are sorted by TableID. Each table repeats its own
                    // GroupID next to TableID and Visible.
                    foreach (var o1 in o.Options_DetailedTables.OrderBy(o => o.TableID))
                    {
                        var Options_DetailedTableElement = new XElement("Options_DetailedTable",
                            new XElement("GroupID", o1.GroupID),
                            new XElement("TableID", o1.TableID),
                            new XElement("Visible", o1.Visible));
                        Options_DetailedTablesElement.Add(Options_DetailedTableElement);
                    }
                }
            }
            {
                var Options_OutputGraphsElement = new XElement("Options_OutputGraphs");
                UserSettingModelElement.Add(Options_OutputGraphsElement);
                // Only the id and the Visible flag are stored per graph, in Graphid order.
                foreach (var o in Options_OutputGraphs.OrderBy(g => g.Graphid))
                {
                    var Options_OutputGraphElement = new XElement("Options_OutputGraph",
                        new XElement("Graphid", o.Graphid),
                        new XElement("Visible", o.Visible));
                    Options_OutputGraphsElement.Add(Options_OutputGraphElement);
                }
            }
            {
                var Options_VariableRunsElement = new XElement("Options_VariableRuns");
                UserSettingModelElement.Add(Options_VariableRunsElement);
                // Variable runs are written the same way as graphs, in VariableRun_id order.
                foreach (var o in Options_VariableRuns.OrderBy(g => g.VariableRun_id))
                {
                    var Options_VariableRunElement = new XElement("Options_VariableRun",
                        new XElement("VariableRun_id", o.VariableRun_id),
                        new XElement("Visible", o.Visible));
                    Options_VariableRunsElement.Add(Options_VariableRunElement);
                }
            }    
            {
                var Options_AssignODsPerformanceElement = new XElement("Options_AssignODsPerformance");
                UserSettingModelElement.Add(Options_AssignODsPerformanceElement);
                foreach (var o in Options_AssignODsPerformance.OrderBy(g => g.ODPerformance_id))
                {
                    // As with the route options, each entry carries the container's own name,
                    // Options_AssignODsPerformance, and holds only its id and Visible flag.
                    var Options_AssignODsPerformanceElementItem = new XElement("Options_AssignODsPerformance",
                        new XElement("ODPerformance_id", o.ODPerformance_id),
                        new XElement("Visible", o.Visible));
                    Options_AssignODsPerformanceElement.Add(Options_AssignODsPerformanceElementItem);
                }
            }                                         
            {
                var Options_AssignODPresetReportsElement = new XElement("Options_AssignODPresetReports");
                UserSettingModelElement.Add(Options_AssignODPresetReportsElement);
                // Entries are sorted by Position, but only ReportID and IsSelected are written.
                // The Position value itself is not stored, so the order of the entries in the file
                // is its only trace.
                foreach (var o in Options_AssignODPresetReports.OrderBy(g => g.Position))
                {
                    var Options_AssignODPresetReportsElementItem = new XElement("Options_AssignODPresetReports",
                        new XElement("ReportID", o.ReportID),
                        new XElement("IsSelected", o.IsSelected));
                    Options_AssignODPresetReportsElement.Add(Options_AssignODPresetReportsElementItem);
                }
            }
            {
                var Options_StandardReportsElement = new XElement("Options_StandardReports");
                UserSettingModelElement.Add(Options_StandardReportsElement);
                // Ordering is by ReportID, then by Option within equal ReportIDs. For example,
                // entries (2, b), (1, z) and (2, a) are written as (1, z), (2, a), (2, b).
                foreach (var o in Options_StandardReports.OrderBy(o => o.ReportID).ThenBy(o => o.Option))
                {
                    var Options_StandardReportElement = new XElement("Options_StandardReport",
                        new XElement("ReportID", o.ReportID),
                        new XElement("Option", o.Option),
                        new XElement("IsSelected", o.IsSelected));
                    Options_StandardReportsElement.Add(Options_StandardReportElement);
                }
            }
            {
                var Options_StandardReportMCsElement = new XElement("Options_StandardReportMCs");
                UserSettingModelElement.Add(Options_StandardReportMCsElement);
                // The same two-key ordering as the standard reports, with MC_class as the second
                // key within each ReportID.
                foreach (var o in Options_StandardReportMCs.OrderBy(o => o.ReportID).ThenBy(o => o.MC_class))
                {
                    var Options_StandardReportMCElement = new XElement("Options_StandardReportMC",
                        new XElement("ReportID", o.ReportID),
                        new XElement("MC_class", o.MC_class),
                        new XElement("IsSelected", o.IsSelected));
                    Options_StandardReportMCsElement.Add(Options_StandardReportMCElement);
                }
            }            
            {
                var Options_UserReportsElement = new XElement("Options_UserReports");
                UserSettingModelElement.Add(Options_UserReportsElement);
                // User report options use UserReportOptionID as the first sort key and Option as
                // the second, mirroring the standard reports above.
                foreach (var o in Options_UserReports.OrderBy(o => o.UserReportOptionID).ThenBy(o => o.Option))
                {
                    var Options_UserReportElement = new XElement("Options_UserReport",
                        new XElement("UserReportOptionID", o.UserReportOptionID),
                        new XElement("Option", o.Option),
                        new XElement("IsSelected", o.IsSelected));
                    Options_UserReportsElement.Add(Options_UserReportElement);
                }
            }
            {
                var Options_UserReportMCsElement = new XElement("Options_UserReportMCs");
                UserSettingModelElement.Add(Options_UserReportMCsElement);
                // The same ordering again, by UserReportOptionID and then MC_class within each id.
                foreach (var o in Options_UserReportMCs.OrderBy(o => o.UserReportOptionID).ThenBy(o => o.MC_class))
                {
                    var Options_UserReportMCElement = new XElement("Options_UserReportMC",
                        new XElement("UserReportOptionID", o.UserReportOptionID),
                        new XElement("MC_class", o.MC_class),
                        new XElement("IsSelected", o.IsSelected));
                    Options_UserReportMCsElement.Add(Options_UserReportMCElement);
                }
            }                    
            {
                var StandardReportSettingsElement = new XElement("StandardReportSettings");
                UserSettingModelElement.Add(StandardReportSettingsElement);
                // Report settings are sorted by ReportID. Each setting element holds its ReportID
                // followed by a StandardReportFragmentSettings list.
                foreach (var o in StandardReportSettings.OrderBy(g => g.ReportID))
                {
                    var StandardReportSettingElement = new XElement("StandardReportSetting",
                        new XElement("ReportID", o.ReportID));
                    StandardReportSettingsElement.Add(StandardReportSettingElement);

                    var StandardReportFragmentSettingsElement = new XElement("StandardReportFragmentSettings");
                    StandardReportSettingElement.Add(StandardReportFragmentSettingsElement);
                    // Fragments within a report are sorted by ReportFragmentID. Each fragment
                    // writes ten values, including its own ReportID and the Has and Visible flags
                    // for its summary, footnotes and legend.
                    foreach (var o1 in o.StandardReportFragmentSettings.OrderBy(o => o.ReportFragmentID))
                    {
                        var StandardReportFragmentSettingElement = new XElement("StandardReportFragmentSetting",
                            new XElement("ReportFragmentID", o1.ReportFragmentID),
                            new XElement("ReportID", o1.ReportID),
                            new XElement("Visible", o1.Visible),
                            new XElement("HasReportFragmentPageBreak", o1.HasReportFragmentPageBreak),
                            new XElement("HasSummary", o1.HasSummary),
                            new XElement("HasFootnotes", o1.HasFootnotes),
                            new XElement("HasLegend", o1.HasLegend),
                            new XElement("SummaryVisible", o1.SummaryVisible),
                            new XElement("FootnotesVisible", o1.FootnotesVisible),
                            new XElement("LegendVisible", o1.LegendVisible));
                        StandardReportFragmentSettingsElement.Add(StandardReportFragmentSettingElement);
                    }
                }
            }
            {
                var CategoriesElement = new XElement("Categories");
                UserSettingModelElement.Add(CategoriesElement);
                // Categories are sorted by Position, and Position is also stored, so a reader can
                // rebuild the order from the values as well as from entry order. A null Name
                // produces an empty element.
                foreach (var o in Categories.OrderBy(g => g.Position))
                {
                    var CategoryElement = new XElement("Category",
                        new XElement("Name", o.Name),
                        new XElement("Position", o.Position));
                    CategoriesElement.Add(CategoryElement);
                }
            }
            {
                var Options_OutputPDFNamingElement = new XElement("Options_OutputPDFNaming");
                UserSettingModelElement.Add(Options_OutputPDFNamingElement);
                // PDF naming items are sorted by Position, and each item is written under the
                // container's own name with ItemID, Position and IsSelected.
                foreach (var o in Options_OutputPDFNaming.OrderBy(g => g.Position))
                {
                    var Options_OutputPDFNamingOptionElement = new XElement("Options_OutputPDFNaming",
                        new XElement("ItemID", o.ItemID),
                        new XElement("Position", o.Position),
                        new XElement("IsSelected", o.IsSelected));
                    Options_OutputPDFNamingElement.Add(Options_OutputPDFNamingOptionElement);
                }
            }
            {
                var UserWorkspaceElement = new XElement("UserWorkspace");
                // The workspace goes back to the ExportDataToXML pattern, with its layout again
                // decided by that helper.
                ExportDataToXML(UserWorkspace, UserWorkspaceElement);
                UserSettingModelElement.Add(UserWorkspaceElement);
            }                  
            {
                var UserWindowPlacementElement = new XElement("UserWindowPlacement");
                // Window placement is the last section. Right after it the document is saved. When
                // xmlFilePath is null, the default name is a relative path, resolved against the
                // process's current directory, and an existing file at the target path is
                // overwritten.
                ExportDataToXML(UserWindowPlacement, UserWindowPlacementElement); 
                UserSettingModelElement.Add(UserWindowPlacementElement);
            }

            // Save the XML document with the specified path or default "UserSettingModel.xml"
            UserSettingXML.Save(xmlFilePath ?? "UserSettingModel.xml");
        }
    }
}

/*
 * Reads a saved user-settings XML file and copies its values onto the objects this model already
 * holds, one section at a time. ImportFromUserXMLFile opens the file and checks that the root
 * element's local name is UserSettingModel. It then dispatches each child element by its local
 * name in a switch. Single-object sections go to ImportDataFromXML. Keyed collections are walked
 * entry by entry and matched to existing items by one or two integer IDs before
 * TryReadBooleanFromXML and TryReadInt32FromXML set individual fields. The Mrulists and Categories
 * lists are rebuilt and renumbered. After reading, each StandardReportSetting's Visible is
 * recomputed from its fragments, so that pass depends on the fragment flags imported first.
 */
using System.Xml.Serialization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using CommunityToolkit.Mvvm.ComponentModel;
using Serilog;
using System;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using AlroVex.SI.Mapping;
using AlroVex.SI.Data;

namespace AlroVex.SI.UI.UserSettings
{
    public partial class UserSettingModel
    {
        /// <summary>
        /// Changes the existing model in place rather than returning a new one. A section absent
        /// from the file leaves its current values untouched. Sections are processed in document
        /// order, so if a section appears twice the later one overwrites fields the earlier one
        /// set. Any exception from opening, parsing or an integer cast propagates to the caller,
        /// and the sections already applied stay applied.
        /// </summary>
        public void ImportFromUserXMLFile(string xmlFilePath)
        {
            // FileMode.Open requires the file to exist, so a missing path throws here before
            // anything in the model changes. The using block disposes the stream on every exit
            // path, including the early return and exceptions thrown while parsing.
            using (var stream = new FileStream(xmlFilePath, FileMode.Open, FileAccess.Read))
            {
                // The whole file is parsed into memory first, so malformed XML throws an
                // XmlException here, again before any setting is touched.
                var document = XDocument.Load(stream);
                // Elements() on an XDocument yields only the single root element, so this just
                // checks whether the root is named UserSettingModel. Comparing LocalName ignores
                // any XML namespace. Every other name match in this method works the same way.
                var root = document.Elements().FirstOrDefault(e => e.Name.LocalName.Equals("UserSettingModel"));
                if (root != null)
                {
                    // Only direct children of the root are visited here. Each one names a settings
                    // section, and nested entries are reached by the explicit loops inside the
                    // cases.
                    foreach (var element in root.Elements())
                    {
                        // Collection cases update only items already in the model and never create
                        // new ones. The exceptions are Mrulists and Categories, which rebuild
                        // their lists from the file.
                        switch (element.Name.LocalName)
                        {
                            case "Option":
                                // Single-object sections are handed whole to ImportDataFromXML
                                // along with the model's existing instance as the target. The same
                                // call shape recurs for the other single-object sections below.
                                ImportDataFromXML(element, Option);
                                break;
                            case "UserWorkspace":
                                ImportDataFromXML(element, UserWorkspace);
                                break;
                            case "FileVersion":
                                ImportDataFromXML(element, FileVersion);
                                break;
                            case "UserWindowPlacement":
                                ImportDataFromXML(element, UserWindowPlacement);
                                break;
                            case "Mrulists":
                                // A Mrulists element with no children is treated like an absent
                                // one, and the current list is kept. Only when it has at least one
                                // child, of any name, is the list replaced.
                                if (element.HasElements)
                                {
                                    // Clearing first makes the file the only source of the list.
                                    // If every entry below is skipped, the list ends up empty.
                                    Mrulists.Clear();
                                    foreach (var mrulistsElements in element.Elements().Where(e => e.Name.LocalName.Equals("Mrulist")))
                                    {
                                        XElement? elementPosition = mrulistsElements.Elements().FirstOrDefault(e => e.Name.LocalName.Equals("Position"));
                                        XElement? paneName = mrulistsElements.Elements().FirstOrDefault(e => e.Name.LocalName.Equals("Filename"));
                                        // An entry is added only if it has both a Position and a
                                        // non-empty Filename; otherwise it is dropped without
                                        // error. The Filename child is held in the variable named
                                        // paneName.
                                        if (elementPosition != null && paneName != null && !string.IsNullOrEmpty(paneName.Value))
                                        {
                                            int number = 0;
                                            // A Position that is not a valid integer does not
                                            // throw. int.TryParse leaves number at 0, so the entry
                                            // sorts toward the front before renumbering. Example:
                                            // Position "x" reads as 0, ahead of an entry read as
                                            // 3.
                                            int.TryParse(elementPosition.Value, out number);
                                            Mrulist mrulistToAdd = new Mrulist {
                                                Position = number,
                                                Filename = paneName.Value };
                                            Mrulists.Add(mrulistToAdd);
                                        }
                                    }
                                    // Renumbers the entries to 0, 1, 2 and so on, in ascending
                                    // order of the positions read. ToList fixes the sorted order
                                    // before ForEach rewrites the Position values the sort was
                                    // keyed on. OrderBy is stable, so ties keep file order.
                                    // Example: A, B and C read with positions 5, 2 and 2 end as
                                    // A=2, B=0, C=1. Only Position changes; the list keeps its
                                    // insertion order.
                                    int mrulistsPosition = 0;
                                    System.Linq.Enumerable.ToList(
                                        System.Linq.Enumerable.OrderBy(Mrulists, o => o.Position)
                                    ).ForEach(o => o.Position = mrulistsPosition++);
                                }
                                break;
                            case "Options_Interface":
                                ImportDataFromXML(element, Options_Interface);
                                break;
                            case "Options_RouteOutput":
                                ImportDataFromXML(element, Options_RouteOutput);
                                break;
                            case "Options_Report":
                                ImportDataFromXML(element, Options_Report);
                                break;
                            case "Options_OutputPDFNaming":
                                // The loop variable has the same name as the model's
                                // Options_OutputPDFNaming collection. That is why the lookup below
                                // reaches the collection through this. Renaming either one needs
                                // care to keep the two apart.
                                foreach (var Options_OutputPDFNaming in element.Elements().Where(e => e.Name.LocalName.Equals("Options_OutputPDFNaming")))
                                {
                                    XElement? itemID = Options_OutputPDFNaming.Elements().FirstOrDefault(e => e.Name.LocalName.Equals("ItemID"));
                                    if (itemID != null)
                                    {
                                        // The explicit (int) conversion on XElement parses the
                                        // element text and throws FormatException if it is not an
                                        // integer, which aborts the rest of the import. The same
                                        // holds for every (int) cast on an ID element in this
                                        // method. The anonymous object only carries the parsed
                                        // value into the lambda below.
                                        var optionIdOutputPDFNaming = new
                                        {
                                            itemID = (int)itemID
                                        };
                                        // Entries are matched to existing items by ItemID. An ID
                                        // with no matching item is skipped, so the file can update
                                        // naming options the model already has but never add new
                                        // ones. If the file repeats an ID, the later entry wins.
                                        var itemToSet = System.Linq.Enumerable.FirstOrDefault(this.Options_OutputPDFNaming, x => x.ItemID == optionIdOutputPDFNaming.itemID);
                                        if (itemToSet != null)
                                        {
                                            bool isSelected = false;
                                            int position = 0;
                                            // Each field is assigned only when the helper returns
                                            // true. Otherwise the item keeps its current value
                                            // instead of taking the local's default of false or 0.
                                            if (TryReadBooleanFromXML(Options_OutputPDFNaming.Elements(), "IsSelected", out isSelected))
                                            {
                                                itemToSet.IsSelected = isSelected;
                                            }
                                            // Position from the file is written as it stands.
                                            // Unlike Mrulists and Categories, naming positions are
                                            // not renumbered afterwards.
                                            if (TryReadInt32FromXML(Options_OutputPDFNaming.Elements(), "Position", out position))
                                            {
                                                itemToSet.Position = position;
                                            }
                                        }
                                    }
                                }
                                break;
                            case "Options_MovementDisplayGroups":
                                // The lookup has two levels. Each group entry is matched by
                                // MovementDisplayGroup_id to an existing group. The displays
                                // nested under its Options_MovementDisplays child are then matched
                                // by MovementDisplay_id within that group only.
                                foreach (var Options_MovementDisplayGroup in element.Elements().Where(e => e.Name.LocalName.Equals("Options_MovementDisplayGroup")))
                                {
                                    XElement? movementDisplayGroupID = Options_MovementDisplayGroup.Elements().FirstOrDefault(e => e.Name.LocalName.Equals("MovementDisplayGroup_id"));
                                    if (movementDisplayGroupID != null)
                                    {
                                        var movementDisplayGroupIdGroup = new
                                        {
                                            groupID = (int)movementDisplayGroupID
                                        };
                                        // A group ID with no existing group skips the whole entry,
                                        // including every display nested under it.
                                        var movementDisplayGroup = System.Linq.Enumerable.FirstOrDefault(Options_MovementDisplayGroups, g => g.MovementDisplayGroup_id == movementDisplayGroupIdGroup.groupID);
                                        if (movementDisplayGroup != null)
                                        {
                                            XElement? movementDisplays = Options_MovementDisplayGroup.Elements().FirstOrDefault(e => e.Name.LocalName.Equals("Options_MovementDisplays"));
                                            // A group entry with no Options_MovementDisplays
                                            // child, or an empty one, changes nothing in that
                                            // group.
                                            if (movementDisplays != null && movementDisplays.HasElements)
                                            {
                                                foreach (var Options_MovementDisplay in movementDisplays.Elements().Where(e => e.Name.LocalName.Equals("Options_MovementDisplay")))
                                                {
                                                    XElement? movementDisplayID = Options_MovementDisplay.Elements().FirstOrDefault(e => e.Name.LocalName.Equals("MovementDisplay_id"));
                                                    if (movementDisplayID != null)
                                                    {
                                                        var movementDisplayIdOrieontationDisplay = new
                                                        {
                                                            itemID = (int)movementDisplayID
                                                        };
                                                        // Searching
                                                        // movementDisplayGroup.Options_MovementDisplays
                                                        // keeps the match inside the group found above. The
                                                        // same display ID under another group entry updates
                                                        // that group's item instead.
                                                        var movementItemToSet = System.Linq.Enumerable.FirstOrDefault(movementDisplayGroup.Options_MovementDisplays, b => b.MovementDisplay_id == movementDisplayIdOrieontationDisplay.itemID);
                                                        if (movementItemToSet != null)
                                                        {
                                                            // visible and isSelected are reused across several
                                                            // flags. Each flag is assigned only inside the
                                                            // branch whose read returned true, so a value left
                                                            // from an earlier read is never applied to a later
                                                            // field.
                                                            bool visible = false, isSelected = false;
                                                            if (TryReadBooleanFromXML(Options_MovementDisplay.Elements(), "Visible", out visible))
                                                            {
                                                                movementItemToSet.Visible = visible;
                                                            }
                                                            if (TryReadBooleanFromXML(Options_MovementDisplay.Elements(), "IsSelected_Site", out isSelected))
                                                            {
                                                                movementItemToSet.IsSelected_Site = isSelected;
                                                            }
                                                            if (TryReadBooleanFromXML(Options_MovementDisplay.Elements(), "IsSelected_Network", out isSelected))
                                                            {
                                                                movementItemToSet.IsSelected_Network = isSelected;
                                                            }
                                                            if (TryReadBooleanFromXML(Options_MovementDisplay.Elements(), "IsSelected_Route", out isSelected))
                                                            {
                                                                movementItemToSet.IsSelected_Route = isSelected;
                                                            }
                                                            if (TryReadBooleanFromXML(Options_MovementDisplay.Elements(), "IsSelected_Assign", out isSelected))
                                                            {
                                                                movementItemToSet.IsSelected_Assign = isSelected;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                break;
                            case "Options_DetailedTableGroups":
                                // Follows the same two-level pattern as the movement display
                                // groups. The group is matched by GroupID, then each nested
                                // Options_DetailedTable by TableID inside that group's own
                                // Options_DetailedTables. Only Visible is imported for a table.
                                foreach (var group in element.Elements().Where(e => e.Name.LocalName.Equals("Options_DetailedTableGroup")))
                                {
                                    XElement? groupID = group.Elements().FirstOrDefault(e => e.Name.LocalName.Equals("GroupID"));
                                    if (groupID != null)
                                    {
                                        var grpOrient = new
                                        {
                                            groupID = (int)groupID
                                        };
                                        // An unmatched GroupID drops the group entry together with
                                        // all the tables listed under it.
                                        var detailedTableGroup = System.Linq.Enumerable.FirstOrDefault(Options_DetailedTableGroups, OrientD => OrientD.GroupID == grpOrient.groupID);
                                        if (detailedTableGroup != null)
                                        {
                                            XElement? options_DetailedTables = group.Elements().FirstOrDefault(e => e.Name.LocalName.Equals("Options_DetailedTables"));
                                            if (options_DetailedTables != null && options_DetailedTables.HasElements)
                                            {
                                                foreach (var options_DetailedTable in options_DetailedTables.Elements().Where(e => e.Name.LocalName.Equals("Options_DetailedTable")))
                                                {
                                                    XElement? tableID = options_DetailedTable.Elements().FirstOrDefault(e => e.Name.LocalName.Equals("TableID"));
                                                    if (tableID != null)
                                                    {
                                                        var detailedTableGroupID = new
                                                        {
                                                            itemID = (int)tableID
                                                        };
                                                        var detailedTableItemToSet = System.Linq.Enumerable.FirstOrDefault(detailedTableGroup.Options_DetailedTables, OrientDetailed => OrientDetailed.TableID == detailedTableGroupID.itemID);
                                                        if (detailedTableItemToSet != null)
                                                        {
                                                            bool visible = false;
                                                            if (TryReadBooleanFromXML(options_DetailedTable.Elements(), "Visible", out visible))
                                                            {
                                                                detailedTableItemToSet.Visible = visible;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                break;
                            case "Options_UserReports":
                                foreach (var Options_UserReport in element.Elements().Where(e => e.Name.LocalName.Equals("Options_UserReport")))
                                {
                                    XElement? userReportOptionID = Options_UserReport.Elements().FirstOrDefault(e => e.Name.LocalName.Equals("UserReportOptionID"));
                                    XElement? optionID = Options_UserReport.Elements().FirstOrDefault(e => e.Name.LocalName.Equals("Option"));

                                    // Both UserReportOptionID and Option must be present; an entry
                                    // missing either one is skipped. Because both are cast with
                                    // (int), a non-numeric value in either throws.
                                    if (userReportOptionID != null)
                                    {
                                        if (optionID != null)
                                        {
                                            var userReportOptionIdOptions_UserReflport = new
                                            {
                                                itemID1 = (int)userReportOptionID,
                                                itemID2 = (int)optionID
                                            };
                                            // Matches on both IDs at once. Example: an entry with
                                            // UserReportOptionID 4 and Option 2 updates only the
                                            // item holding 4 and 2, not one holding 4 and 3.
                                            var userReportItemToSet = System.Linq.Enumerable.FirstOrDefault(Options_UserReports, OrientStaticReport => (OrientStaticReport.UserReportOptionID == userReportOptionIdOptions_UserReflport.itemID1) && (OrientStaticReport.Option == userReportOptionIdOptions_UserReflport.itemID2));
                                            if (userReportItemToSet != null)
                                            {
                                                bool isSelected = false;
                                                if (TryReadBooleanFromXML(Options_UserReport.Elements(), "IsSelected", out isSelected))
                                                {
                                                    userReportItemToSet.IsSelected = isSelected;
                                                }
                                            }
                                        }
                                    }
                                }
                                break;
                            case "Options_UserReportMCs":
                                // Matched on the pair UserReportOptionID and MC_class, the same
                                // way as Options_UserReports but with MC_class in place of Option.
                                // Only IsSelected is imported.
                                foreach (var Options_UserReportMC in element.Elements().Where(e => e.Name.LocalName.Equals("Options_UserReportMC")))
                                {
                                    XElement? userReportOptionMCID = Options_UserReportMC.Elements().FirstOrDefault(e => e.Name.LocalName.Equals("UserReportOptionID"));
                                    XElement? MC_class = Options_UserReportMC.Elements().FirstOrDefault(e => e.Name.LocalName.Equals("MC_class"));

                                    if (userReportOptionMCID != null)
                                    {
                                        if (MC_class != null)
                                        {
                                            var userReportOptionIdMCIdOptions_UserReflport = new
                                            {
                                                itemID1 = (int)userReportOptionMCID,
                                                itemID2 = (int)MC_class
                                            };
                                            var userReportItemToSet = System.Linq.Enumerable.FirstOrDefault(Options_UserReportMCs, OrientUserReport => (OrientUserReport.UserReportOptionID == userReportOptionIdMCIdOptions_UserReflport.itemID1) && (OrientUserReport.MC_class == userReportOptionIdMCIdOptions_UserReflport.itemID2));
                                            if (userReportItemToSet != null)
                                            {
                                                bool isSelected = false;
                                                if (TryReadBooleanFromXML(Options_UserReportMC.Elements(), "IsSelected", out isSelected))
                                                {
                                                    userReportItemToSet.IsSelected = isSelected;
                                                }
                                            }
                                        }
                                    }
                                }
                                break;
                            case "Options_StandardReports":
                                // Standard reports are keyed by ReportID together with Option.
                                // Both elements are required, and the first item holding both
                                // values receives IsSelected.
                                foreach (var Options_StandardReport in element.Elements().Where(e => e.Name.LocalName.Equals("Options_StandardReport")))
                                {
                                    XElement? reportID = Options_StandardReport.Elements().FirstOrDefault(e => e.Name.LocalName.Equals("ReportID"));
                                    XElement? optionID = Options_StandardReport.Elements().FirstOrDefault(e => e.Name.LocalName.Equals("Option"));
                                    if (reportID != null)
                                    {
                                        if (optionID != null)
                                        {
                                            var optionIDReportID = new
                                            {
                                                itemID1 = (int)reportID,
                                                itemID2 = (int)optionID
                                            };
                                            var StandardReportItemToSet = System.Linq.Enumerable.FirstOrDefault(Options_StandardReports, OrientStaticReport => (OrientStaticReport.ReportID == optionIDReportID.itemID1) && (OrientStaticReport.Option == optionIDReportID.itemID2));
                                            if (StandardReportItemToSet != null)
                                            {
                                                bool isSelected = false;
                                                if (TryReadBooleanFromXML(Options_StandardReport.Elements(), "IsSelected", out isSelected))
                                                {
                                                    StandardReportItemToSet.IsSelected = isSelected;
                                                }
                                            }
                                        }
                                    }
                                }
                                break;
                            case "Options_StandardReportMCs":
                                // Works like the standard report case above, with MC_class as the
                                // second key in place of Option.
                                foreach (var Options_StandardReportMC in element.Elements().Where(e => e.Name.LocalName.Equals("Options_StandardReportMC")))
                                {
                                    XElement? reportID = Options_StandardReportMC.Elements().FirstOrDefault(e => e.Name.LocalName.Equals("ReportID"));
                                    XElement? mcClassID = Options_StandardReportMC.Elements().FirstOrDefault(e => e.Name.LocalName.Equals("MC_class"));
                                    if (reportID != null)
                                    {
                                        if (mcClassID != null)
                                        {
                                            var mcClassReportID = new
                                            {
                                                itemID1 = (int)reportID,
                                                itemID2 = (int)mcClassID
                                            };
                                            var StandardReportMCItemToSet = System.Linq.Enumerable.FirstOrDefault(Options_StandardReportMCs, OrientStaticReport => (OrientStaticReport.ReportID == mcClassReportID.itemID1) && (OrientStaticReport.MC_class == mcClassReportID.itemID2));
                                            if (StandardReportMCItemToSet != null)
                                            {
                                                bool isSelected = false;
                                                if (TryReadBooleanFromXML(Options_StandardReportMC.Elements(), "IsSelected", out isSelected))
                                                {
                                                    StandardReportMCItemToSet.IsSelected = isSelected;
                                                }
                                            }
                                        }
                                    }
                                }
                                break;
                            case "StandardReportSettings":
                                // Child entries are named StandardReportSetting, in the singular.
                                // Each is matched by ReportID, then its
                                // StandardReportFragmentSetting children are matched by
                                // ReportFragmentID within that report's own fragment list.
                                foreach (var Options_StandardReportSettings in element.Elements().Where(e => e.Name.LocalName.Equals("StandardReportSetting")))
                                {
                                    XElement? StandardReportElement = Options_StandardReportSettings.Elements().FirstOrDefault(e => e.Name.LocalName.Equals("ReportID"));
                                    if (StandardReportElement != null)
                                    {
                                        var StandardReportFragmentReportID = new
                                        {
                                            reportID = (int)StandardReportElement
                                        };
                                        var rs = System.Linq.Enumerable.FirstOrDefault(StandardReportSettings, OrientStaticReport => OrientStaticReport.ReportID == StandardReportFragmentReportID.reportID);
                                        if (rs != null)
                                        {
                                            XElement? StandardReportFragmentSettings = Options_StandardReportSettings.Elements().FirstOrDefault(e => e.Name.LocalName.Equals("StandardReportFragmentSettings"));
                                            // A matched report with no fragment block changes
                                            // nothing here. Its Visible is still recomputed by the
                                            // loop that runs after the file is read.
                                            if (StandardReportFragmentSettings != null && StandardReportFragmentSettings.HasElements)
                                            {
                                                foreach (var StandardReportFragmentSetting in StandardReportFragmentSettings.Elements().Where(e => e.Name.LocalName.Equals("StandardReportFragmentSetting")))
                                                {
                                                    XElement? reportFragmentIDElement = StandardReportFragmentSetting.Elements().FirstOrDefault(e => e.Name.LocalName.Equals("ReportFragmentID"));
                                                    if (reportFragmentIDElement != null)
                                                    {
                                                        var StandardReportFragmentReportFragmentID = new
                                                        {
                                                            itemID = (int)reportFragmentIDElement
                                                        };
                                                        // Fragments are searched only in rs, the report
                                                        // matched above. The same ReportFragmentID under
                                                        // another report updates that report's fragment
                                                        // instead.
                                                        var StandardReportFragmentItemToSet = System.Linq.Enumerable.FirstOrDefault(rs.StandardReportFragmentSettings, SFR => SFR.ReportFragmentID == StandardReportFragmentReportFragmentID.itemID);
                                                        if (StandardReportFragmentItemToSet != null)
                                                        {
                                                            // Each of these eight flags is applied only when its
                                                            // own read returns true, so the file may carry any
                                                            // subset of them. The fragment Visible set here is
                                                            // what the closing loop uses to derive the
                                                            // report-level Visible.
                                                            bool visible = false, summaryVisible = false, legendVisible = false, hasSummary = false, hasLegend = false, footnotesVisible = false, hasFootnotes = false, hasReportFragmentPageBreak = false;
                                                            if (TryReadBooleanFromXML(StandardReportFragmentSetting.Elements(), "Visible", out visible))
                                                            {
                                                                StandardReportFragmentItemToSet.Visible = visible;
                                                            }
                                                            if (TryReadBooleanFromXML(StandardReportFragmentSetting.Elements(), "HasReportFragmentPageBreak", out hasReportFragmentPageBreak))
                                                            {
                                                                StandardReportFragmentItemToSet.HasReportFragmentPageBreak = hasReportFragmentPageBreak;
                                                            }
                                                            if (TryReadBooleanFromXML(StandardReportFragmentSetting.Elements(), "HasSummary", out hasSummary))
                                                            {
                                                                StandardReportFragmentItemToSet.HasSummary = hasSummary;
                                                            }
                                                            if (TryReadBooleanFromXML(StandardReportFragmentSetting.Elements(), "HasFootnotes", out hasFootnotes))
                                                            {
                                                                StandardReportFragmentItemToSet.HasFootnotes = hasFootnotes;
                                                            }
                                                            if (TryReadBooleanFromXML(StandardReportFragmentSetting.Elements(), "HasLegend", out hasLegend))
                                                            {
                                                                StandardReportFragmentItemToSet.HasLegend = hasLegend;
                                                            }
                                                            if (TryReadBooleanFromXML(StandardReportFragmentSetting.Elements(), "SummaryVisible", out summaryVisible))
                                                            {
                                                                StandardReportFragmentItemToSet.SummaryVisible = summaryVisible;
                                                            }
                                                            if (TryReadBooleanFromXML(StandardReportFragmentSetting.Elements(), "FootnotesVisible", out footnotesVisible))
                                                            {
                                                                StandardReportFragmentItemToSet.FootnotesVisible = footnotesVisible;
                                                            }
                                                            if (TryReadBooleanFromXML(StandardReportFragmentSetting.Elements(), "LegendVisible", out legendVisible))
                                                            {
                                                                StandardReportFragmentItemToSet.LegendVisible = legendVisible;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                break;
                            case "Options_AssignDisplayRouteOptions":
                                // Entries are selected by the same name as the section,
                                // Options_AssignDisplayRouteOptions. An entry with any other name
                                // is ignored.
                                foreach (var Options_AssignDisplayRouteOption in element.Elements().Where(e => e.Name.LocalName.Equals("Options_AssignDisplayRouteOptions")))
                                {
                                    XElement? AssignODisplayPos = Options_AssignDisplayRouteOption.Elements().FirstOrDefault(e => e.Name.LocalName.Equals("Position"));
                                    if (AssignODisplayPos != null)
                                    {
                                        var Options_AssignDisplayRouteOptionsIDPos = new
                                        {
                                            itemPos = (int)AssignODisplayPos
                                        };
                                        // Items here are located by their Position value, not by
                                        // an ID. The Position in the file must equal an item's
                                        // current Position for its five selection flags to be
                                        // applied.
                                        var Options_AssignDisplayRouteOptionsToSet = System.Linq.Enumerable.FirstOrDefault(this.Options_AssignDisplayRouteOptions, x => x.Position == Options_AssignDisplayRouteOptionsIDPos.itemPos);
                                        if (Options_AssignDisplayRouteOptionsToSet != null)
                                        {
                                            bool isSelected = false;
                                            if (TryReadBooleanFromXML(Options_AssignDisplayRouteOption.Elements(), "IsSelected_Approach", out isSelected))
                                            {
                                                Options_AssignDisplayRouteOptionsToSet.IsSelected_Approach = isSelected;
                                            }
                                            if (TryReadBooleanFromXML(Options_AssignDisplayRouteOption.Elements(), "IsSelected_Lane", out isSelected))
                                            {
                                                Options_AssignDisplayRouteOptionsToSet.IsSelected_Lane = isSelected;
                                            }
                                            if (TryReadBooleanFromXML(Options_AssignDisplayRouteOption.Elements(), "IsSelected_Movement", out isSelected))
                                            {
                                                Options_AssignDisplayRouteOptionsToSet.IsSelected_Movement = isSelected;
                                            }
                                            if (TryReadBooleanFromXML(Options_AssignDisplayRouteOption.Elements(), "IsSelected_Flow", out isSelected))
                                            {
                                                Options_AssignDisplayRouteOptionsToSet.IsSelected_Flow = isSelected;
                                            }
                                            if (TryReadBooleanFromXML(Options_AssignDisplayRouteOption.Elements(), "IsSelected_Demand", out isSelected))
                                            {
                                                Options_AssignDisplayRouteOptionsToSet.IsSelected_Demand = isSelected;
                                            }
                                        }
                                    }
                                }
                                break;
                            case "Options_VariableRuns":
                                foreach (var Options_VariableRun in element.Elements().Where(e => e.Name.LocalName.Equals("Options_VariableRun")))
                                {
                                    XElement? VariableRunID = Options_VariableRun.Elements().FirstOrDefault(e => e.Name.LocalName.Equals("VariableRun_id"));

                                    if (VariableRunID != null)
                                    {
                                        var VariableRunIDVariableRunID = new
                                        {
                                            itemID = (int)VariableRunID
                                        };
                                        // Variable runs are matched by VariableRun_id, and only
                                        // Visible is imported. IDs with no matching item are
                                        // ignored.
                                        var VariableRunItem = System.Linq.Enumerable.FirstOrDefault(this.Options_VariableRuns, x => x.VariableRun_id == VariableRunIDVariableRunID.itemID);
                                        if (VariableRunItem != null)
                                        {
                                            bool visible = false;
                                            if (TryReadBooleanFromXML(Options_VariableRun.Elements(), "Visible", out visible))
                                            {
                                                VariableRunItem.Visible = visible;
                                            }
                                        }
                                    }
                                }
                                break;
                            case "Options_AssignODDisplays":
                                ImportDataFromXML(element, Options_AssignODDisplays);
                                break;
                            case "Options_AssignBinODVolumes":
                                ImportDataFromXML(element, Options_AssignBinODVolumes);
                                break;
                            case "Options_AssignODsPerformance":
                                // Entries carry the same name as the section. The ID comes from
                                // the ODPerformance_id child, held in the variable named
                                // visibleElement.
                                foreach (var Options_AssignODsPerformance in element.Elements().Where(e => e.Name.LocalName.Equals("Options_AssignODsPerformance")))
                                {
                                    XElement? visibleElement = Options_AssignODsPerformance.Elements().FirstOrDefault(e => e.Name.LocalName.Equals("ODPerformance_id"));
                                    if (visibleElement != null)
                                    {
                                        var optionAssignODsPerformanceToSet = new
                                        {
                                            itemID = (int)visibleElement
                                        };
                                        // Each item's ODPerformance_id is converted with
                                        // Convert.ToInt32 and compared with the value parsed from
                                        // the file. The search stops at the first item where they
                                        // are equal.
                                        var OptionToSet = System.Linq.Enumerable.FirstOrDefault(this.Options_AssignODsPerformance, o => System.Convert.ToInt32(o.ODPerformance_id) == optionAssignODsPerformanceToSet.itemID);
                                        if (OptionToSet != null)
                                        {
                                            bool visible = false;
                                            if (TryReadBooleanFromXML(Options_AssignODsPerformance.Elements(), "Visible", out visible))
                                            {
                                                OptionToSet.Visible = visible;
                                            }
                                        }
                                    }
                                }
                                break;
                            case "Options_SignalTimingOutput":
                                ImportDataFromXML(element, Options_SignalTimingOutput);
                                break;
                            case "Options_LaneDisplays":
                                foreach (var Options_LaneDisplay in element.Elements().Where(e => e.Name.LocalName.Equals("Options_LaneDisplay")))
                                {
                                    XElement? laneDisplayID = Options_LaneDisplay.Elements().FirstOrDefault(e => e.Name.LocalName.Equals("LaneDisplay_id"));

                                    if (laneDisplayID != null)
                                    {
                                        var laneDisplayIdOptionLaneDisplay = new
                                        {
                                            itemID = (int)laneDisplayID
                                        };
                                        // Lane displays follow the movement display shape but have
                                        // only one level. The item is matched by LaneDisplay_id,
                                        // then Visible and the four IsSelected flags are applied,
                                        // each only on a successful read.
                                        var laneDisplayItemToSet = System.Linq.Enumerable.FirstOrDefault(Options_LaneDisplays, f => f.LaneDisplay_id == laneDisplayIdOptionLaneDisplay.itemID);
                                        if (laneDisplayItemToSet != null)
                                        {
                                            // As in the movement displays, isSelected is shared by
                                            // the four IsSelected reads. Each value is used only
                                            // inside the branch whose read returned true.
                                            bool visible = false, isSelected = false;
                                            if (TryReadBooleanFromXML(Options_LaneDisplay.Elements(), "Visible", out visible))
                                            {
                                                laneDisplayItemToSet.Visible = visible;
                                            }
                                            if (TryReadBooleanFromXML(Options_LaneDisplay.Elements(), "IsSelected_Site", out isSelected))
                                            {
                                                laneDisplayItemToSet.IsSelected_Site = isSelected;
                                            }
                                            if (TryReadBooleanFromXML(Options_LaneDisplay.Elements(), "IsSelected_Network", out isSelected))
                                            {
                                                laneDisplayItemToSet.IsSelected_Network = isSelected;
                                            }
                                            if (TryReadBooleanFromXML(Options_LaneDisplay.Elements(), "IsSelected_Route", out isSelected))
                                            {
                                                laneDisplayItemToSet.IsSelected_Route = isSelected;
                                            }
                                            if (TryReadBooleanFromXML(Options_LaneDisplay.Elements(), "IsSelected_Assign", out isSelected))
                                            {
                                                laneDisplayItemToSet.IsSelected_Assign = isSelected;
                                            }
                                        }
                                    }
                                }
                                break;
                            case "Options_ApproachDisplays":
                                foreach (var Options_ApproachDisplay in element.Elements().Where(e => e.Name.LocalName.Equals("Options_ApproachDisplay")))
                                {
                                    XElement? approachDisplayID = Options_ApproachDisplay.Elements().FirstOrDefault(e => e.Name.LocalName.Equals("ApproachDisplay_id"));

                                    if (approachDisplayID != null)
                                    {
                                        var approachDisplayIdOptions_ApproachDisplay = new
                                        {
                                            itemID = (int)approachDisplayID
                                        };
                                        // Approach displays are handled exactly like lane
                                        // displays, keyed by ApproachDisplay_id instead.
                                        var approachDisplayItemToSet = System.Linq.Enumerable.FirstOrDefault(Options_ApproachDisplays, p => p.ApproachDisplay_id == approachDisplayIdOptions_ApproachDisplay.itemID);
                                        if (approachDisplayItemToSet != null)
                                        {
                                            bool visible = false, isSelected = false;
                                            if (TryReadBooleanFromXML(Options_ApproachDisplay.Elements(), "Visible", out visible))
                                            {
                                                approachDisplayItemToSet.Visible = visible;
                                            }
                                            if (TryReadBooleanFromXML(Options_ApproachDisplay.Elements(), "IsSelected_Site", out isSelected))
                                            {
                                                approachDisplayItemToSet.IsSelected_Site = isSelected;
                                            }
                                            if (TryReadBooleanFromXML(Options_ApproachDisplay.Elements(), "IsSelected_Network", out isSelected))
                                            {
                                                approachDisplayItemToSet.IsSelected_Network = isSelected;
                                            }
                                            if (TryReadBooleanFromXML(Options_ApproachDisplay.Elements(), "IsSelected_Route", out isSelected))
                                            {
                                                approachDisplayItemToSet.IsSelected_Route = isSelected;
                                            }
                                            if (TryReadBooleanFromXML(Options_ApproachDisplay.Elements(), "IsSelected_Assign", out isSelected))
                                            {
                                                approachDisplayItemToSet.IsSelected_Assign = isSelected;
                                            }
                                        }
                                    }
                                }
                                break;
                            case "Options_GATripsDisplay":
                                ImportDataFromXML(element, Options_GATripsDisplay);
                                break;
                            case "Options_TripMatrix":
                                ImportDataFromXML(element, Options_TripMatrix);
                                break;
                            case "Options_VolumeDisplay":
                                ImportDataFromXML(element, Options_VolumeDisplay);
                                break;
                            case "Options_ProjectSummary":
                                ImportDataFromXML(element, Options_ProjectSummary);
                                break;
                            case "Options_DesireLinesDisplay":
                                ImportDataFromXML(element, Options_DesireLinesDisplay);
                                break;
                            case "Options_AssignODTripDisplays":
                                // Each trip display is matched on ODPerformance_id.
                                foreach (var Options_AssignODTripDisplayElement in element.Elements().Where(e => e.Name.LocalName.Equals("Options_AssignODTripDisplay")))
                                {
                                    int oDPerformanceID;
                                    // Unlike the other keyed sections, the ID is read with
                                    // TryReadInt32FromXML rather than an (int) cast. An entry is
                                    // processed only when that read returns true.
                                    if (TryReadInt32FromXML(Options_AssignODTripDisplayElement.Elements(), "ODPerformance_id", out oDPerformanceID))
                                    {
                                        // The target collection here is
                                        // Options_AssignODTripDisplay, singular. An ID with no
                                        // matching item skips the entry.
                                        var tripDisplayItemToSet = Options_AssignODTripDisplay.FirstOrDefault(x => x.ODPerformance_id == oDPerformanceID);
                                        if (tripDisplayItemToSet != null)
                                        {
                                            // The matched item and its whole entry element go to
                                            // ImportDataFromXML. Every field of the trip display
                                            // comes through that helper rather than being set one
                                            // by one here.
                                            ImportDataFromXML(Options_AssignODTripDisplayElement, tripDisplayItemToSet);
                                        }
                                    }
                                }
                                break;
                            case "Options_OutputGraphs":
                                foreach (var Options_OutputGraph in element.Elements().Where(e => e.Name.LocalName.Equals("Options_OutputGraph")))
                                {
                                    XElement? graphID = Options_OutputGraph.Elements().FirstOrDefault(e => e.Name.LocalName.Equals("Graphid"));
                                    if (graphID != null)
                                    {
                                        var graphIDOptions_OutputGraph = new
                                        {
                                            itemID = (int)graphID
                                        };
                                        // Output graphs are matched on the Graphid child and
                                        // receive only Visible. Unmatched IDs are skipped.
                                        var graphIDItemToSet = System.Linq.Enumerable.FirstOrDefault(Options_OutputGraphs, WU => WU.Graphid == graphIDOptions_OutputGraph.itemID);
                                        if (graphIDItemToSet != null)
                                        {
                                            Boolean visibleElementBool = false;
                                            if (TryReadBooleanFromXML(Options_OutputGraph.Elements(), "Visible", out visibleElementBool))
                                            {
                                                graphIDItemToSet.Visible = visibleElementBool;
                                            }
                                        }
                                    }
                                }
                                break;
                            case "Options_AssignODPresetReports":
                                // Entries are selected under the section's own plural name and
                                // matched by ReportID. Only IsSelected is imported.
                                foreach (var Options_AssignODPresetReport in element.Elements().Where(e => e.Name.LocalName.Equals("Options_AssignODPresetReports")))
                                {
                                    XElement? reportIDElement = Options_AssignODPresetReport.Elements().FirstOrDefault(e => e.Name.LocalName.Equals("ReportID"));
                                    if (reportIDElement != null)
                                    {
                                        var AssignODPresetReportIDReportID = new
                                        {
                                            itemID = (int)reportIDElement
                                        };
                                        var AssignODPresetReportItemToSet = System.Linq.Enumerable.FirstOrDefault<Options_AssignODPresetReports>(this.Options_AssignODPresetReports, AssignODPresetReport => AssignODPresetReport.ReportID == AssignODPresetReportIDReportID.itemID);
                                        if (AssignODPresetReportItemToSet != null)
                                        {
                                            bool isSelected = false;
                                            if (TryReadBooleanFromXML(Options_AssignODPresetReport.Elements(), "IsSelected", out isSelected))
                                            {
                                                AssignODPresetReportItemToSet.IsSelected = isSelected;
                                            }
                                        }
                                    }
                                }
                                break;
                            case "Categories":
                                // Unlike Mrulists, Categories is cleared without checking for
                                // children. An empty Categories element leaves the model with no
                                // categories.
                                Categories.Clear();
                                foreach (var categories in element.Elements().Where(e => e.Name.LocalName.Equals("Category")))
                                {
                                    // A Category entry with no child elements is skipped before
                                    // any read is attempted.
                                    if (categories.HasElements)
                                    {
                                        string? categoryName = null;
                                        TryReadStringFromXML(categories.Elements(), "Name", out categoryName);
                                        // A category is added only if it has a non-empty Name.
                                        // Position is optional; when it cannot be read, the item
                                        // keeps the value a new Category starts with.
                                        if (!string.IsNullOrEmpty(categoryName))
                                        {
                                            Category categoryToAdd = new Category();
                                            categoryToAdd.Name = categoryName;
                                            int categoryPosition = 0;
                                            if (TryReadInt32FromXML(categories.Elements(), "Position", out categoryPosition))
                                            {
                                                categoryToAdd.Position = categoryPosition;
                                            }
                                            Categories.Add(categoryToAdd);
                                        }
                                    }
                                }
                                // Categories are renumbered the same way as Mrulists. Positions
                                // become 0, 1, 2 and so on in ascending order of what was read,
                                // with ties kept in file order. This runs even when no category
                                // was added.
                                int categoriesPosition = 0;
                                System.Linq.Enumerable.ToList(
                                    System.Linq.Enumerable.OrderBy(Categories, c => c.Position)
                                ).ForEach(c => c.Position = categoriesPosition++);
                                break;
                            // Unknown section names fall through here and are skipped without
                            // error.
                            default:
                                break;
                        }
                    }
                }
                else
                {
                    // A file whose root is not named UserSettingModel changes nothing. It also
                    // skips the report visibility pass below, and the caller gets no indication of
                    // it.
                    return;
                }
            }
            // Runs after the file is closed and every section is applied. It derives each report's
            // tri-state Visible from its fragments' Visible flags, for every report in the model,
            // including ones the file did not mention.
            foreach (StandardReportSetting rd in StandardReportSettings)
            {
                // All fragments visible gives true, none visible gives false, and a mix gives
                // null. Example: true, true gives true; false, false gives false; true, false
                // gives null. All returns true for an empty list, so a report with no fragments
                // becomes true.
                if (rd.StandardReportFragmentSettings.All(o => o.Visible == true))
                {
                    rd.Visible = true;
                }
                else if (!rd.StandardReportFragmentSettings.Any(o => o.Visible == true))
                {
                    rd.Visible = false;
                }
                else
                {
                    // null marks a report whose fragments are only partly visible, such as
                    // fragments true, false, true.
                    rd.Visible = null;
                }
            }
        }
    }
}

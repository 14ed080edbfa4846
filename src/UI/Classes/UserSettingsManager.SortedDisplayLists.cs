using System;
using System.Linq;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.Classes;

/// <summary>
/// Manages working copy of user settings, which are initially loaded from file,
/// updated by the user via the user interface if need be, and serialised and saved
/// to file on closure of the software.
/// </summary>
public static partial class UserSettingsManager
{
    // Flat ordered list of the movement displays in group 5, used in the settings UI matrix
    public static System.Collections.Generic.IEnumerable<Options_MovementDisplay> SortedOptions_MovementInputs =>
        SortedOptions_MovementDisplayGroups
            .Where(g => g.MovementDisplayGroup_id == 5)
            .SelectMany(g => g.Options_MovementDisplays.OrderBy(d => d.Position));

    /// <summary>
    /// Movement display list for the All-MC settings tab.
    /// </summary>
    public static System.Collections.Generic.IEnumerable<Options_MovementDisplay> SortedOptions_MovementInputsAllMC =>
        SortedOptions_MovementDisplayGroups
            .Where(g => g.MovementDisplayGroup_id == 5)
            .SelectMany(g => g.Options_MovementDisplays
                .Where(md =>
                    md.MovementDisplay_id == 50 ||
                    md.MovementDisplay_id == 41 ||
                    md.MovementDisplay_id == 40 ||
                    md.MovementDisplay_id == 39)
                .OrderBy(d => d.Position));

    /// <summary>
    /// Movement display list used when the By-MC setting column has MC checkboxes checked.
    /// Leaves out the rows shown in the All-MC list.
    /// </summary>
    public static System.Collections.Generic.IEnumerable<Options_MovementDisplay> SortedOptions_MovementInputsByMC =>
        SortedOptions_MovementDisplayGroups
            .Where(g => g.MovementDisplayGroup_id == 5)
            .SelectMany(g => g.Options_MovementDisplays
                .Where(md => !(
                    md.MovementDisplay_id == 50 ||
                    md.MovementDisplay_id == 41 ||
                    md.MovementDisplay_id == 40 ||
                    md.MovementDisplay_id == 39))
                .OrderBy(d => d.Position));

    /// <summary>
    /// Each access re-sorts the context list, so the result reflects changes made since the last
    /// read.
    /// </summary>
    public static System.Collections.Generic.IEnumerable<Options_LaneDisplay> SortedOptions_LaneDisplays =>
        _context.Options_LaneDisplays.OrderBy(d => d.Position);

    public static System.Collections.Generic.IEnumerable<Options_AssignDisplayRouteOptions> Options_AssignDisplayRouteOptions
    {
        get
        {
            // Unlike the other lists here, this one fails with a clear message before Initialise
            // has run; the others throw on the null context.
            if (_context is null)
                throw new InvalidOperationException("UserSettingsManager.Initialise() must be called before accessing Options_AssignDisplayRouteOptions.");
            return _context.Options_AssignDisplayRouteOptions;
        }
    }

    public static System.Collections.Generic.IEnumerable<Options_AssignDisplayRouteOptions> SortedOptions_AssignDisplayRouteOptions =>
        _context.Options_AssignDisplayRouteOptions.OrderBy(d => d.Position);

    /// <summary>
    /// Rows with a null Name are left out as well as hidden ones, so this list can be shorter than
    /// the Visible flags alone suggest.
    /// </summary>
    public static System.Collections.Generic.IEnumerable<Options_LaneDisplay> SortedOptions_LaneDisplays_visible =>
        SortedOptions_LaneDisplays.Where(d => d.Visible && d.Name != null);

    /// <summary>
    /// Unordered, across all groups; use SortedOptions_DetailedTables where display order matters.
    /// </summary>
    public static System.Collections.Generic.IEnumerable<Options_DetailedTable> Options_DetailedTables =>
        _context.Options_DetailedTableGroups.SelectMany(g => g.Options_DetailedTables);

    /// <summary>
    /// Tables are ordered by Position inside each group, and the groups by their own Position, so a
    /// table's place depends first on its group.
    /// </summary>
    public static System.Collections.Generic.IEnumerable<Options_DetailedTable> SortedOptions_DetailedTables =>
    SortedOptions_DetailedTablesGroups
        .SelectMany(g => g.Options_DetailedTables.OrderBy(t => t.Position));


    public static System.Collections.Generic.IEnumerable<Options_DetailedTableGroup> SortedOptions_DetailedTablesGroups =>
        _context.Options_DetailedTableGroups.OrderBy(g => g.Position);

    public static System.Collections.Generic.IEnumerable<Options_ApproachDisplay> SortedOptions_ApproachDisplays =>
        _context.Options_ApproachDisplays.OrderBy(o => o.Position);

    /// <summary>
    /// Keeps the Position order of SortedOptions_ApproachDisplays; only hidden rows are removed.
    /// </summary>
    public static System.Collections.Generic.IEnumerable<Options_ApproachDisplay> SortedOptions_ApproachDisplays_visible =>
        SortedOptions_ApproachDisplays.Where(o => o.Visible);

    /// <summary>
    /// Only options 3 and 4 of report 201 are offered, ordered by option number rather than
    /// Position, so a reorder of Position in settings does not change this list.
    /// </summary>
    public static System.Collections.Generic.IEnumerable<Options_StandardReport> SortedNetworkLayoutDisplayTypeOptions =>
        _context.Options_StandardReports.Where(
                o => o.Option is 3 or 4 &&
                o.ReportID == 201)
            .OrderBy(o => o.Option);
}

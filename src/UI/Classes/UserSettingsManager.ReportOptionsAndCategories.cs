/*
 * Exposes the settings held in _context as static properties, and each property or method that
 * reads _context throws InvalidOperationException while it is still null, so Initialise() must run
 * first. The four report-option collections are built on first read as sorted ObservableCollection
 * copies and cached in their backing fields. The category and display properties instead return
 * LINQ queries over the context, so they are evaluated afresh on each enumeration.
 * UpdateCategories replaces the context's category set and renumbers positions, and the sorted
 * movement-display properties build on one another.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.Classes
{
    public static partial class UserSettingsManager
    {
        /// <summary>
        /// Built once from the context sorted by Position; the ObservableCollection copies the
        /// items, so settings added to the context afterwards do not show up in this cached
        /// instance.
        /// </summary>
        public static ObservableCollection<StandardReportSetting> StandardReportSettings
        {
            get
            {
                if (_context == null)
                    throw new InvalidOperationException("UserSettingsManager.Initialise() must be called before accessing StandardReportSettings.");
                if (_StandardReportSettings == null)
                    _StandardReportSettings = new ObservableCollection<StandardReportSetting>(_context.StandardReportSettings.OrderBy(o => o.Position));
                return _StandardReportSettings;
            }
        }
        public static ObservableCollection<Options_StandardReport> Options_StandardReports
        {
            get
            {
                if (_context == null)
                    throw new InvalidOperationException("UserSettingsManager.Initialise() must be called before accessing Options_StandardReports.");
                if (_Options_StandardReports == null)
                {
                    // Sorted by ReportID here, not Position, so reports appear in ID order.
                    var temp = new ObservableCollection<Options_StandardReport>(_context.Options_StandardReports.OrderBy(o => o.ReportID));
                    _Options_StandardReports = temp;
                }
                return _Options_StandardReports;
            }
        }

        public static ObservableCollection<Options_StandardReportMC> Options_StandardReportMCs
        {
            get
            {
                if (_context == null)
                    throw new InvalidOperationException("UserSettingsManager.Initialise() must be called before accessing Options_StandardReportMCs.");
                if (_Options_StandardReportMCs == null)
                    _Options_StandardReportMCs = new ObservableCollection<Options_StandardReportMC>(_context.Options_StandardReportMCs.OrderBy(o => o.ReportID));
                return _Options_StandardReportMCs;
            }
        }
        public static ObservableCollection<Options_UserReportMC> Options_UserReportMCs
        {
            get
            {
                if (_context == null)
                    throw new InvalidOperationException("UserSettingsManager.Initialise() must be called before accessing Options_UserReportMCs.");
                if (_Options_UserReportMCs == null)
                    _Options_UserReportMCs = new ObservableCollection<Options_UserReportMC>(_context.Options_UserReportMCs);
                return _Options_UserReportMCs;
            }
        }

        public static ObservableCollection<string> SuggestedCategories
        {
            // Returns the backing field with no Initialise check, so reading it never throws.
            get => _SuggestedCategories;
        }

        public static HashSet<Category> Categories
        {
            get
            {
                if (_context == null)
                    throw new InvalidOperationException("UserSettingsManager.Initialise() must be called before accessing Categories.");
                // Returns the live set itself, so adds and removes made by callers change the
                // context directly.
                return _context.Categories;
            }
        }

        public static IEnumerable<Category> SortedCategories
        {
            get
            {
                if (_context == null)
                    throw new InvalidOperationException("UserSettingsManager.Initialise() must be called before accessing SortedCategories.");
                // Deferred query, so each enumeration sorts by the Position values current at that
                // moment.
                return _context.Categories.OrderBy(c => c.Position);
            }
        }

        /// <summary>
        /// Clears the context's set, then re-adds the given categories sorted by Position and
        /// renumbered from 0 with no gaps. For example, positions 3, 7, 10 become 0, 1, 2. Equal
        /// positions keep their input order because OrderBy is stable. The passed Category objects
        /// are changed in place. An empty input leaves the set empty.
        /// </summary>
        public static void UpdateCategories(IEnumerable<Category> categories)
        {
            if (_context == null)
                throw new InvalidOperationException("UserSettingsManager.Initialise() must be called before updating categories.");
            _context.Categories.Clear();
            int pos = 0;
            foreach (var c in categories.OrderBy(c => c.Position).ToList())
            {
                c.Position = pos++;
                _context.Categories.Add(c);
            }
        }

        public static IEnumerable<Options_ApproachDisplay> Options_ApproachDisplays
        {
            get
            {
                if (_context == null)
                    throw new InvalidOperationException("UserSettingsManager.Initialise() must be called before accessing Options_ApproachDisplays.");
                return _context.Options_ApproachDisplays;
            }
        }

        public static IEnumerable<Options_MovementDisplayGroup> SortedOptions_MovementDisplayGroups
        {
            get
            {
                if (_context == null)
                    throw new InvalidOperationException("UserSettingsManager.Initialise() must be called before accessing SortedOptions_MovementDisplayGroups.");
                return _context.Options_MovementDisplayGroups.OrderBy(g => g.Position);
            }
        }

        public static IEnumerable<Options_MovementDisplay> Options_MovementDisplays
        {
            get
            {
                if (_context == null)
                    throw new InvalidOperationException("UserSettingsManager.Initialise() must be called before accessing Options_MovementDisplays.");
                // Flattens every group's displays in the groups' own order, with no sorting or
                // filtering.
                return _context.Options_MovementDisplayGroups.SelectMany(g => g.Options_MovementDisplays); ;
            }
        }

        public static IEnumerable<Options_LaneDisplay> Options_LaneDisplays
        {
            get
            {
                if (_context == null)
                    throw new InvalidOperationException("UserSettingsManager.Initialise() must be called before accessing Options_LaneDisplays.");
                return _context.Options_LaneDisplays;
            }
        }

        public static IEnumerable<Options_MovementDisplay> SortedOptions_MovementDisplays
        {
            // Groups are taken in Position order and any group whose id is 5 is skipped. Within
            // each group, the displays are sorted by Position, so the result is ordered by group
            // first and then by display position.
            get => SortedOptions_MovementDisplayGroups.Where(md => md.MovementDisplayGroup_id != 5).SelectMany(g => g.Options_MovementDisplays.OrderBy(d => d.Position));
        }

        public static IEnumerable<Options_MovementDisplay> SortedOptions_MovementDisplays_visible
        {
            // Further drops displays that are not Visible or have a null Name, keeping the
            // group-then-position order.
            get => SortedOptions_MovementDisplays.Where(d => d.Visible && d.Name != null);
        }
    }
}

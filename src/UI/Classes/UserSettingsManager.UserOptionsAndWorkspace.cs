using System;

namespace AlroVex.SI.UI.Classes
{
    public static partial class UserSettingsManager
    {
        /// <summary>
        /// These static events are raised with no sender instance. Handlers stay referenced for the
        /// life of the process unless they unsubscribe.
        /// </summary>
        public static event EventHandler OnShowAllArrivalTypesThreeConfirmationChanged;

        public static event EventHandler ShowAllVehMovementidResetConfirmationChanged;

        public static event EventHandler ShowAllPedMovementidResetConfirmationChanged;

        public static event EventHandler ShowDoYouWantToSaveConfirmationChanged;

        public static event EventHandler ShowUnitConflictMessageChanged;

        public static event EventHandler ShowRoadNamesChanged;

        public static event EventHandler ShowRouteMovementsChanged;

        public static event EventHandler IsAssignVolumeModeChanged;

        /// <summary>
        /// Raised when the route limit used for trip performance changes.
        /// </summary>
        public static event EventHandler MaxNumberRoutesTripPerformanceChanged;

        /// <summary>
        /// Returns true if UserSettingsManager has been initialised.
        /// </summary>
        public static bool IsInitialised 
        { 
            // Readiness depends only on _context being set; callers can test this first to avoid
            // the InvalidOperationException thrown by the accessors below.
            get { return (_context != null); }
        }

        /// <summary>
        /// Gets a reference to options of the current instance of UserSettingsManager.
        /// </summary>
        public static UserSettings.Option UserOptions
        {
            get
            {
                // Both the context and its Option must be set; a context without options still
                // throws, unlike the other accessors, which check only the context.
                if (_context == null || _context.Option == null)
                {
                    throw new System.InvalidOperationException("UserSettingsManager.Initialise() must be called before accessing UserOptions.");
                }
                return _context.Option;
            }
        }

        /// <summary>
        /// Gets a reference to workspace options of the current instance of UserSettingsManager.
        /// </summary>
        public static UserSettings.UserWorkspace UserWorkspace
        {
            get
            {
                if (_context == null)
                {
                    throw new System.InvalidOperationException("UserSettingsManager.Initialise() must be called before accessing UserWorkspace.");
                }
                // Only _context is checked, so this can still return null if the context holds no
                // workspace.
                return _context.UserWorkspace;
            }
        }

        /// <summary>
        /// Gets a reference to window placement options of the current instance of UserSettingsManager.
        /// </summary>
        public static UserSettings.UserWindowPlacement UserWindowPlacement
        {
            get
            {
                if (_context == null)
                {
                    throw new System.InvalidOperationException("UserSettingsManager.Initialise() must be called before accessing UserWindowPlacement.");
                }
                return _context.UserWindowPlacement;
            }
        }
        /// <summary>
        /// Gets a reference to MRU options of the current instance of UserSettingsManager.
        /// </summary>
        public static System.Collections.ObjectModel.ObservableCollection<UserSettings.Mrulist> MRUList
        {
            get
            {
                if (_context == null)
                {
                    throw new System.InvalidOperationException("UserSettingsManager.Initialise() must be called before accessing MRUList.");
                }
                // Returns the separately held _mrulist, not a member of _context, so a non-null
                // context is the only precondition and the result may still be null.
                return _mrulist;
            }
        }

    }
}

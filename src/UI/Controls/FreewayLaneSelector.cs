/*
 * A WPF selector control, derived from SiteBasedSelector, that exposes a two-way flag and three
 * type-level routed commands: add a lane in this direction, add a lane in the opposite direction,
 * and delete a lane. The static constructor runs once for the type. It sets the per-direction lane
 * limit, points the default style at this type, and creates and class-binds the commands. Changing
 * IsTwoWay goes through the static dependency-property callback to a virtual instance method,
 * which asks the control to redraw.
 */
using System.Windows;
using System.Windows.Input;

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// Represents a control that allows a user to select the number of lanes
    /// in a User Class lane for use on a freeway.
    /// </summary>
    public class FreewayLaneSelector : SiteBasedSelector
    {
        #region Constants

        /// <summary>
        /// Holds no value until the static constructor assigns 6.
        /// </summary>
        public static int MAX_FREEWAY_DIRECTION_LANES;

        #endregion

        #region Static Fields

        /// <summary>
        /// Created once per type in InitialiseCommands and exposed through read-only static
        /// properties, so every instance and every XAML reference shares the same command objects.
        /// </summary>
        private static RoutedCommand _addFreewayLaneThisDirectionCommand;
        private static RoutedCommand _addFreewayLaneOppositeDirectionCommand;
        private static RoutedCommand _deleteFreewayLaneCommand;

        #endregion

        #region Dependency Properties

        /// <summary>
        /// Defaults to false, and any change invokes the static callback below.
        /// </summary>
        public static readonly DependencyProperty IsTwoWayProperty = DependencyProperty.Register(
            nameof(IsTwoWay), typeof(bool), typeof(FreewayLaneSelector),
            new UIPropertyMetadata(false, IsTwoWayPropertyChanged));

        #endregion

        #region Dependency Property Accessors and Callbacks

        /// <summary>
        /// Property-changed callbacks are static, so this casts the owner and forwards to the
        /// instance. The property is registered with FreewayLaneSelector as owner, so obj is this
        /// type or a subclass.
        /// </summary>
        private static void IsTwoWayPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            ((obj as FreewayLaneSelector)!).IsTwoWayPropertyChanged(args);
        }

        public bool IsTwoWay
        {
            get => (bool)GetValue(IsTwoWayProperty);
            set => SetValue(IsTwoWayProperty, value);
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Runs once before the type is first used, so the command properties are non-null by the
        /// time any style or binding reads them.
        /// </summary>
        static FreewayLaneSelector()
        {
            MAX_FREEWAY_DIRECTION_LANES = 6;
            // Makes WPF look up the default template under this type's key instead of the base
            // class key.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(FreewayLaneSelector),
                new FrameworkPropertyMetadata(typeof(FreewayLaneSelector)));
            InitialiseCommands();
        }

        #endregion

        #region Commands and Command Handling

        public static RoutedCommand AddFreewayLaneThisDirectionCommand => _addFreewayLaneThisDirectionCommand;

        public static RoutedCommand AddFreewayLaneOppositeDirectionCommand => _addFreewayLaneOppositeDirectionCommand;

        public static RoutedCommand DeleteFreewayLaneCommand => _deleteFreewayLaneCommand;

        private static void InitialiseCommands()
        {
            _addFreewayLaneThisDirectionCommand = new RoutedCommand("AddFreewayLaneThisDirection",
                typeof(FreewayLaneSelector));
            // A class binding applies to every FreewayLaneSelector, so the command raised inside
            // any instance reaches these static handlers with that instance as sender.
            CommandManager.RegisterClassCommandBinding(typeof(FreewayLaneSelector),
                new CommandBinding(_addFreewayLaneThisDirectionCommand,
                    OnAddFreewayLaneThisDirectionExecuted,
                    OnAddFreewayLaneThisDirectionCanExecute));
            _addFreewayLaneOppositeDirectionCommand = new RoutedCommand("AddFreewayLaneOppositeDirection",
                typeof(FreewayLaneSelector));
            CommandManager.RegisterClassCommandBinding(typeof(FreewayLaneSelector),
                new CommandBinding(_addFreewayLaneOppositeDirectionCommand,
                    OnAddFreewayLaneOppositeDirectionExecuted,
                    OnAddFreewayLaneOppositeDirectionCanExecute));
            _deleteFreewayLaneCommand = new RoutedCommand("DeleteFreewayLane",
                typeof(FreewayLaneSelector));
            CommandManager.RegisterClassCommandBinding(typeof(FreewayLaneSelector),
                new CommandBinding(_deleteFreewayLaneCommand, OnDeleteFreewayLaneExecuted,
                    OnDeleteFreewayLaneCanExecute));
        }

        private static void OnAddFreewayLaneThisDirectionExecuted(object sender, ExecutedRoutedEventArgs args)
        {
        }

        private static void OnAddFreewayLaneThisDirectionCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
        }

        private static void OnAddFreewayLaneOppositeDirectionExecuted(object sender, ExecutedRoutedEventArgs args)
        {
        }

        private static void OnAddFreewayLaneOppositeDirectionCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
        }

        private static void OnDeleteFreewayLaneExecuted(object sender, ExecutedRoutedEventArgs args)
        {
        }

        private static void OnDeleteFreewayLaneCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
        }

        #endregion

        #region General Methods

        /// <summary>
        /// Protected virtual so subclasses can extend the reaction; the base only invalidates
        /// rendering so the new flag is drawn.
        /// </summary>
        protected virtual void IsTwoWayPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            InvalidateVisual();
        }

        #endregion
    }
}

using System.Windows;

using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Windows
    {
    /// <summary>
    /// Interaction logic for TextInputDialog.xaml
    /// </summary>
    public partial class TextInputDialog : MasterDialog
        {
        #region Bindable properties

        /// <summary>
        /// User's dialog input
        /// </summary>
        public string Text
            {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
            }

        /// <summary>
        /// With no metadata, Text starts as null rather than empty until the user types or a caller
        /// assigns a value.
        /// </summary>
        public static DependencyProperty TextProperty = DependencyProperty.Register(
            "Text", typeof(string), typeof(TextInputDialog), null);    // null means no default value specified
        #endregion Bindable properties

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public TextInputDialog()
            {
            InitializeComponent();
            }
        #endregion Constructor

        #region Event Handlers
        private void MasterDialog_Loaded(object sender, RoutedEventArgs e)
            {
            // Focus goes to the text box once the dialog has loaded, so the user can type at once
            // without clicking.
            textBox.Focus();
            }

        #endregion Event Handlers


        #region Abstract methods implementation

        protected override void DoRejectChanges()
            {
            // do nothing as changes were not accepted - no editing
            }

        protected override void DoAcceptChanges()
            {
            // nothing to do as user has finished entering text
            }

        /// <summary>
        /// Any text, including empty or null, is accepted, so the dialog never blocks closing on
        /// validation.
        /// </summary>
        protected override bool DoValidateChanges()
            {
            return true;
            }
        #endregion Abstract methods implementation
        }
    }

using System.Collections.Generic;
using System.Windows.Data;
using System.Windows.Input;
using AlroVex.SI.UI.Classes;

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// A text box for the ID of an item: its Text binding is checked by an <see cref="IDValidationRule"/>,
    /// so an empty ID or one already in the ID list fails. The ID lists are the rule's and are shared
    /// by every box; the text a box holds when it takes the focus stays valid while it is edited.
    /// </summary>
    public class ValidatedIDBox : ValidatedTextBox
    {
        private static readonly IDValidationRule _validator = new IDValidationRule();

        public static List<string> VolumeBinIDsCollection
        {
            get => IDValidationRule.VolumeBinIDsCollection;
            set => IDValidationRule.VolumeBinIDsCollection = value;
        }

        public static List<string> ZoneIDsCollection
        {
            get => IDValidationRule.ZoneIDsCollection;
            set => IDValidationRule.ZoneIDsCollection = value;
        }

        public static List<string> AssignODVolumesCollection
        {
            get => IDValidationRule.ODVolumesCollection;
            set => IDValidationRule.ODVolumesCollection = value;
        }

        public static List<string> TripMatrixIDsCollection
        {
            get => IDValidationRule.TripMatrixIDsCollection;
            set => IDValidationRule.TripMatrixIDsCollection = value;
        }

        public static List<string> FixedPathsIDsCollection
        {
            get => IDValidationRule.FixedPathsIDsCollection;
            set => IDValidationRule.FixedPathsIDsCollection = value;
        }

        public static List<string> AssignScenarioIDsCollection
        {
            get => IDValidationRule.AssignScenarioIDsCollection;
            set => IDValidationRule.AssignScenarioIDsCollection = value;
        }

        public static List<string> SiteScenarioIDsCollection
        {
            get => IDValidationRule.SiteScenarioIDsCollection;
            set => IDValidationRule.SiteScenarioIDsCollection = value;
        }

        public static List<string> NetworkScenarioIDsCollection
        {
            get => IDValidationRule.NetworkScenarioIDsCollection;
            set => IDValidationRule.NetworkScenarioIDsCollection = value;
        }

        public static List<string> AssignNetworkIDsCollection
        {
            get => IDValidationRule.AssignNetworkIDsCollection;
            set => IDValidationRule.AssignNetworkIDsCollection = value;
        }

        /// <summary>
        /// Forgets the text the last focused box held, so no ID in the lists passes as unchanged.
        /// </summary>
        public static void ClearPreviousText()
        {
            _validator.PreviousText = "";
        }

        protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus(e);
            _validator.PreviousText = Text;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            var binding = BindingOperations.GetBinding(this, TextProperty);
            if (binding != null && !binding.ValidationRules.Contains(_validator))
                binding.ValidationRules.Add(_validator);
        }
    }
}

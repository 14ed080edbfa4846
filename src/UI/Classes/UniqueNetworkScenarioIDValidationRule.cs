using System.Windows.Controls;
using System.Linq;
using System.Globalization;
using System.Reflection;
using AlroVex.SI.UI.Windows.NetworkWindows;

namespace AlroVex.SI.UI.Classes
{
    /// <summary>
    /// Rejects a network scenario ID that is empty or already used by another scenario in
    /// ScenarioCollection. The scenario's own current ID is accepted.
    /// </summary>
    public class UniqueNetworkScenarioIDValidationRule : ValidationRule
    {
        NetworkScenarioCollectionContainer _ScenarioCollection;

        /// <summary>
        /// Gets or sets the validation parameters during construction. 
        /// See: https://msdn.microsoft.com/en-us/library/system.windows.controls.validationrule.aspx 
        /// "All parameterized validation rules in a XAML file are populated through this property."
        /// </summary>
        public NetworkScenarioCollectionContainer ScenarioCollection
        {
            get { return this._ScenarioCollection; }
            set { _ScenarioCollection = value; }
        }

        /* This function checks that proposed NetworkScenario ID doesn't already exist.

        A modification of the standard UniqueNetworkScenarioIDValidationRule that also can handle 
        a changed Site Scenario ID.
        
        The validation rule is dependent on casting the validation target.*/
        public override ValidationResult Validate(object value, CultureInfo cultureInfo, System.Windows.Data.BindingExpressionBase owner)
        {
            string scenarioId = value as string;
            /* 
             * Getting the binding/validation source via reflection corresponds to calling:
             * BindingExpression bindingExpression = owner as BindingExpression;
             * var scenario = bindingExpression.ResolvedSource;
             */
            if (owner != null)
            {
                // Both properties are read through reflection from the runtime type of owner. They
                // must be public instance properties declared on that exact type, otherwise
                // GetProperty returns null and the call throws.
                string bindingExpressionSourcePropertyName = owner.GetType().GetProperty("ResolvedSourcePropertyName", BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public).GetValue(owner, null).ToString();
                object validatedInstance = owner.GetType().GetProperty("ResolvedSource", BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public).GetValue(owner, null);

                // The current ID is read from the bound source object before the new value is
                // written back, so it still holds the ID the scenario had before the edit.
                string existingId = validatedInstance.GetType().GetProperty(bindingExpressionSourcePropertyName).GetValue(validatedInstance, null) as string;
                // The scenario keeps its own ID, ignoring case. It is accepted before the empty
                // and collection checks run. For example, "Net1" proposed for a scenario that
                // already has ID "NET1" passes, because that collection entry is this scenario.
                if (existingId?.Equals(scenarioId, System.StringComparison.OrdinalIgnoreCase) == true) // The ID is unchanged for the current scenario so don't count it.
                    return ValidationResult.ValidResult;
            }

            // Empty and whitespace IDs are rejected before any lookup. This also covers a value
            // that is not a string.
            if (string.IsNullOrWhiteSpace(scenarioId)) { return new ValidationResult(false, "ID cannot be empty"); }
            if (ScenarioCollection == null) { return new ValidationResult(false, "ID collection not provided."); }
            if (ScenarioCollection.Collection == null) { return new ValidationResult(false, "ID collection not provided."); }
            // IDs are compared in upper case using the current culture, so "net1" and "NET1" count
            // as the same ID.
            if (ScenarioCollection.Collection.Select(s => s.ID?.ToUpper()).Contains(scenarioId.ToUpper()))
            {
                return new ValidationResult(false, "The ID '" + scenarioId + "' is not unique.");
            }
            return ValidationResult.ValidResult;
        }

        /* This function checks that proposed NetworkScenario ID doesn't already exist.

        This function can only be use for instances where it is known that the scenario ID for NetworkScenario is
        referenced explicitly. This is true for changes from NetworkScenariosWindow or during a paste.
        Thus, this function is generally not used.
        */
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // No binding source is available here, so the scenario's own current ID is not
            // excluded and would be reported as a duplicate.
            string scenarioId = value as string;

            if (string.IsNullOrWhiteSpace(scenarioId)) { return new ValidationResult(false, "ID cannot be empty"); }
            if (ScenarioCollection == null) { return new ValidationResult(false, "ID collection not provided."); }
            if (ScenarioCollection.Collection == null) { return new ValidationResult(false, "ID collection not provided."); }

            // Unlike the overload that takes an owner, this comparison is exact and
            // case-sensitive, so "net1" does not clash with "NET1".
            if (ScenarioCollection.Collection.Select(s => s.ID).Contains(scenarioId))
            {
                return new ValidationResult(false, "The ID '" + scenarioId + "' is not unique.");
            }

            return ValidationResult.ValidResult;
        }

    }
}

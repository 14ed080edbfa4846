using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Windows;

namespace AlroVex.SI.UI.Classes
{
    /// <summary>
    /// Rejects a site scenario ID that is empty or already in use in ScenarioCollection. Depending
    /// on the overload, the scenario's own ID is either skipped or counted once.
    /// </summary>
    public class UniqueSiteScenarioIDValidationRule : ValidationRule
    {

        SiteScenarioCollectionContainer _ScenarioCollection;

        /// <summary>
        /// Gets or sets the validation parameters during construction. 
        /// See: https://msdn.microsoft.com/en-us/library/system.windows.controls.validationrule.aspx 
        /// "All parameterized validation rules in a XAML file are populated through this property."
        /// </summary>
        public SiteScenarioCollectionContainer ScenarioCollection
        {
            get { return this._ScenarioCollection; }
            set { _ScenarioCollection = value; }
        }

        /// <summary>This function checks that proposed SiteScenario ID doesn't already exist.
        /// A modification of the standard UniqueSiteScenarioIDValidationRule that also can handle a 
        /// changed Site Scenario ID.
        /// 
        /// This function  must be used for instances where it is unknown what NetworkScenario object contained 
        /// in the binding for the SiteScenario that is validated.
        /// This functionality is needed for BindableSiteScenario since it is changed both from SiteScenariosWindow and
        /// NetworkScenariosWindow.
        /// 
        /// The validation rule is dependent on casting the validation target.
        /// </summary>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo, System.Windows.Data.BindingExpressionBase owner)
        {
            string scenarioId = value as string;

            /* 
             * This corresponds to calling
             * BindingExpression bindingExpression = owner as BindingExpression;
             * NetworkScenario scenario = bindingExpression.ResolvedSource as NetworkScenario;
             * 
             * But the above functionality doesn't exist since BindingExpressionBase is used for Multibindings.
             * Instead we get the binding/validation source via reflection.
             */
            if (owner != null)
            {
                // The source is reached through reflection because owner is only typed as
                // BindingExpressionBase. Both properties must be public instance properties
                // declared on owner's runtime type, or the chained calls throw.
                string childBindingSourcePropertyName = owner.GetType().GetProperty("ResolvedSourcePropertyName", BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public).GetValue(owner, null).ToString();
                object childInstance = owner.GetType().GetProperty("ResolvedSource", BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public).GetValue(owner, null);

                // This reads the ID the bound scenario still holds before the proposed value is
                // written back to it.
                string existingId = childInstance.GetType().GetProperty(childBindingSourcePropertyName).GetValue(childInstance, null) as string;
                // If the ID is unchanged apart from case, the value is valid and the uniqueness
                // check is skipped. This also skips the empty check.
                if (existingId?.Equals(scenarioId, System.StringComparison.OrdinalIgnoreCase) == true) // The ID is unchanged for the current scenario so don't count it.
                    return ValidationResult.ValidResult;
            }

            // A value that is not a string arrives as null and is rejected here as empty.
            if (string.IsNullOrWhiteSpace(scenarioId)) { return new ValidationResult(false, "ID cannot be empty"); }
            if (ScenarioCollection == null) { return new ValidationResult(false, "ID collection not provided."); }
            if (ScenarioCollection.Collection == null) { return new ValidationResult(false, "ID collection not provided."); }
            // The comparison ignores case: both sides are upper-cased with the current culture
            // before lookup.
            if (ScenarioCollection.Collection.Select(s => s.ID?.ToUpper()).Contains(scenarioId.ToUpper()))
            {
                return new ValidationResult(false, "The ID '" + scenarioId + "' is not unique.");
            }
            return ValidationResult.ValidResult;
        }

        /* This function checks that proposed SiteScenario ID doesn't already exist.

        The value is either the proposed ID itself or the binding expression of the updated scenario,
        in which case the ID is read from the binding source. The scenario is then already part of
        the collection, so an ID is only reported when it occurs more than once.
        */
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            string scenarioId = value as string;

            // A value that is not a string is taken to be the BindingExpression of the updated
            // scenario. Any other type makes the cast throw InvalidCastException.
            if (scenarioId == null)
            {
                System.Windows.Data.BindingExpression bindingExpression = (System.Windows.Data.BindingExpression)value;
                string sourcePropertyName = bindingExpression.GetType().GetProperty("ResolvedSourcePropertyName", BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public).GetValue(bindingExpression, null).ToString();
                object sourceInstance = bindingExpression.GetType().GetProperty("ResolvedSource", BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public).GetValue(bindingExpression, null);
                // The ID is read back from the scenario itself. The binding has already written it
                // to the scenario at this point.
                scenarioId = sourceInstance.GetType().GetProperty(sourcePropertyName).GetValue(sourceInstance, null) as string;
            }

            if (string.IsNullOrWhiteSpace(scenarioId)) { return new ValidationResult(false, "ID cannot be empty"); }
            if (ScenarioCollection == null) { return new ValidationResult(false, "ID collection not provided."); }
            if (ScenarioCollection.Collection == null) { return new ValidationResult(false, "ID collection not provided."); }

            // The scenario is already in the collection, so one match is its own entry and only a
            // second match is a clash. For example, IDs {"A","B","A"} with "A" give a count of 2
            // and fail. The comparison is exact and case-sensitive, unlike the overload that takes
            // an owner.
            if (ScenarioCollection.Collection.Select(s => s.ID).Count(id => id == scenarioId) > 1)
            {
                return new ValidationResult(false, "The ID '" + scenarioId + "' is not unique.");
            }

            return ValidationResult.ValidResult;
        }

    }
}

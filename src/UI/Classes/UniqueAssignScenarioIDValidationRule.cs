/*
 * Checks that an entered scenario ID is non-empty and not already used in
 * ScenarioCollection.Collection, and returns a failed ValidationResult with a message otherwise.
 * The overload that receives the binding expression reads the bound source by reflection. A value
 * equal, ignoring case, to what the source already holds passes at once. Its uniqueness test also
 * ignores case. The two-argument overload compares IDs exactly and has no such exemption.
 */
using AlroVex.SI.UI.Windows;
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;

namespace AlroVex.SI.UI.Classes;

public class UniqueAssignScenarioIDValidationRule: ValidationRule
{
    public AssignScenarioCollectionContainer ScenarioCollection { get; set; }

    public override ValidationResult Validate(object value, CultureInfo cultureInfo, System.Windows.Data.BindingExpressionBase owner)
    {
        string               val = value as string;

        if (owner != null)
        {
            // Reflection reads the bound source property's name here and the source object on the
            // next line, both looked up as declared on the expression's own runtime type.
            string               propertyName = owner.GetType().GetProperty("ResolvedSourcePropertyName", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly).GetValue(owner, null).ToString();
            object               ownerInstance = owner.GetType().GetProperty("ResolvedSource", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly).GetValue(owner, null);

            // Re-entering the current ID, for example "S1" on a scenario whose ID is "s1", passes,
            // since that scenario would otherwise clash with itself; a null current value falls
            // through to the checks below.
            if ((ownerInstance.GetType().GetProperty(propertyName).GetValue(ownerInstance, null) as string)?.Equals(val, StringComparison.OrdinalIgnoreCase) == true)
                return ValidationResult.ValidResult;
        }

        if (string.IsNullOrWhiteSpace(val))
            return new ValidationResult(false, "ID cannot be empty");
        else if (ScenarioCollection != null && ScenarioCollection.Collection != null)
        {
            // Uniqueness here ignores case, so "a1" clashes with "A1". A scenario with a null ID
            // clashes with nothing.
            if (ScenarioCollection.Collection.Select(s => s.ID?.ToUpper()).Contains(val.ToUpper()))
                return new ValidationResult(false, "The ID '" + val + "' is not unique.");
            else
                return ValidationResult.ValidResult;
        }
        else
            return new ValidationResult(false, "ID collection not provided.");
    }

    public override ValidationResult Validate(object value, CultureInfo cultureInfo)
    {
        string               val = value as string;

        if (string.IsNullOrWhiteSpace(val))
            return new ValidationResult(false, "ID cannot be empty");
        else if (ScenarioCollection != null && ScenarioCollection.Collection != null)
        {
            // Unlike the overload above, this match is exact and case-sensitive: with "A1"
            // present, "a1" passes and "A1" fails.
            if (ScenarioCollection.Collection.Select(s => s.ID).Contains(val))
                return new ValidationResult(false, "The ID '" + val + "' is not unique.");
            else
                return ValidationResult.ValidResult;
        }
        else
            return new ValidationResult(false, "ID collection not provided.");
    }
}

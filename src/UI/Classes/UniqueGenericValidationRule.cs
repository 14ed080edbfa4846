/*
 * Checks that a text value is non-empty and unique across UniqueCollection.Collection. Each item's
 * value is read by reflection from the property named by UniqueCollection.PropertyName, and
 * messages include that name. The overload taking the binding expression passes a value equal,
 * ignoring case, to the bound source's current value, and otherwise compares case-insensitively
 * against every item. The two-argument overload accepts a string or a BindingExpression as value.
 * In the latter case it reads the source's current value and counts a duplicate only on a second
 * occurrence, because the edited item is itself in the collection.
 */
using AlroVex.SI.UI.Windows.SiteVolumeStoreWindows;
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Data;

namespace AlroVex.SI.UI.Classes;

public class UniqueGenericValidationRule: ValidationRule
{
    public UniqueCollectionContainer UniqueCollection { get; set; }

    public override ValidationResult Validate(object value, CultureInfo cultureInfo, System.Windows.Data.BindingExpressionBase owner)
    {
        string               val = value as string;

        if (owner != null)
        {
            string               propertyName = owner.GetType().GetProperty("ResolvedSourcePropertyName", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly).GetValue(owner, null).ToString();
            object               ownerInstance = owner.GetType().GetProperty("ResolvedSource", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly).GetValue(owner, null);

            if ((ownerInstance.GetType().GetProperty(propertyName).GetValue(ownerInstance, null) as string)?.Equals(val, StringComparison.OrdinalIgnoreCase) == true)
                return ValidationResult.ValidResult;
        }

        // With UniqueCollection null, the null-conditional yields null, which concatenates as
        // empty, so the message reads " cannot be empty".
        if (string.IsNullOrWhiteSpace(val))
            return new ValidationResult(false, UniqueCollection?.PropertyName + " cannot be empty");
        else if (UniqueCollection != null && UniqueCollection.Collection != null)
        {
            // Each item's property is fetched through its own runtime type; a non-string value
            // becomes null and never matches, and upper-casing both sides makes "n1" clash with an
            // existing "N1".
            if (UniqueCollection.Collection.Select(s => (s.GetType().GetProperty(UniqueCollection.PropertyName).GetValue(s, null) as string)?.ToUpper()).Contains(val.ToUpper()))
                return new ValidationResult(false, "The " + UniqueCollection.PropertyName + " '" + val + "' is not unique.");
            else
                return ValidationResult.ValidResult;
        }
        else
            return new ValidationResult(false, UniqueCollection?.PropertyName + " collection not provided.");
    }

    public override ValidationResult Validate(object value, CultureInfo cultureInfo)
    {
        string               val = value as string;

        // A value that is not a string is taken to be the BindingExpression, which WPF passes for
        // rules run at the UpdatedValue or CommittedValue step, and the source's current property
        // value is validated instead.
        if (val == null)
        {
            BindingExpression    expression = (BindingExpression)value;
            string               propertyName = expression.GetType().GetProperty("ResolvedSourcePropertyName", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly).GetValue(expression, null).ToString();
            object               source = expression.GetType().GetProperty("ResolvedSource", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly).GetValue(expression, null);

            val = source.GetType().GetProperty(propertyName).GetValue(source, null) as string;
        }

        if (string.IsNullOrWhiteSpace(val))
            return new ValidationResult(false, UniqueCollection?.PropertyName + " cannot be empty");
        else if (UniqueCollection != null && UniqueCollection.Collection != null)
        {
            // At this point the entered value is already in the collection, so only a second
            // exact, case-sensitive match counts as a duplicate. For example, ["N1","N1"] is
            // rejected and ["N1","n1"] passes. A null entry never matches.
            if (UniqueCollection.Collection.Select(s => s.GetType().GetProperty(UniqueCollection.PropertyName).GetValue(s, null) as string).Where(v => val.Equals(v)).Count() > 1)
                return new ValidationResult(false, "The " + UniqueCollection.PropertyName + " '" + val + "' is not unique.");
            else
                return ValidationResult.ValidResult;
        }
        else
            return new ValidationResult(false, UniqueCollection?.PropertyName + " collection not provided.");
    }
}

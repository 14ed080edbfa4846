using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace AlroVex.SI.Data
{
    /// <summary>
    /// Copies named parameter values between objects of the data model, for the "apply to" commands
    /// and the resets to model defaults.
    /// </summary>
    internal static class ParameterCopier
    {
        /// <summary>
        /// Gives each target the source's value of the named property (targets without a writable
        /// property of that name are skipped). A path (as "MovementPedSlipLane.Exists") is followed
        /// from the source and from each target.
        /// </summary>
        public static void Apply(object source, string propertyName, IEnumerable<object> targets)
        {
            int dot = propertyName.IndexOf('.');
            if (dot > 0)
            {
                object Step(object o) => o?.GetType().GetProperty(propertyName.Remove(dot), BindingFlags.Public | BindingFlags.Instance)?.GetValue(o);
                Apply(Step(source), propertyName.Substring(dot + 1), targets.Select(Step));
                return;
            }
            PropertyInfo sourceProperty = source?.GetType().GetProperty(propertyName, BindingFlags.Public | BindingFlags.Instance);
            if (sourceProperty == null)
                return;
            object value = sourceProperty.GetValue(source);
            foreach (object target in targets.Where(t => t != null && t != source))
            {
                PropertyInfo targetProperty = target.GetType().GetProperty(propertyName, BindingFlags.Public | BindingFlags.Instance);
                if (targetProperty != null && targetProperty.CanWrite && targetProperty.PropertyType.IsAssignableFrom(sourceProperty.PropertyType))
                    targetProperty.SetValue(target, value);
            }
        }

        /// <summary>
        /// Copies the listed properties of the source that the target also has.
        /// </summary>
        public static void Copy(object source, object target, params string[] propertyNames)
        {
            if (source == null || target == null)
                return;
            foreach (string name in propertyNames)
                Apply(source, name, new[] { target });
        }
    }
}

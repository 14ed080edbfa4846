using System.Globalization;

namespace AlroVex.SI.Utilities
{
    /// <summary>
    /// Texts of the string resources in the language of the user.
    /// </summary>
    public static class MIMEVIALocalise
    {
        /// <summary>
        /// The text of a string resource (as TryFindResource gives it) taken as a format and filled
        /// with the values given, in the current culture; a resource that is missing gives an empty
        /// text.
        /// </summary>
        public static string LocaliseStringResourceFormat(object resource, params object[] values)
        {
            return string.Format(CultureInfo.CurrentCulture, resource as string ?? string.Empty, values);
        }
    }
}

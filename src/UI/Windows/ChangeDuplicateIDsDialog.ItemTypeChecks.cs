/*
 * Sorts dialog items into ID categories: each static predicate is true only when the item is an
 * IDInfo whose IDType exactly equals one fixed category name, with case and spacing counting.
 */
using System.Windows.Controls;
using AlroVex.SI.UI.Controls;
using System.Collections.Concurrent;

namespace AlroVex.SI.UI.Windows
{
    /// <summary>
    ///     Interaction logic for ChangeDuplicateIDsDialog.xaml
    /// </summary>
    public partial class ChangeDuplicateIDsDialog : GeneralPurposeModelDialog
    {
        private static bool IsRoute(object item)
        {
            // A null item fails the is pattern and yields false, so callers need not filter out
            // nulls first.
            return !(item is IDInfo info) ? false : (info.IDType == "Network Routes");
        }

        private static bool IsSiteBin(object item)
        {
            return !(item is IDInfo info) ? false : (info.IDType == "Site Volume Bins");
        }

        private static bool IsAssignBin(object item)
        {
            return !(item is IDInfo info) ? false : (info.IDType == "Assign Volume Bins");
        }

        private static bool IsAssignScheme(object item)
        {
            return !(item is IDInfo info) ? false : (info.IDType == "Assign Schemes");
        }

        private static bool IsAssignZone(object item)
        {
            return !(item is IDInfo info) ? false : (info.IDType == "Assign Zones");
        }
    }
}

/*
 * Searches a flow document's element tree lazily by reflection, depth-first and in document order.
 * For each element, it reads the content property named by the type's ContentPropertyAttribute
 * and, if that value is enumerable, walks it, recursing into child content elements. The generic
 * search filters by type and a predicate, while the table search does the same walk fixed to
 * Table.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using AlroVex.SI.UI.Classes;

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// Represents a scrollable viewer of documents that adds paging functionalities, etc.
    /// </summary>
    public partial class FlowDocumentScrollViewerEnhanced : FlowDocumentScrollViewer
    {
        #region Paging functionalities

        /// <summary>
        /// A matching item is yielded and not searched further. An item of type T that fails
        /// criteria falls to the else branch and, if it is a content element, is still searched.
        /// </summary>
        internal IEnumerable<T> FindDocumentElements<T>(FrameworkContentElement element, Func<T, bool> criteria) where T : class
        {
            ContentPropertyAttribute content = element.GetType().GetCustomAttribute<ContentPropertyAttribute>();

            if (content != null)
            {
                var value = element.GetType().GetProperty(content.Name).GetValue(element);
                // A null value, or one that is not enumerable, yields nothing. A string, such as a
                // Run's text, enumerates characters, which never reach the recursive branch.
                if (value is IEnumerable)
                {
                    foreach (var x in (IEnumerable)value)
                    {
                        if (x is T && criteria((T)x))
                        {
                            yield return (T)x;
                        }
                        else if (x is FrameworkContentElement)
                        {
                            foreach (var y in FindDocumentElements((FrameworkContentElement)x, criteria))
                            {
                                yield return y;
                            }
                        }
                    }
                }
            }
        }

        internal IEnumerable<Table> FindDocumentTables(FrameworkContentElement element)
        {
            ContentPropertyAttribute content = element.GetType().GetCustomAttribute<ContentPropertyAttribute>();

            if (content != null)
            {
                var value = element.GetType().GetProperty(content.Name).GetValue(element);
                if (value is IEnumerable)
                {
                    foreach (var x in (IEnumerable)value)
                    {
                        // A yielded table is not searched further, so tables nested inside a
                        // table's cells are not returned.
                        if (x is System.Windows.Documents.Table)
                        {
                            yield return (Table)x;
                        }
                        else if (x is FrameworkContentElement)
                        {
                            foreach (var y in FindDocumentTables((FrameworkContentElement)x))
                            {
                                yield return y;
                            }
                        }
                    }
                }
            }
        }

        #endregion
    }
}

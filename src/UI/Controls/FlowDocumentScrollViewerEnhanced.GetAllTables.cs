/*
 * Lists the Tables in the viewer's document by walking its logical tree depth-first and lazily, so
 * each table is returned before any table nested inside it.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace AlroVex.SI.UI.Controls
{
    // Enhanced FlowDocumentScrollViewer to get access to the FlowDocument and Tables in code
    public partial class FlowDocumentScrollViewerEnhanced : FlowDocumentScrollViewer
    {
        public IEnumerable<Table> GetAllTables()
        {
            return GetTables(Document);
        }

        private IEnumerable<Table> GetTables(FrameworkContentElement element)
        {
            foreach (object child in LogicalTreeHelper.GetChildren(element))
            {
                if (child is Table table)
                {
                    yield return table;
                }

                // A Table is also a content element, so the walk continues into a table just
                // yielded and finds tables inside its cells.
                if (child is FrameworkContentElement childElement)
                {
                    foreach (Table nestedTable in GetTables(childElement))
                    {
                        yield return nestedTable;
                    }
                }
            }
        }

    }
}

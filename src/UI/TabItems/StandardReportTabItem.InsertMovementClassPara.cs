/*
 * Adds a title paragraph naming the current movement class to the report document, just ahead of
 * its final block.
 */
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Microsoft.Win32;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using Mouse = System.Windows.Input.Mouse;
using Stream = System.IO.Stream;

namespace AlroVex.SI.UI.TabItems
{
    public partial class StandardReportTabItem
    {
        private void InsertMovementClassPara()
        {
            var paragraph = new Paragraph
            {
                Style = TryFindResource("outputReportStyleParagraphSite_Title_Type") as Style,

                Margin = new Thickness(0)
            };
            // The name is looked up by a resource key built from MovementClass, then placed into
            // the looked-up format string.
            paragraph.Inlines.Add(new Run(string.Format((string) TryFindResource("reportNetworkSignalOffsetsRouteResultsMC"), TryFindResource($"mc_name_{MovementClass}"))));
            // Inserting before LastBlock keeps the existing last block at the end of the document.
            document.Blocks.InsertBefore(document.Blocks.LastBlock, paragraph);
        }
    }
}

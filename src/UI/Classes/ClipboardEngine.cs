/*
 * Puts UI content on the system clipboard: a WPF element or a Windows Forms control as a bitmap,
 * or a text range as plain text plus HTML, optionally with an image. Both text-range methods build
 * the same payload in the Windows HTML clipboard format: a header of placeholder offsets, then the
 * converter's HTML. The placeholders are then patched with byte offsets from Utf8Offset. Each call
 * replaces the clipboard contents.
 */
namespace AlroVex.SI.UI.Classes
{
    using System.Windows;
    using System.Windows.Media.Imaging;
    using System.Windows.Media;
    using System.Windows.Documents;
    using Controls;
    using System.Text;
    using AlroVex.SI.UI.Reports.Builder;

    public static class ClipboardEngine
    {
        public static void ClipboardCopyFrameworkVisualAsBitmap(FrameworkElement visual)
        {
            var bitmap = visual.GetRenderTargetBitmap(Brushes.White);
            Clipboard.SetImage(bitmap);
        }

        public static void ClipboardCopyWinFormsControlAsBitmap(System.Windows.Forms.Control control)
        {
            // The bitmap takes the control's current size, and DrawToBitmap fills its whole area;
            // a control with zero width or height makes the Bitmap constructor throw.
            var bitmap = new System.Drawing.Bitmap(control.Width, control.Height);
            control.DrawToBitmap(bitmap, new System.Drawing.Rectangle(0, 0, control.Width, control.Height));
            System.Windows.Forms.Clipboard.SetImage(bitmap);
        }

        public static void ClipboardCopyFlowDocument(FlowDocument flowdoc, TextRange textrange)
        {
            var doc = new DataObject();

            // SetText without a format stores Unicode text; the next call adds the ANSI Text
            // format so targets that only read that format still find plain text.
            doc.SetText(textrange.Text);
            doc.SetText(textrange.Text, TextDataFormat.Text);

            var html = FlowDocumentHTMLConverter.GetHtml(null, textrange, "", null);

            var sb = new StringBuilder();
            // Header lines of the Windows HTML clipboard format; the zero fields are placeholders,
            // patched once the HTML is appended and its markers can be found.
            sb.AppendLine("Version:0.9");
            sb.AppendLine("StartHTML:0000000000");
            sb.AppendLine("EndHTML:0000000000");
            sb.AppendLine("StartFragment:0000000000");
            sb.AppendLine("EndFragment:0000000000");

            sb.Append(html);

            var rawcontent = sb.ToString();
            // Offsets are taken from the unreplaced string, which has the same length because each
            // value is padded to ten digits. They are UTF-8 byte positions, as the format expects.
            _ = sb.Replace("StartHTML:0000000000", string.Format("StartHTML:{0:D10}", Utf8Offset(rawcontent, rawcontent.IndexOf("<html>"))))
                  .Replace("EndHTML:0000000000", string.Format("EndHTML:{0:D10}", Utf8Offset(rawcontent, rawcontent.IndexOf("</html>") + "</html>".Length)))
                  .Replace("StartFragment:0000000000", string.Format("StartFragment:{0:D10}", Utf8Offset(rawcontent, rawcontent.IndexOf("<!--StartFragment-->") + "<!--StartFragment-->".Length)))
                  .Replace("EndFragment:0000000000", string.Format("EndFragment:{0:D10}", Utf8Offset(rawcontent, rawcontent.IndexOf("<!--EndFragment-->"))));

            doc.SetData(DataFormats.Html, sb.ToString());

            Clipboard.SetDataObject(doc);
        }

        /// <summary>
        /// Turns a character index into the UTF-8 byte length of the text before it, e.g. index 2
        /// in "aéb" gives 3 because é takes two bytes; a negative index, from a marker IndexOf did
        /// not find, is returned unchanged.
        /// </summary>
        private static int Utf8Offset(string s, int charIndex)
        {
            return charIndex < 0 ? charIndex : Encoding.UTF8.GetByteCount(s.Substring(0, charIndex));
        }

        /// <summary>
        /// Same text and HTML payload as the overload above, plus the given bitmap, so targets that
        /// paste images rather than text or HTML get a picture.
        /// </summary>
        public static void ClipboardCopyFlowDocument(FlowDocument flowdoc, TextRange textrange, BitmapSource imageVersion)
        {
            var doc = new DataObject();

            doc.SetText(textrange.Text, TextDataFormat.Text);
            doc.SetText(textrange.Text);
            doc.SetImage(imageVersion);

            var html = FlowDocumentHTMLConverter.GetHtml(null, textrange, "", null);

            var sb = new StringBuilder();
            sb.AppendLine("Version:0.9");
            sb.AppendLine("StartHTML:0000000000");
            sb.AppendLine("EndHTML:0000000000");
            sb.AppendLine("StartFragment:0000000000");
            sb.AppendLine("EndFragment:0000000000");

            sb.Append(html);

            var rawcontent = sb.ToString();
            _ = sb.Replace("StartHTML:0000000000", string.Format("StartHTML:{0:D10}", Utf8Offset(rawcontent, rawcontent.IndexOf("<html>"))))
                  .Replace("EndHTML:0000000000", string.Format("EndHTML:{0:D10}", Utf8Offset(rawcontent, rawcontent.IndexOf("</html>") + "</html>".Length)))
                  .Replace("StartFragment:0000000000", string.Format("StartFragment:{0:D10}", Utf8Offset(rawcontent, rawcontent.IndexOf("<!--StartFragment-->") + "<!--StartFragment-->".Length)))
                  .Replace("EndFragment:0000000000", string.Format("EndFragment:{0:D10}", Utf8Offset(rawcontent, rawcontent.IndexOf("<!--EndFragment-->"))));

            doc.SetData(DataFormats.Html, sb.ToString());

            Clipboard.SetDataObject(doc);
        }
    }
}

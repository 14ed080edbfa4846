/*
 * Turns WPF flow content, either a whole report document or one text element of a report tab, into
 * the text of an HTML page. The content is saved in memory as a XAML package, its Document.xaml
 * part is loaded as XML, and recursive Convert methods walk that tree, writing matching HTML
 * elements through one shared XmlWriter. WriteFormatting maps XAML attributes to CSS and HTML
 * attributes. Images inside the package are copied out as files into an image folder and
 * referenced by their absolute path. The package, writer and folder are passed down every call,
 * and each converter writes attributes right after opening its element, before any child content.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Markup;
using System.Xml;
using System.Xml.Linq;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Reports.Builder
{
    /// <summary>
    /// Holds no fields; all working state travels through method parameters.
    /// </summary>
    public class FlowDocumentHTMLConverter
    {
        #region HTML Conversion

        /// <summary>
        /// Chooses the range to convert and hands it to the TextRange overload. When element is
        /// null, the range is the whole FlowDocument shown in the tab's viewer; otherwise it is
        /// only the content of the given element. A null tab is rejected with ArgumentException
        /// before anything is saved.
        /// </summary>
        public static string GetHtml(TabItemBase tabItem, TextElement element = null, string title = "MIMEVIA INTERSECTION Report", string imagePath = null)
        {
            TextRange textRange;

            if (tabItem == null)
            {
                throw new ArgumentException();
            }
            else if (element == null)
            {
                FlowDocument document = tabItem.DocumentViewer.Document;
                textRange = new TextRange(document.ContentStart, document.ContentEnd);
            }
            else
            {
                textRange = new TextRange(element.ContentStart, element.ContentEnd);
            }

            return GetHtml(tabItem, textRange, title, imagePath);
        }

        /// <summary>
        /// Produces the full HTML text. The page gets a head with the title, the external
        /// stylesheet and an inline base style, then a body holding the converted content between
        /// StartFragment and EndFragment comments. When imagePath is null, a new folder is created
        /// under the temp directory. Extracted images and a Package.zip copy of the raw XAML
        /// package are both written into the image folder. The HTML is returned as read back from
        /// the writer's memory stream.
        /// </summary>
        public static string GetHtml(TabItemBase tabItem, TextRange textRange, string title, string imagePath)
        {
            Package package;
            XDocument xaml;
            bool isBlock;

            // Calls SetBitmappableUIContainerBitmapState(true) on the tab's viewer before the
            // range is saved. Any exception from this step is swallowed, so a tab without a
            // viewer, or a failing call, does not stop the export.
            try
            {
                if (tabItem != null)
                {
                    FlowDocumentScrollViewerEnhanced documentViewer = tabItem.DocumentViewer;
                    if (documentViewer != null)
                    {
                        documentViewer.SetBitmappableUIContainerBitmapState(true);
                    }
                }
            }
            catch
            {
            }

            // Convert the contents of the FlowDocument to XAML, stored in a memory stream.
            // The stream stays open because the package reads images from it later.

            MemoryStream xamlMs = new MemoryStream();
            // The XamlPackage format stores the XAML and embedded resources such as images as
            // parts of a zip package. The rewind makes the following reads start at the first
            // byte.
            textRange.Save(xamlMs, DataFormats.XamlPackage);
            xamlMs.Seek(0, SeekOrigin.Begin);

            if (imagePath == null)
            {
                // GetTempFileName creates an empty temp file and returns its name. Only that name,
                // without its extension, is reused here, as the name of a new subfolder under the
                // temp path.
                imagePath = Path.Combine(Path.GetTempPath(),
                                         Path.GetFileNameWithoutExtension(Path.GetTempFileName()));
                Directory.CreateDirectory(imagePath);
            }

            // File.Create overwrites a Package.zip left in the same folder by an earlier export.
            using (Stream tempStream = File.Create(Path.Combine(imagePath, "Package.zip")))
            {
                xamlMs.CopyTo(tempStream);
            }

            // Transform the contents of the XAML memory stream to an XML document

            package = Package.Open(xamlMs);
            // Document.xaml holds the serialized content. Image parts it references are read later
            // through this same package object, in ConvertBitmapImage.
            xaml = XDocument.Load(package.GetPart(new Uri("/Xaml/Document.xaml", UriKind.Relative)).GetStream());

            using (MemoryStream attachedImages = new MemoryStream())
            {
                // The markup is collected in memory and turned into a string only after the writer
                // is disposed. Indent affects only the layout of the output.
                using (XmlWriter htmlWriter = XmlWriter.Create(attachedImages, new XmlWriterSettings
                {
                    Indent = true,
                }))
                {
                    // Generate HTML and a head

                    htmlWriter.WriteStartDocument();
                    htmlWriter.WriteStartElement("html");
                    htmlWriter.WriteStartElement("head");

                    htmlWriter.WriteStartElement("title");
                    htmlWriter.WriteString(title);
                    htmlWriter.WriteEndElement();

                    // Define stylesheet

                    htmlWriter.WriteStartElement("link");
                    htmlWriter.WriteAttributeString("rel", "stylesheet");
                    htmlWriter.WriteAttributeString("type", "text/css");
                    // Use full path because the HTML may be copied to other folders later,
                    // for example for PDF printing.
                    htmlWriter.WriteAttributeString("href", TempFilesManager.CSSPath);
                    htmlWriter.WriteEndElement();

                    htmlWriter.WriteStartElement("style");
                    htmlWriter.WriteString(@"
        body {
            font-family: arial;
            font-size: 11px;
        }
        table {
            border-collapse: collapse;
            font-size: 11px;
        }
");

                    htmlWriter.WriteEndElement();
                    htmlWriter.WriteEndElement();

                    // Begin body of the HTML fragment

                    htmlWriter.WriteStartElement("body");

                    // Standard HTML fragments must be preceded by special comments that denote the StartFragment and EndFragment

                    htmlWriter.WriteComment("StartFragment");

                    // Resolves the CLR type of the XAML root, for example Paragraph, Section, List
                    // or Span. It looks the root's local name up in the assembly that defines
                    // FlowDocument, so the root can be classified as a document, a block or an
                    // inline.
                    Type documentContentType = Assembly.GetAssembly(
                        typeof(FlowDocument)).GetType(
                        "System.Windows.Documents." + xaml.Root.Name.LocalName);

                    // True only for a FlowDocument root. It is tested first because that path
                    // writes its own body element around the document's blocks.
                    bool docIsBlock = typeof(FlowDocument).IsAssignableFrom(documentContentType);
                    isBlock = typeof(Block).IsAssignableFrom(documentContentType);
                    // Stays empty when the root type has no ContentPropertyAttribute. In that case
                    // a block root goes to ConvertBlockChildren and an inline root goes to
                    // ConvertInlineChildren.
                    String contentProperty = "";
                    //Retrieving the content property of the xaml content element type
                    //Eg. For Paragraph which derives from Block the content property is Inlines
                    ContentPropertyAttribute contentPropertyAttribute =
                        documentContentType.GetCustomAttribute<ContentPropertyAttribute>();

                    if (contentPropertyAttribute != null)
                        contentProperty = contentPropertyAttribute.Name;

                    if (docIsBlock)
                    {
                        // Produces a nested body element that carries the document's own
                        // formatting and wraps its converted blocks.
                        ConvertFlowDocument(xaml.Root, htmlWriter, package, imagePath);
                    }
                    else if (isBlock)
                    {
                        // The content property tells block types apart: Paragraph holds Inlines,
                        // Section holds Blocks, and any other block root goes through the block
                        // dispatcher.
                        if (contentProperty == "Inlines")
                        {
                            ConvertParagraph(xaml.Root, htmlWriter, package, imagePath);
                        }
                        else if (contentProperty == "Blocks")
                        {
                            ConvertSection(xaml.Root, htmlWriter, package, imagePath);
                        }
                        else
                        {
                            // The block dispatcher knows List, BlockUIContainer and Table, so
                            // these block roots are converted between the fragment markers.
                            ConvertBlockChildren(new[] { xaml.Root }, htmlWriter, package, imagePath);
                        }
                    }
                    else
                    {
                        if (contentProperty == "Inlines")
                        {
                            // Inline roots whose content is Inlines keep a span wrapper with their
                            // formatting, and their inline children are converted inside it.
                            ConvertSpan(xaml.Root, htmlWriter, package, imagePath);
                        }
                        else
                        {
                            // The inline dispatcher knows Figure, InlineUIContainer, LineBreak
                            // and Run, so these inline roots are converted.
                            ConvertInlineChildren(new[] { xaml.Root }, htmlWriter, package, imagePath);
                        }
                    }


                    htmlWriter.WriteComment("EndFragment");

                    // Closes body and then html; head was already closed before body began.
                    htmlWriter.WriteEndElement();
                    htmlWriter.WriteEndElement();
                    htmlWriter.WriteEndDocument();
                }

                // The writer has been disposed at this point, which flushes its buffered output
                // into the stream. Rewinding then lets StreamReader read the whole page.
                // StreamReader's default byte-order-mark detection consumes the UTF-8 mark at the
                // start of the stream, so the mark is not part of the returned text.
                attachedImages.Position = 0;
                return new StreamReader(attachedImages).ReadToEnd();
            }
        }


        #endregion

        #region XAML to HTML

        /// <summary>
        /// Dispatches each block-level XAML element by its local name to its converter. Elements
        /// with any other name, including property elements, are skipped without output.
        /// nestedListLevel reaches only ConvertList; true means the list sits directly inside a
        /// ListItem, and its margin is then not widened.
        /// </summary>
        private static void ConvertBlockChildren(IEnumerable<XElement> children, XmlWriter writer, Package package, string imagePath, bool nestedListLevel = false)
        {
            foreach (XElement child in children)
            {
                string childName = child.Name.LocalName;

                if (childName == "List")
                    ConvertList(child, writer, package, imagePath, nestedListLevel);
                else if (childName == "Paragraph")
                    ConvertParagraph(child, writer, package, imagePath);
                else if (childName == "Section")
                    ConvertSection(child, writer, package, imagePath);
                else if (childName == "BlockUIContainer")
                    ConvertUIContainer(child, writer, package, imagePath);
                else if (childName == "Table")
                    ConvertTable(child, writer, package, imagePath);
            }
        }

        /// <summary>
        /// Inline counterpart of ConvertBlockChildren; unrecognised names are skipped. LineBreak
        /// and Run are given no package or image folder because they never hold images.
        /// </summary>
        private static void ConvertInlineChildren(IEnumerable<XElement> children, XmlWriter writer, Package package, string imagePath)
        {
            foreach (XElement child in children)
            {
                string childName = child.Name.LocalName;

                if (childName == "Figure")
                    ConvertFigure(child, writer, package, imagePath);
                else if (childName == "InlineUIContainer")
                    ConvertUIContainer(child, writer, package, imagePath);
                else if (childName == "LineBreak")
                    ConvertLineBreak(child, writer);
                else if (childName == "Run")
                    ConvertRun(child, writer);
                else if (childName == "Span")
                    ConvertSpan(child, writer, package, imagePath);
            }
        }

        /// <summary>
        /// Writes a body element of its own inside the page body, carrying the FlowDocument's
        /// attributes as formatting, and converts its blocks inside it.
        /// </summary>
        private static void ConvertFlowDocument(XElement element, XmlWriter writer, Package package, string imagePath)
        {
            writer.WriteStartElement("body");
            WriteFormatting(element, writer);

            ConvertBlockChildren(element.Elements(), writer, package, imagePath);

            writer.WriteEndElement();
        }

        /// <summary>
        /// Emits an img element. XAML Width and Height are copied verbatim as HTML attributes, so a
        /// value such as 120.5 passes through unchanged. The src attribute comes from
        /// ConvertImageSource, once for each Image.Source property element.
        /// </summary>
        private static void ConvertImage(XElement image, XmlWriter writer, Package package, string imagePath)
        {
            writer.WriteStartElement("img");
            WriteFormatting(image, writer);

            // Width and height come as doubles
            var xAttribute = image.Attribute("Width");
            if (xAttribute != null)
                writer.WriteAttributeString("width", xAttribute.Value);

            var attribute = image.Attribute("Height");
            if (attribute != null)
                writer.WriteAttributeString("height", attribute.Value);

            foreach (XElement element in image.Elements())
                if (element.Name.LocalName == "Image.Source")
                    writer.WriteAttributeString("src", ConvertImageSource(element, writer, package, imagePath));

            writer.WriteEndElement();
        }

        /// <summary>
        /// Returns the file path produced for the first BitmapImage under the property element.
        /// When there is none, it returns an empty string and the img gets an empty src.
        /// </summary>
        public static string ConvertImageSource(XElement imageSource, XmlWriter writer, Package package, string imagePath)
        {
            foreach (XElement image in imageSource.Elements())
                if (image.Name.LocalName == "BitmapImage")
                    return ConvertBitmapImage(image, writer, package, imagePath);

            return "";
        }

        /// <summary>
        /// Maps a XAML List to ol or ul. Decimal, roman and latin marker styles become an ol with
        /// the matching HTML type attribute, keeping the list's attributes as they are. Every other
        /// style becomes a ul, including a missing or unknown MarkerStyle, which parses as None and
        /// gives list-style-type:none. A top-level ul with a Margin gets 12 added to its left edge,
        /// and that combined margin replaces the XAML Margin in the style.
        /// </summary>
        private static void ConvertList(XElement element, XmlWriter writer, Package package, string imagePath, bool nestedListLevel = false)
        {
            string customStyle = "";
            string[] ignoredAttributes = null;

            string listType = element.Attributes().FirstOrDefault(a => a.Name.LocalName.Equals("MarkerStyle"))?.Value ?? "";
            TextMarkerStyle markerStyle = ParseMarkerStyle(listType);

            if (CheckIsOrderedList(markerStyle))
            {
                writer.WriteStartElement("ol");
                writer.WriteAttributeString("type", ParseXamlMarkerStyleToOlHtmlType(markerStyle));
                WriteFormatting(element, writer);
                ConvertListChildren(element.Elements(), writer, package, imagePath);
                writer.WriteEndElement();
                return;
            }

            writer.WriteStartElement("ul");
            customStyle = "list-style-type:" + ParseXamlMarkerStyleToUlCssStyle(markerStyle) + ";";

            if (!nestedListLevel)
            {
                var listMargin = element.Attributes().FirstOrDefault(a => a.Name.LocalName.Equals("Margin"));
                if (listMargin != null)
                {
                    // Margin="0,0,0,0" becomes left 12, top 0, right 0, bottom 0, written as
                    // margin:0 0 0 12px;. Margin="5" expands to 17,5,5,5 and is written as 5px 5px
                    // 5px 17px.
                    customStyle += "margin:" + ParseXamlThickness(listMargin.Value, new Thickness(12, 0, 0, 0)) + ";";
                    // Keeps WriteFormatting from adding a second margin declaration for the same
                    // attribute.
                    ignoredAttributes = new[] { "Margin" };
                }
            }

            WriteFormatting(element, writer, customStyle, ignoredAttributes);

            ConvertListChildren(element.Elements(), writer, package, imagePath);

            writer.WriteEndElement();
        }

        /// <summary>
        /// Wraps each ListItem in an li; other children, such as property elements, are ignored.
        /// Item content is converted with nestedListLevel true, so a List placed directly in an
        /// item keeps its XAML margin unchanged.
        /// </summary>
        private static void ConvertListChildren(IEnumerable<XElement> children, XmlWriter writer, Package package, string imagePath)
        {
            foreach (XElement child in children)
            {
                if (child.Name.LocalName.Equals("ListItem"))
                {
                    writer.WriteStartElement("li");
                    WriteFormatting(child, writer);

                    ConvertBlockChildren(child.Elements(), writer, package, imagePath, true);

                    writer.WriteEndElement();
                }
            }
        }

        /// <summary>
        /// Writes a p element. A paragraph with child elements gets its formatting and its
        /// converted inlines. A paragraph with no child elements gets a non-breaking space instead,
        /// so the empty line keeps its height in HTML.
        /// </summary>
        private static void ConvertParagraph(XElement element, XmlWriter writer, Package package, string imagePath)
        {
            writer.WriteStartElement("p");
            IEnumerable<XElement> docContents = element.Elements();

            if (docContents.Any())
            {
                WriteFormatting(element, writer);

                ConvertInlineChildren(docContents, writer, package, imagePath);
            }
            else
            {
                string customStyle = null;

                // Empty bordered paragraphs without their own margin get no margin
                if (element.Attributes().Any(a => a.Name.LocalName.Contains("Border"))
                    && !element.Attributes().Any(a => a.Name.LocalName.Equals("Margin")))
                {
                    customStyle = "margin:0 0 0 0;";
                }

                WriteFormatting(element, writer, customStyle);
                // WriteRaw is needed here; WriteString would escape the ampersand, and the entity
                // text would show literally.
                writer.WriteRaw("&nbsp;");
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// A Section becomes a div carrying its formatting, with its child blocks converted inside
        /// it.
        /// </summary>
        private static void ConvertSection(XElement element, XmlWriter writer, Package package, string imagePath)
        {
            writer.WriteStartElement("div");
            WriteFormatting(element, writer);

            ConvertBlockChildren(element.Elements(), writer, package, imagePath);

            writer.WriteEndElement();
        }

        /// <summary>
        /// A Span becomes an HTML span carrying its formatting, with its inline children converted
        /// inside it.
        /// </summary>
        private static void ConvertSpan(XElement element, XmlWriter writer, Package package, string imagePath)
        {
            writer.WriteStartElement("span");
            WriteFormatting(element, writer);

            ConvertInlineChildren(element.Elements(), writer, package, imagePath);

            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes a table element. When any TableColumn width contains a star, the table gets
        /// width="100%", giving the percentage widths computed by ConvertTableColumns a full-width
        /// base. Only Table.Columns and TableRowGroup children produce output, and they are written
        /// in document order.
        /// </summary>
        private static void ConvertTable(XElement table, XmlWriter writer, Package package, string imagePath)
        {
            writer.WriteStartElement("table");

            bool hasStarWidth = table.Elements().Where(c => c.Name.LocalName == "Table.Columns")
                .Elements().Where(c => c.Name.LocalName == "TableColumn")
                .Any(c => c.Attribute("Width") != null && c.Attribute("Width").Value.Contains('*'));

            if (hasStarWidth)
            {
                writer.WriteAttributeString("width", "100%");
            }

            WriteFormatting(table, writer);

            foreach (XElement element in table.Elements())
            {
                if (element.Name.LocalName == "Table.Columns")
                {
                    ConvertTableColumns(element, writer);
                }
                else if (element.Name.LocalName == "TableRowGroup")
                {
                    ConvertTableRowGroup(element, writer, package, imagePath);
                }
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// A TableCell becomes a td, and its blocks are converted inside it.
        /// </summary>
        private static void ConvertTableCell(XElement element, XmlWriter writer, Package package, string imagePath)
        {
            writer.WriteStartElement("td");
            WriteFormatting(element, writer);

            ConvertBlockChildren(element.Elements(), writer, package, imagePath);

            writer.WriteEndElement();
        }

        /// <summary>
        /// Checks whether every TableColumn that has a Width uses star sizing. If so, each width is
        /// rewritten in the XAML as a percentage of the sum of the star factors, and Star is
        /// returned. Otherwise the widths are left as they are and Pixel is returned. Columns
        /// without a Width take no part in the check. One col element is then emitted for each
        /// TableColumn.
        /// </summary>
        private static GridUnitType ConvertTableColumns(XElement tableColumns, XmlWriter writer)
        {
            GridUnitType unitType = GridUnitType.Pixel;

            IEnumerable<XElement> columns = tableColumns.Elements()
                .Where(e => e.Name.LocalName == "TableColumn" && e.Attribute("Width") != null);

            // If every column has a star width, convert the widths to percentages
            if (columns.All(e => e.Attribute("Width") != null && e.Attribute("Width").Value.Contains('*')))
            {
                // A bare "*" counts as factor 1, and "2*" becomes 2. For example, "*" and "2*"
                // give factors 1 and 2 with a sum of 3, so the widths become 33.33…% and 66.66…%
                // at full double precision. The invariant culture reads "1.5*" as 1.5.
                var widths = columns.Select(c => c.Attribute("Width").Value)
                    .Select(w => w == "*" ? "1" : w.TrimEnd('*'))
                    .Select(w => System.Convert.ToDouble(w, CultureInfo.InvariantCulture)).ToArray();

                // columns is a deferred query that runs again on each Count and ElementAt call.
                // Its result stays the same because rewriting a Width changes only the value, not
                // whether the attribute exists.
                for (int colWriteRun = 0; colWriteRun < columns.Count(); colWriteRun++)
                {
                    // The computed percentage is written back into the XAML element, so the Width
                    // case of WriteFormatting later emits it as a CSS width. The number is
                    // formatted with the invariant culture.
                    columns.ElementAt(colWriteRun).SetAttributeValue("Width", (100 * widths.ElementAt(colWriteRun) / widths.Sum()).ToString(CultureInfo.InvariantCulture) + "%");
                }

                // Also reached when no column has a Width, because All returns true for an empty
                // sequence and the rewrite loop then does nothing.
                unitType = GridUnitType.Star;
            }

            foreach (XElement column in tableColumns.Elements())
            {
                if (column.Name.LocalName == "TableColumn")
                {
                    ConvertTableColumn(column, writer);
                }
            }

            return unitType;
        }

        /// <summary>
        /// Writes one tr; only TableCell children become cells.
        /// </summary>
        private static void ConvertTableRow(XElement tableRow, XmlWriter writer, Package package, string imagePath)
        {
            writer.WriteStartElement("tr");
            WriteFormatting(tableRow, writer);

            foreach (XElement child in tableRow.Elements())
            {
                if (child.Name.LocalName == "TableCell")
                {
                    ConvertTableCell(child, writer, package, imagePath);
                }
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Each TableRowGroup becomes its own tbody, so a table with several groups gets several
        /// tbody elements.
        /// </summary>
        private static void ConvertTableRowGroup(XElement tableRowGroup, XmlWriter writer, Package package, string imagePath)
        {
            writer.WriteStartElement("tbody");
            WriteFormatting(tableRowGroup, writer);

            foreach (XElement child in tableRowGroup.Elements())
            {
                if (child.Name.LocalName == "TableRow")
                {
                    ConvertTableRow(child, writer, package, imagePath);
                }
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// An InlineUIContainer becomes a span and a BlockUIContainer becomes a div. Only Image
        /// children are converted, so any other hosted element leaves the wrapper empty.
        /// </summary>
        private static void ConvertUIContainer(XElement uiContainer, XmlWriter writer, Package package, string imagePath)
        {
            if (uiContainer.Name.LocalName == "InlineUIContainer")
                writer.WriteStartElement("span");
            else
                writer.WriteStartElement("div");

            WriteFormatting(uiContainer, writer);

            foreach (XElement element in uiContainer.Elements())
                if (element.Name.LocalName == "Image")
                    ConvertImage(element, writer, package, imagePath);

            writer.WriteEndElement();
        }

        /// <summary>
        /// Copies one image part out of the package into imagePath and returns the destination's
        /// full path, which becomes the img src. UriSource is read relative to the package's /Xaml/
        /// folder after every "./" is removed. For example, "./Image1.png" reads /Xaml/Image1.png
        /// and writes Image1.png into imagePath. Any failure while creating the file or reading the
        /// part returns an empty string.
        /// </summary>
        public static string ConvertBitmapImage(XElement bitmapImage, XmlWriter writer, Package package, string imagePath)
        {
            string uriSource = bitmapImage.Attribute("UriSource").Value.Replace("./", "");
            // Only the file name is kept, so two images with the same file name end up in the same
            // destination file.
            string imageDestination = Path.Combine(imagePath, Path.GetFileName(uriSource));
            try
            {
                // Create truncates an existing file of the same name, so no old content remains.
                using (FileStream writeStream = File.Create(imageDestination))
                {
                    Stream readStream = package.GetPart(new Uri("/Xaml/" + uriSource, UriKind.Relative)).GetStream();
                    readStream.CopyTo(writeStream);
                }
            }
            catch
            {
                return "";
            }
            return imageDestination;
        }

        #endregion

        #region XAML - Inline helpers

        /// <summary>
        /// br gets no attributes; the XAML element itself is not read.
        /// </summary>
        private static void ConvertLineBreak(XElement lineBreak, XmlWriter writer)
        {
            writer.WriteStartElement("br");
            writer.WriteEndElement();
        }

        /// <summary>
        /// A Figure's blocks are written at the figure's position, with no wrapper element and none
        /// of the figure's own attributes.
        /// </summary>
        private static void ConvertFigure(XElement element, XmlWriter writer, Package package, string imagePath)
        {
            ConvertBlockChildren(element.Elements(), writer, package, imagePath);
        }


        /// <summary>
        /// run.Value joins all the text under the element. Carriage returns are dropped and the
        /// text is split on line feeds, with a br between the pieces; for example, "a\r\nb" gives
        /// a&lt;br/&gt;b inside the span. WriteString escapes markup characters in the text.
        /// </summary>
        private static void ConvertRun(XElement run, XmlWriter writer)
        {
            writer.WriteStartElement("span");
            WriteFormatting(run, writer);

            string[] lines = run.Value.Replace("\r", "").Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                if (i > 0)
                {
                    writer.WriteStartElement("br");
                    writer.WriteEndElement();
                }

                writer.WriteString(lines[i]);
            }

            writer.WriteEndElement();
        }

        #endregion

        #region XAML - Table helpers

        /// <summary>
        /// The col element gets its width through the Width case of WriteFormatting, including any
        /// percentage set earlier by ConvertTableColumns.
        /// </summary>
        private static void ConvertTableColumn(XElement tableColumn, XmlWriter writer)
        {
            writer.WriteStartElement("col");
            WriteFormatting(tableColumn, writer);
            writer.WriteEndElement();
        }

        #endregion

        #region XAML - Formatting

        /// <summary>
        /// Collects CSS for the element's attributes into a single style attribute. It writes Tag,
        /// RowSpan and ColumnSpan directly as class, rowspan and colspan. Because it writes
        /// attributes, callers call it right after WriteStartElement and before any child content.
        /// customCss comes first in the style, followed by each mapped attribute in document order,
        /// and names listed in ignoredAttributes are skipped. No style attribute is written when
        /// nothing maps.
        /// </summary>
        public static void WriteFormatting(XElement element, XmlWriter writer, string customCss = null, string[] ignoredAttributes = null)
        {
            //Formatting
            StringBuilder formatting = new StringBuilder();
            bool hasBorderStyling = false;

            if (!string.IsNullOrEmpty(customCss))
            {
                formatting.Append(customCss);
            }

            foreach (XAttribute at in element.Attributes())
            {
                if (ignoredAttributes != null && ignoredAttributes.Contains(at.Name.LocalName))
                    continue;

                string aname = at.Name.LocalName;
                string css = null;

                switch (aname)
                {
                    case "Foreground":
                        css = "color:" + ParseXamlColour(at.Value) + ";";
                        break;
                    case "Background":
                        css = "background-color:" + ParseXamlColour(at.Value) + ";";
                        break;
                    case "FontFamily":
                        css = "font-family:" + at.Value + ";";
                        break;
                    case "FontSize":
                        css = "font-size:" + at.Value + ";";
                        break;
                    case "FontWeight":
                        // XAML names such as Bold become lowercase CSS keywords, for example bold.
                        css = "font-weight:" + at.Value.ToLower() + ";";
                        break;
                    case "FontStyle":
                        css = "font-style:" + at.Value.ToLower() + ";";
                        break;
                    case "TextDecorations":
                        // Any TextDecorations value, whatever it names, is written as underline.
                        css = "text-decoration:underline;";
                        break;
                    case "TextIndent":
                        css = "text-indent:" + at.Value + ";";
                        break;
                    case "TextAlignment":
                        css = "text-align:" + at.Value + ";";
                        break;

                    case "Tag":
                        // The Tag text becomes the HTML class, so rules in the linked stylesheet
                        // can apply to the element.
                        writer.WriteAttributeString("class", at.Value);
                        break;

                    case "Margin":
                        css = "margin:" + ParseXamlThickness(at.Value) + ";";
                        break;

                    case "Padding":
                        css = "padding:" + ParseXamlThickness(at.Value) + ";";
                        break;
                    case "Height":
                        css = "height:" + at.Value + ";";
                        break;
                    case "Width":
                        css = "width:" + at.Value + ";";
                        break;
                    case "BorderBrush":
                        // With a BorderThickness the colour is written together with the thickness
                        if (!element.Attributes().Any(a => a.Name.LocalName == "BorderThickness"))
                        {
                            css = "border-color:" + ParseXamlColour(at.Value) + ";";
                            // Only a lone BorderBrush needs an explicit style, added once after
                            // the loop. The rules built from BorderThickness already name solid.
                            hasBorderStyling = true;
                        }
                        break;
                    case "BorderThickness":
                        {
                            // The colour spec may be located after the thickness value.
                            string borderColour = "black";
                            // An XML element cannot repeat an attribute name, so at most one
                            // BorderBrush is found.
                            var lastorDefault = element.Attributes().LastOrDefault(a => a.Name.LocalName == "BorderBrush");
                            if (lastorDefault != null)
                                borderColour = ParseXamlColour(lastorDefault.Value);

                            // Yields an empty string when every side is zero, which adds nothing
                            // to the style.
                            css = ParseXamlBorderThickness(at.Value, borderColour);
                        }
                        break;

                    // Rowspan and colspan for tables
                    case "RowSpan":
                        writer.WriteAttributeString("rowspan", at.Value);
                        break;
                    case "ColumnSpan":
                        writer.WriteAttributeString("colspan", at.Value);
                        break;

                    default:
                        // Other attributes have no HTML equivalent
                        break;
                }

                if (css != null)
                    formatting.Append(css);
            }

            if (hasBorderStyling)
                formatting.Append("border-style: solid;");


            if (formatting.Length > 0)
            {
                writer.WriteAttributeString("style", formatting.ToString());
            }
        }

        /// <summary>
        /// Expects #AARRGGBB and drops the two characters right after the hash. Named colours such
        /// as Red are returned unchanged.
        /// </summary>
        private static string ParseXamlColour(string colour)
        {
            if (colour.StartsWith("#"))
            {
                // Cut the alpha. #ff005b84 -> #005b84
                colour = "#" + colour.Substring(3);
            }

            return colour;
        }

        /// <summary>
        /// Turns a XAML BorderThickness into CSS border rules for each side in the given colour.
        /// Each comma-separated value is rounded up; text that does not parse counts as 1, and
        /// nonzero values get px. Two values mean horizontal then vertical, four mean left, top,
        /// right, bottom, and any other count applies the first value to all sides. Zero sides
        /// produce no rule, so "0" yields an empty string.
        /// </summary>
        private static string ParseXamlBorderThickness(string thickness, string colour)
        {
            var strBuilder = new StringBuilder();
            var parsedVal = thickness.Split(',');

            // Round up to whole pixels; a zero stays without unit
            for (int i = 0; i < parsedVal.Length; i++)
            {
                if (double.TryParse(parsedVal[i], out double val))
                    parsedVal[i] = Math.Ceiling(val).ToString();
                else
                    parsedVal[i] = "1";

                if (parsedVal[i] != "0")
                    parsedVal[i] += "px";
            }

            switch (parsedVal.Length)
            {
                case 2:
                    if (parsedVal[1] != "0")
                    {
                        strBuilder.Append($"border-top: {parsedVal[1]} solid {colour};");
                        strBuilder.Append($"border-bottom: {parsedVal[1]} solid {colour};");
                    }

                    if (parsedVal[0] != "0")
                    {
                        strBuilder.Append($"border-right: {parsedVal[0]} solid {colour};");
                        strBuilder.Append($"border-left: {parsedVal[0]} solid {colour};");
                    }

                    break;

                // For example, "0.5,0,2,1" becomes 1px, 0, 2px, 1px, giving right 2px, bottom 1px,
                // left 1px and no top rule.
                case 4:
                    if (parsedVal[1] != "0")
                        strBuilder.Append($"border-top: {parsedVal[1]} solid {colour};");

                    if (parsedVal[2] != "0")
                        strBuilder.Append($"border-right: {parsedVal[2]} solid {colour};");

                    if (parsedVal[3] != "0")
                        strBuilder.Append($"border-bottom: {parsedVal[3]} solid {colour};");

                    if (parsedVal[0] != "0")
                        strBuilder.Append($"border-left: {parsedVal[0]} solid {colour};");

                    break;

                default:
                    if (parsedVal[0] != "0")
                        strBuilder.Append($"border: {parsedVal[0]} solid {colour};");

                    break;
            }

            return strBuilder.ToString().Trim();
        }

        /// <summary>
        /// Converts a XAML Thickness string to CSS shorthand, optionally adding the thicknessInc
        /// amounts to each side first. Values are rounded up, text that does not parse counts as 1,
        /// and zero stays without a unit.
        /// </summary>
        private static string ParseXamlThickness(string thickness, Thickness? thicknessInc = null)
        {
            string[] parsedVal = thickness.Split(',');
            double[] values = new double[parsedVal.Length];

            for (int i = 0; i < parsedVal.Length; i++)
            {
                if (double.TryParse(parsedVal[i], out double val))
                    values[i] = Math.Ceiling(val);
                else
                    values[i] = 1;
            }

            if (thicknessInc.HasValue)
                values = IncreaseXamlThicknessValue(values, thicknessInc.Value);

            string[] cssValues = new string[values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                cssValues[i] = values[i].ToString();
                if (values[i] != 0)
                    cssValues[i] += "px";
            }

            switch (cssValues.Length)
            {
                case 1:
                    // A single value is returned exactly as written in XAML, without rounding or a
                    // px unit. With thicknessInc set, this case is never reached, because the
                    // increase always produces four values.
                    return thickness;

                case 2:
                    // XAML gives horizontal, vertical; CSS expects vertical, horizontal
                    return string.Format("{0} {1}", cssValues[1], cssValues[0]);

                case 4:
                    // XAML gives left, top, right, bottom; CSS expects top, right, bottom, left
                    return string.Format("{0} {1} {2} {3}", cssValues[1], cssValues[2], cssValues[3], cssValues[0]);

                // Three values, or more than four, give only the first value.
                default:
                    return cssValues[0];
            }
        }

        /// <summary>
        /// Expands one, two or four XAML values to four, in left, top, right, bottom order, and
        /// adds the matching increment to each. Any other count drops the base values and returns
        /// only the increments. For example, "3,4" with (12,0,0,0) gives 15,4,3,4.
        /// </summary>
        private static double[] IncreaseXamlThicknessValue(double[] baseValues, Thickness thicknessInc)
        {
            double[] newValues = new double[4];

            switch (baseValues.Length)
            {
                case 1:
                    newValues[0] = baseValues[0] + thicknessInc.Left;
                    newValues[1] = baseValues[0] + thicknessInc.Top;
                    newValues[2] = baseValues[0] + thicknessInc.Right;
                    newValues[3] = baseValues[0] + thicknessInc.Bottom;
                    break;
                case 2:
                    newValues[0] = baseValues[0] + thicknessInc.Left;
                    newValues[1] = baseValues[1] + thicknessInc.Top;
                    newValues[2] = baseValues[0] + thicknessInc.Right;
                    newValues[3] = baseValues[1] + thicknessInc.Bottom;
                    break;

                case 4:
                    newValues[0] = baseValues[0] + thicknessInc.Left;
                    newValues[1] = baseValues[1] + thicknessInc.Top;
                    newValues[2] = baseValues[2] + thicknessInc.Right;
                    newValues[3] = baseValues[3] + thicknessInc.Bottom;
                    break;

                default:
                    newValues[0] = thicknessInc.Left;
                    newValues[1] = thicknessInc.Top;
                    newValues[2] = thicknessInc.Right;
                    newValues[3] = thicknessInc.Bottom;
                    break;

            }

            return newValues;
        }

        /// <summary>
        /// An empty, null or unrecognised value gives None, and matching ignores case by default.
        /// Enum.TryParse also accepts numeric strings and returns them as enum values.
        /// </summary>
        private static TextMarkerStyle ParseMarkerStyle(string markerStyleValue, bool ignoreCase = true)
        {
            if (string.IsNullOrEmpty(markerStyleValue))
            {
                return TextMarkerStyle.None;
            }

            if (Enum.TryParse(markerStyleValue, ignoreCase, out TextMarkerStyle result))
            {
                return result;
            }
            return TextMarkerStyle.None;
        }

        /// <summary>
        /// Only these five numbered or lettered styles produce an ol; every other style gives a ul.
        /// </summary>
        private static bool CheckIsOrderedList(TextMarkerStyle markerStyle)
        {
            switch (markerStyle)
            {
                case TextMarkerStyle.LowerRoman:
                case TextMarkerStyle.UpperRoman:
                case TextMarkerStyle.LowerLatin:
                case TextMarkerStyle.UpperLatin:
                case TextMarkerStyle.Decimal:
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// default shares its case with Disc, so any style not listed returns disc. Box has no CSS
        /// counterpart and is shown as square.
        /// </summary>
        private static string ParseXamlMarkerStyleToUlCssStyle(TextMarkerStyle markerStyle)
        {
            switch (markerStyle)
            {
                case TextMarkerStyle.None:
                    return "none";
                case TextMarkerStyle.Disc:
                default:
                    return "disc";
                case TextMarkerStyle.Circle:
                    return "circle";
                case TextMarkerStyle.Box:
                case TextMarkerStyle.Square:
                    return "square";
            }
        }

        /// <summary>
        /// Decimal falls into default and gives "1". Placing default in the middle of the switch
        /// does not change matching in C#.
        /// </summary>
        private static string ParseXamlMarkerStyleToOlHtmlType(TextMarkerStyle markerStyle)
        {
            switch (markerStyle)
            {
                //TextMarkerStyle.LowerRoman
                case TextMarkerStyle.LowerRoman:
                    return "i";

                //TextMarkerStyle.UpperRoman
                case TextMarkerStyle.UpperRoman:
                    return "I";

                //TextMarkerStyle.LowerLatin
                case TextMarkerStyle.LowerLatin:
                    return "a";

                default:
                    //TextMarkerStyle.Decimal
                    return "1";

                //TextMarkerStyle.UpperLatin
                case TextMarkerStyle.UpperLatin:
                    return "A";

            }
        }


        #endregion
    }
}

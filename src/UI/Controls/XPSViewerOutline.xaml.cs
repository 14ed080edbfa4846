using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Printing;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Xps.Packaging;
using System.Xml;

namespace AlroVex.SI.UI.Controls
{
    public partial class XPSViewerOutline: UserControl
    {
        private bool _xpsLoaded = false;
        private XpsDocument _xpsDoc;

        /// <summary>
        /// Constructor
        /// </summary>
        public XPSViewerOutline()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Event to occur after getting a page
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnGetPageComplete(object sender, GetPageCompletedEventArgs e)
        {
            if (e.Error == null && !e.Cancelled)
            {
                // Links are wired only on pages that loaded without error or cancellation.
                FillLinks(((FixedPage)e.DocumentPage.Visual).Children);
            }
        }

        /// <summary>
        /// Definitions that occur on mouse up
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnUrlMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Only a single left click follows a link, so double clicks and other buttons are
            // ignored.
            if (e.ChangedButton == MouseButton.Left && e.ClickCount == 1)
            {
                // Mouse has been released over a link
                GoToLink(FixedPage.GetNavigateUri(sender as UIElement).ToString());
            }
        }

        /// <summary>
        /// Outline Tree Item selected
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnOutlineTreeItemSelected(object sender, RoutedEventArgs e)
        {
            GoToLink(((treeView1.SelectedItem as TreeViewItem).Tag as string));
        }

        /// <summary>
        /// Definifion of IsXPSLoaded
        /// </summary>
        public bool IsXPSLoaded => _xpsLoaded;

        /// <summary>
        /// Loads an xps into the viewer
        /// </summary>
        /// <param name="fileName"></param>
        public void LoadXPS(string fileName)
        {
            // The previous document stays open while shown, so close it before opening another
            if (_xpsDoc != null)
            {
                _xpsDoc.Close();
                _xpsDoc = null;
            }

            // Open a XpsDocument
            XpsDocument xpsDoc = new XpsDocument(fileName, System.IO.FileAccess.Read);

            // Load the outline
            LoadOutline(fileName);

            // Retrieve a IDocumentPaginatorSource interface from a FixedDocumentSequence
            FixedDocumentSequence fds = xpsDoc.GetFixedDocumentSequence();
            // Pages are built on demand while the viewer displays them. This handler attaches
            // click handling to each page's links as that page completes.
            fds.DocumentPaginator.GetPageCompleted += this.OnGetPageComplete;

            // Set the IDocumentPaginatorSource like the DocumentViewer.Document
            documentViewer1.Document = fds;

            // Kept open because the viewer reads pages from the package on demand
            _xpsDoc = xpsDoc;


            // This is set only when every step above completed without throwing.
            _xpsLoaded = true;
        }

        /// <summary>
        /// Fills in the links
        /// </summary>
        /// <param name="collection"></param>
        private void FillLinks(UIElementCollection collection)
        {
            // For every element in the page
            foreach (UIElement element in collection)
            {
                // If this element has a navigate (internal) URI set it as target
                if (FixedPage.GetNavigateUri(element) != null)
                    element.PreviewMouseUp += OnUrlMouseUp;
                // If it's a canvas that will contain other elements containing hyperlinks
                else if (element is System.Windows.Controls.Canvas)
                    FillLinks(((System.Windows.Controls.Canvas)element).Children);
            }
        }

        /// <summary>
        /// Goes to a link
        /// </summary>
        /// <param name="url"></param>
        private void GoToLink(string url)
        {
            if (url.LastIndexOf('#') > -1)
            {
                // proj://208ee9dd-67b0-474b-ab15-874047ff1949/Resources/Docs/Pages/SatNav_Power.htm#PG_1_LNK_303 ==> PG_1_LNK_303
                url = url.Substring(url.LastIndexOf('#') + 1);
                // Group 1 holds the page number that precedes _LNK_.
                Match targetMatch = Regex.Match(url, @"PG_(.*?)_LNK_(.*?)");

                if (targetMatch.Success && targetMatch.Groups.Count > 2)
                {
                    // Outline page numbers count from 1, while the paginator counts from 0. For
                    // example, PG_3_LNK_x gives page index 2.
                    int pageNumber = System.Convert.ToInt32(targetMatch.Groups[1].Value) - 1;

                    // GetPage builds the page synchronously, so its visual tree is available for
                    // the search below.
                    DocumentPage page = ((FixedDocumentSequence)documentViewer1.Document).DocumentPaginator.GetPage(pageNumber);
                    // The whole fragment after '#' is matched against element Name. The link
                    // target elements on the page are expected to be named with that fragment.
                    UIElement target = FindVisual(url, ((FixedPage)page.Visual).Children);

                    if (target != null)
                        ((FrameworkElement)target).BringIntoView();
                }
            }
        }

        /// <summary>
        /// Recursively searches a visual collection for the particular visual
        /// </summary>
        /// <param name="name">Name of the visual to search for</param>
        /// <param name="collection">The collection to directly search through</param>
        /// <returns>If found, returns the visual, otherwise null</returns>
        private UIElement FindVisual(string name, System.Windows.Controls.UIElementCollection collection)
        {
            // For every element in the page
            foreach (UIElement element in collection)
            {
                // Canvases are only searched into and are never returned themselves. The first
                // match in document order wins.
                if (element is System.Windows.Controls.Canvas)
                {
                    // We found the visual, so return it
                    UIElement target = FindVisual(name, ((System.Windows.Controls.Canvas)element).Children);

                    if (target != null)
                        return target;
                }
                // If this is the visual we are looking for then return it
                else if (((FrameworkElement)element).Name == name)
                    return element;
            }

            return null;
        }

        /// <summary>
        /// Load the outline for the viewer view
        /// </summary>
        /// <param name="fileName"></param>
        private void LoadOutline(string fileName)
        {
            // Clear the tree first so that loading another file does not append to the old
            // outline.
            treeView1.Items.Clear();

            // Open the package
            Package xpsPackage = System.IO.Packaging.PackageStore.GetPackage(new Uri(fileName, UriKind.Absolute));
            // The outline part is optional. Without it, the tree stays empty and the document
            // still loads.
            if (xpsPackage.PartExists(new Uri("/Documents/1/Structure/DocStructure.struct", UriKind.Relative)))
            {
                // For every outline entry
                using (Stream outlineStream = xpsPackage.GetPart(new Uri("/Documents/1/Structure/DocStructure.struct", UriKind.Relative)).GetStream())
                {
                    // Load the outline as XML
                    XmlDocument outline = new XmlDocument();
                    outline.Load(outlineStream);
                    // Linq to query the data in the xml file and add it to a list called outlineRoot
                    IEnumerable<OutlineItem> outlineItems = from XmlElement x
                                                            in outline.GetElementsByTagName("OutlineEntry")
                                                            select new OutlineItem()
                                                            {
                                                                // The query is deferred, so the attributes are read
                                                                // only while FillTree enumerates it. FillTree must
                                                                // therefore run inside this using block while the
                                                                // stream is still open. Every OutlineEntry needs
                                                                // OutlineLevel, Description and OutlineTarget.
                                                                Level = System.Convert.ToInt32(x.Attributes["OutlineLevel"].Value),
                                                                Description = x.Attributes["Description"].Value,
                                                                Target = x.Attributes["OutlineTarget"].Value
                                                            };
                    // Call the fill tree function with this list to add the data to the outline view
                    FillTree(outlineItems);
                }

            }
        }

        /// <summary>
        /// Generates the outline
        /// </summary>
        /// <param name="items"></param>
        private void FillTree(IEnumerable<OutlineItem> items)
        {
            // Initialise the variables
            TreeViewItem parent = null;
            Dictionary<TreeViewItem, int> levels = new Dictionary<TreeViewItem, int>();
            // Level-1 entries go straight to the tree root, so tracking starts at level 1.
            int level = 1;
            foreach (OutlineItem item in items)
            {
                // Create the tree view items and store the target and header
                TreeViewItem tvItem = new TreeViewItem();
                tvItem.Header = item.Description;
                tvItem.Tag = item.Target;
                tvItem.Selected += OnOutlineTreeItemSelected;

                int targetLevel = item.Level;

                if (targetLevel == 1)
                    treeView1.Items.Add(tvItem);
                else
                {
                    // A deeper entry always nests directly under the previous item. This holds
                    // even when its level jumps by more than one.
                    if (targetLevel > level)
                    {
                        parent.Items.Add(tvItem);
                    }
                    else
                    {
                        // Climb from the previous item's parent until an ancestor with a lower level is reached.
                        // For example, if the previous item is at level 3 and this one is at level
                        // 2, ancestor starts at the level-2 node and one step up reaches the
                        // level-1 node. This item is then added under that node, so it appears at
                        // level 2. At an equal level, no climb happens and the item becomes a
                        // sibling.
                        TreeViewItem ancestor = parent.Parent as TreeViewItem;
                        while (levels[ancestor] >= targetLevel)
                        {
                            ancestor = ancestor.Parent as TreeViewItem;
                        }
                        ancestor.Items.Add(tvItem);
                    }
                }

                // The previous item and its level drive where the next entry attaches.
                parent = tvItem;
                level = targetLevel;
                levels[tvItem] = targetLevel;
            }
        }
    }
}

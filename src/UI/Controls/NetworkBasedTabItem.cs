/*
 * Defines a tab item base class that holds a Network, a Route and an AssignScheme as dependency
 * properties. Each property forwards its changes to an overridable hook, and a Network change
 * rebuilds the tab header. Disposal clears the network-related properties. AddTitleAndType writes
 * the network's title and category into a paragraph.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.Controls
{
    public class NetworkBasedTabItem : TabItemBase
    {

        #region Dependency properties

        /// <summary>
        /// The change callback casts the sender back to this class and forwards to the virtual
        /// hook, so subclasses react by overriding rather than registering their own callbacks.
        /// </summary>
        public static readonly DependencyProperty NetworkProperty = DependencyProperty.Register
               ("Network", typeof(Network), typeof(NetworkBasedTabItem),
                    new UIPropertyMetadata(null, (s, e) => ((NetworkBasedTabItem)s).NetworkPropertyChanged(e)));
        
        public Network Network { get { return (Network)GetValue(NetworkProperty); } set { SetValue(NetworkProperty, value); } }

        public static readonly DependencyProperty RouteProperty = DependencyProperty.Register
               ("Route", typeof(Route), typeof(NetworkBasedTabItem),
                    new UIPropertyMetadata(null, (s, e) => ((NetworkBasedTabItem)s).RoutePropertyChanged(e)));
        
        public Route Route { get { return (Route)GetValue(RouteProperty); } set { SetValue(RouteProperty, value); } }

        public static readonly DependencyProperty AssignSchemeProperty = DependencyProperty.Register
               ("AssignScheme", typeof(AssignScheme), typeof(NetworkBasedTabItem),
                    new UIPropertyMetadata(null, (s, e) => ((NetworkBasedTabItem)s).AssignSchemePropertyChanged(e)));
        
        public AssignScheme AssignScheme { get { return (AssignScheme)GetValue(AssignSchemeProperty); } set { SetValue(AssignSchemeProperty, value); } }

        #endregion

        #region Methods run when dependency properties change

        protected virtual void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // The header is rebuilt on every Network change; when the new value is null,
            // UpdateHeader does nothing and the previous header stays in place.
            UpdateHeader();
        }

        protected virtual void RoutePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
        }

        protected virtual void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
        }

        #endregion

        #region Setting dependency properties to null on disposal.

        public override void Dispose()
        {
            // Base disposal runs first. Then a type test clears the site or CCG property of the
            // two known subclasses, and finally Network and Route are cleared.
            base.Dispose();
            if (this is NetworkSiteOutputBasedTabItem) ((NetworkSiteOutputBasedTabItem)this).NetworkSite = null;
            else if (this is NetworkCCGBasedTabItem) ((NetworkCCGBasedTabItem)this).NetworkCCG = null;
            Network = null;
            Route = null;
        }

        #endregion

        #region Tab title functions

        protected virtual void AddTitleAndType(Paragraph paragraph)
        {
            // Existing inlines are cleared first so repeated calls replace the content instead of
            // appending to it.
            paragraph.Inlines.Clear();
            if (Network != null)
            {
                // Splitting on both CRLF and LF means "A\r\nB" gives Run "A", break, Run "B",
                // break. An empty title adds "NA", and the loop still adds one empty run and a
                // break.
                String[] titleLines = Network.Title.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None);
                if ((titleLines.Length == 1) && (titleLines[0] == "")) paragraph.Inlines.Add(new Run("NA"));
                for (int i = 0; i < titleLines.Length; i++)
                {
                    // At most the first three title lines are shown.
                    if (i >= 3) break;
                    paragraph.Inlines.Add(new Run(titleLines[i]));
                    paragraph.Inlines.Add(new LineBreak());
                }
                // The category line is added only when the display category is not "NA", formatted
                // through a localized resource string.
                if (Network.Category_ForDisplay != "NA")
                {
                    paragraph.Inlines.Add(string.Format(TryFindResource("reporttextNetworkCategoryColon") as string, Network.Category_ForDisplay));
                    paragraph.Inlines.Add(new LineBreak());
                }
            }
        }

        #endregion
        
        #region Updates the headers that appear in the layout panel.

        internal override void UpdateHeader()
        {
            // The header carries this tab's names and icon with the network as its first data
            // item, and the tooltip text comes from an application resource.
            if (Network != null)
                Header = new Classes.TabHeaderViewModel
                {
                    ShortTabName = TabName,
                    FullTabName = FullTabName,
                    Icon = GetIcon(this),
                    McName = Application.Current.TryFindResource("stringTabTooltipNotByMC") as string,
                    DataItem1 = Network,
                    DataItem2 = null
                };
        }

        #endregion
 
    }

}

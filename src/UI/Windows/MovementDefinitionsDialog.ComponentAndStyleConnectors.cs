/*
 * Connects the dialog's markup elements to fields and event handlers by numeric connection ID,
 * through WPF's IComponentConnector and IStyleConnector interfaces. While loading the dialog's
 * markup, WPF passes each element that needs wiring, together with its ID, to one of the two
 * Connect methods. IComponentConnector.Connect serves elements in the dialog's own tree: the
 * matching case stores the element in a field, subscribes handlers, or both.
 * IStyleConnector.Connect serves IDs 2 to 12, the elements declared inside styles or templates,
 * and only subscribes handlers. Several handlers are shared across IDs, so one method can receive
 * events from many different elements.
 */
using GongSolutions.Wpf.DragDrop;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Windows.SlidePanels.Site;
using System.Security.Principal;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Controls;
using System.Windows.Markup;
using Tenduke.Client;
using Xceed.Wpf.Toolkit;
using System.Reflection.Metadata.Ecma335;
using AlroVex.SI.Resources;
using System.Net.NetworkInformation;
using Timer = System.Threading.Timer;
using System.Security.Cryptography;
using System.Windows.Controls.Ribbon;
using AlroVex.GUIResources;
using Serilog;
using Serilog.Context;
using System.Windows.Forms;
using System.Printing;
using System.Windows.Data;

namespace AlroVex.SI.UI.Windows
{
    /// <summary>
    /// Interaction logic for MovementDefinitionsDialog.xaml
    /// </summary>
    public partial class MovementDefinitionsDialog : AlroVex.SI.UI.Controls.MasterSiteBasedDialog, IComponentConnector, IStyleConnector
    {
        #region events

        /// <summary>
        /// Each case number is a contract with the markup's element IDs. If the IDs and cases fall
        /// out of step, handlers attach to the wrong element, or the direct casts throw
        /// InvalidCastException when the element has a different type.
        /// </summary>
        void IComponentConnector.Connect(int connectionId, object target)
        {
            // IDs 2 to 12 never reach this switch, because IStyleConnector.Connect below handles
            // them.
            switch (connectionId)
            {
                case 1:
                    // ID 1 is the root element itself, so the dialog field ends up referring to
                    // this same instance.
                    this.dialog = ((MovementDefinitionsDialog)(target));
                    return;
                // Cases 13 to 15 keep no reference. They only add a Filter handler to each of
                // three CollectionViewSource objects, and that handler decides item by item what
                // each view shows. A view with no Filter handler passes every item, so dropping
                // one of these subscriptions makes that list show everything.
                case 13:
                    ((System.Windows.Data.CollectionViewSource)(target)).Filter += new System.Windows.Data.FilterEventHandler(this.cvsMovClasses_AlwaysIncluded_Filter);
                    return;
                case 14:
                    ((System.Windows.Data.CollectionViewSource)(target)).Filter += new System.Windows.Data.FilterEventHandler(this.cvsMovClasses_Includable_Filter);
                    return;
                case 15:
                    ((System.Windows.Data.CollectionViewSource)(target)).Filter += new System.Windows.Data.FilterEventHandler(this.cvsMovClasses_UserClass_Filter);
                    return;
                case 16:
                    this.movementIDsSlidePanel = ((AlroVex.SI.UI.Windows.SlidePanels.Site.SiteMovementIDsSlidePanel)(target));
                    return;
                case 17:
                    this.siteLayoutSlidePanel = ((AlroVex.SI.UI.Windows.SlidePanels.Site.SiteLayoutSlidePanel)(target));
                    return;
                case 18:
                    {
                        this.tabitemMovementClasses = ((System.Windows.Controls.TabItem)(target));
                        return;
                    }
                case 19:
                    {
                        // The Click, GotFocus and LostFocus handlers here work alongside the
                        // QuickInputTarget focus handlers that style cases 8 to 12 attach to
                        // templated inputs.
                        this.QuickInputButton1 = ((System.Windows.Controls.Button)(target));
                        this.QuickInputButton1.Click += new System.Windows.RoutedEventHandler(this.QuickInputButton_Click);
                        this.QuickInputButton1.GotFocus += new System.Windows.RoutedEventHandler(this.QuickInputButton_GotFocus);
                        this.QuickInputButton1.LostFocus += new System.Windows.RoutedEventHandler(this.QuickInputButton_LostFocus);
                        return;
                    }
                case 20:
                    // The toggle button is wired through Click rather than Checked. Click fires on
                    // every user press whichever way the state flips, so a single handler covers
                    // both directions.
                    this.ButtonViewDisplays = ((System.Windows.Controls.Primitives.ToggleButton)(target));
                    this.ButtonViewDisplays.Click += new System.Windows.RoutedEventHandler(this.MenuItemDefault_Click);
                    return;
                case 21:
                    ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.ButtonViewDisplays_Click);
                    return;
                case 22:
                    this.MenuItemMovIDs = ((System.Windows.Controls.MenuItem)(target));
                    this.MenuItemMovIDs.Click += new System.Windows.RoutedEventHandler(this.MenuItemMovIDs_Click);
                    return;
                case 23:
                    this.MenuItemLayout = ((System.Windows.Controls.MenuItem)(target));
                    this.MenuItemLayout.Click += new System.Windows.RoutedEventHandler(this.MenuItemLayout_Click);
                    return;
                case 24:
                    // Cases 24 to 26 only store the three list boxes in fields and attach no
                    // handlers.
                    this.unselectableMovClassListBox = ((System.Windows.Controls.ListBox)(target));
                    return;
                case 25:
                    this.selectableMovClassListBox = ((System.Windows.Controls.ListBox)(target));
                    return;
                case 26:
                    this.userMovClassListBox = ((System.Windows.Controls.ListBox)(target));
                    return;
                case 27:
                    this.dialogtips_bd1 = ((System.Windows.Controls.Border)(target));
                    return;
                case 28:
                    // This toggle button and the border stored in case 27 form the tips pair for
                    // the first tab. Cases 44 and 45 hold the matching pair for the second tab,
                    // and that pair has its own Checked and Unchecked handlers.
                    this.togglebuttontips1 = ((System.Windows.Controls.Primitives.ToggleButton)(target));
                    this.togglebuttontips1.Checked += new System.Windows.RoutedEventHandler(this.togglebuttontips1_Checked);
                    this.togglebuttontips1.Unchecked += new System.Windows.RoutedEventHandler(this.togglebuttontips1_Unchecked);
                    return;
                case 29:
                    this.tabitemMovementDefs = ((System.Windows.Controls.TabItem)(target));
                    return;
                case 30:
                    // Cases 30 to 34 belong under the second TabItem (case 29). Cases 31 to 34
                    // repeat the controls of cases 20 to 23 and subscribe the very same handlers.
                    // Those handlers therefore cannot tell the two copies apart except through the
                    // event's sender.
                    this.ResetToDefaults = ((System.Windows.Controls.Button)(target));
                    this.ResetToDefaults.Click += new System.Windows.RoutedEventHandler(this.ResetToDefaults_Click);
                    return;
                case 31:
                    this.ButtonViewDisplays1 = ((System.Windows.Controls.Primitives.ToggleButton)(target));
                    this.ButtonViewDisplays1.Click += new System.Windows.RoutedEventHandler(this.MenuItemDefault_Click);
                    return;
                case 32:
                    ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.ButtonViewDisplays_Click);
                    return;
                case 33:
                    this.MenuItemMovIDs1 = ((System.Windows.Controls.MenuItem)(target));
                    this.MenuItemMovIDs1.Click += new System.Windows.RoutedEventHandler(this.MenuItemMovIDs_Click);
                    return;
                case 34:
                    this.MenuItemLayout1 = ((System.Windows.Controls.MenuItem)(target));
                    this.MenuItemLayout1.Click += new System.Windows.RoutedEventHandler(this.MenuItemLayout_Click);
                    return;
                case 35:
                    // Cases 35 to 43 only store references: the approach selector, the message
                    // panel, the movement lists and the two U-turn check boxes. No events are
                    // attached to them here.
                    this.selectorLeg = ((AlroVex.SI.UI.Controls.ApproachSelector)(target));
                    return;
                case 36:
                    this.MessageTxtBlock = ((System.Windows.Controls.StackPanel)(target));
                    return;
                case 37:
                    this.listbox_MovementDefs_Ods = ((System.Windows.Controls.ItemsControl)(target));
                    return;
                case 38:
                    this.listbox_MovementExists = ((System.Windows.Controls.ListBox)(target));
                    return;
                case 39:
                    this.listbox_TurnDesignation = ((System.Windows.Controls.ListBox)(target));
                    return;
                case 40:
                    this.listbox_ODMovementID = ((System.Windows.Controls.ListBox)(target));
                    return;
                case 41:
                    this.listbox_LTRMovementID = ((System.Windows.Controls.ListBox)(target));
                    return;
                case 42:
                    this.checkboxUTurnBeforeIntersection = ((System.Windows.Controls.CheckBox)(target));
                    return;
                case 43:
                    this.checkboxExcludeUTurnBeforeIntersectionFromSignalAnalysis = ((System.Windows.Controls.CheckBox)(target));
                    return;
                case 44:
                    this.dialogtips_bd = ((System.Windows.Controls.Border)(target));
                    return;
                case 45:
                    this.togglebuttontips = ((System.Windows.Controls.Primitives.ToggleButton)(target));
                    this.togglebuttontips.Checked += new System.Windows.RoutedEventHandler(this.togglebuttontips_Checked);
                    this.togglebuttontips.Unchecked += new System.Windows.RoutedEventHandler(this.togglebuttontips_Unchecked);
                    return;
                // Any ID not matched above falls through to here and sets _contentLoaded to true.
                default:
                    this._contentLoaded = true;
                    return;
            }
        }

        /// <summary>
        /// A style or template can produce many elements from one declaration, so the same ID may
        /// arrive here once per created element. Each handler then gets one subscription for each
        /// element, and the event sender identifies the element that raised it. No fields are
        /// stored, and IDs not listed are ignored.
        /// </summary>
        void IStyleConnector.Connect(int connectionId, object target)
        {
            switch (connectionId)
            {
                // Checked and Unchecked both route to ODItem_GotFocus, so any state change counts
                // as the item gaining focus. LostFocus is attached through a CheckBox cast, so
                // this element has to be a CheckBox.
                case 2:
                    ((System.Windows.Controls.Primitives.ToggleButton)(target)).Checked += new System.Windows.RoutedEventHandler(this.ODItem_GotFocus);
                    ((System.Windows.Controls.CheckBox)(target)).LostFocus += new System.Windows.RoutedEventHandler(this.ODItem_LostFocus);
                    ((System.Windows.Controls.Primitives.ToggleButton)(target)).Unchecked += new System.Windows.RoutedEventHandler(this.ODItem_GotFocus);
                    break;
                // This toggle button reports its two states through a separate Checked and
                // Unchecked handler, not through the focus handlers.
                case 3:
                    ((System.Windows.Controls.Primitives.ToggleButton)(target)).Checked += new System.Windows.RoutedEventHandler(this.togglebuttonMovOD_Checked);
                    ((System.Windows.Controls.Primitives.ToggleButton)(target)).Unchecked += new System.Windows.RoutedEventHandler(this.togglebuttonMovOD_Unchecked);
                    break;
                // Case 4 uses the same routing as case 2, but every subscription goes through a
                // ToggleButton cast.
                case 4:
                    ((System.Windows.Controls.Primitives.ToggleButton)(target)).Checked += new System.Windows.RoutedEventHandler(this.ODItem_GotFocus);
                    ((System.Windows.Controls.Primitives.ToggleButton)(target)).LostFocus += new System.Windows.RoutedEventHandler(this.ODItem_LostFocus);
                    ((System.Windows.Controls.Primitives.ToggleButton)(target)).Unchecked += new System.Windows.RoutedEventHandler(this.ODItem_GotFocus);
                    break;
                // The movement-class toggle button gets its own pair of state handlers, in the
                // same way as case 3.
                case 5:
                    ((System.Windows.Controls.Primitives.ToggleButton)(target)).Checked += new System.Windows.RoutedEventHandler(this.togglebuttonMC_Checked);
                    ((System.Windows.Controls.Primitives.ToggleButton)(target)).Unchecked += new System.Windows.RoutedEventHandler(this.togglebuttonMC_Unchecked);
                    break;
                // Besides the shared focus pair, this combo box reports selection changes to
                // comboboxTurnDestination_SelectionChanged.
                case 6:
                    ((System.Windows.Controls.ComboBox)(target)).GotFocus += new System.Windows.RoutedEventHandler(this.ODItem_GotFocus);
                    ((System.Windows.Controls.ComboBox)(target)).LostFocus += new System.Windows.RoutedEventHandler(this.ODItem_LostFocus);
                    ((System.Windows.Controls.ComboBox)(target)).SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.comboboxTurnDestination_SelectionChanged);
                    break;
                // This text box takes part only in the ODItem focus handling.
                case 7:
                    ((System.Windows.Controls.TextBox)(target)).GotFocus += new System.Windows.RoutedEventHandler(this.ODItem_GotFocus);
                    ((System.Windows.Controls.TextBox)(target)).LostFocus += new System.Windows.RoutedEventHandler(this.ODItem_LostFocus);
                    break;
                // Cases 8 to 12 mark two text boxes, two check boxes and one combo box as
                // quick-input targets, all sharing the QuickInputTarget focus pair.
                case 8:
                    ((System.Windows.Controls.TextBox)(target)).GotFocus += new System.Windows.RoutedEventHandler(this.QuickInputTarget_GotFocus);
                    ((System.Windows.Controls.TextBox)(target)).LostFocus += new System.Windows.RoutedEventHandler(this.QuickInputTarget_LostFocus);
                    break;
                case 9:
                    ((System.Windows.Controls.CheckBox)(target)).GotFocus += new System.Windows.RoutedEventHandler(this.QuickInputTarget_GotFocus);
                    ((System.Windows.Controls.CheckBox)(target)).LostFocus += new System.Windows.RoutedEventHandler(this.QuickInputTarget_LostFocus);
                    break;
                case 10:
                    ((System.Windows.Controls.CheckBox)(target)).GotFocus += new System.Windows.RoutedEventHandler(this.QuickInputTarget_GotFocus);
                    ((System.Windows.Controls.CheckBox)(target)).LostFocus += new System.Windows.RoutedEventHandler(this.QuickInputTarget_LostFocus);
                    break;
                case 11:
                    ((System.Windows.Controls.TextBox)(target)).GotFocus += new System.Windows.RoutedEventHandler(this.QuickInputTarget_GotFocus);
                    ((System.Windows.Controls.TextBox)(target)).LostFocus += new System.Windows.RoutedEventHandler(this.QuickInputTarget_LostFocus);
                    break;
                case 12:
                    ((System.Windows.Controls.ComboBox)(target)).GotFocus += new System.Windows.RoutedEventHandler(this.QuickInputTarget_GotFocus);
                    ((System.Windows.Controls.ComboBox)(target)).LostFocus += new System.Windows.RoutedEventHandler(this.QuickInputTarget_LostFocus);
                    ((System.Windows.Controls.ComboBox)(target)).SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.mcBaseClassCombobox_SelectionChanged);
                    break;
            }
        }

        #endregion
    }
}

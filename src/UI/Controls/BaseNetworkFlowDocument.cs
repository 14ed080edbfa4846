/*
 * An abstract WPF flow document base that stores a network, an assignment scheme, an OD selection,
 * origin and destination zones, two route lists and a report template fragment as dependency
 * properties. Six of these properties forward each value change to an empty virtual hook that
 * subclasses override. Subclasses supply CreateDocumentContent, and CreateDocumentContent_Thread
 * runs a header and footer rebuild on the dispatcher before it runs that build. Helpers show or
 * hide an unlicensed-notice row based on the trial flag, fill a title paragraph from the network
 * and enable a popups button.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Licensing;
using AlroVex.SI.UI.Data;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;
namespace AlroVex.SI.UI.Controls;

public abstract class BaseNetworkFlowDocument : BaseFlowDocument, IDisposable
{
    public static DependencyProperty AssignSchemeProperty;

    public static DependencyProperty AssignZoneODSelectionProperty;

    public static DependencyProperty AssignSchemeZoneOriginProperty;

    public static DependencyProperty AssignSchemeZoneDestinationProperty;

    public static DependencyProperty AssignSchemeODFixedRoutesProperty;

    public static DependencyProperty AssignSchemeODAssignedRoutesProperty;

    public static DependencyProperty NetworkProperty;

    public static readonly DependencyProperty UserRepTemplateReportFragmentProperty;

    protected abstract void CreateDocumentContent();

    /// <summary>
    /// Each change callback casts the sender back to this type and calls that instance's virtual
    /// hook, so a subclass reacts to a change by overriding the hook. The two route lists are
    /// registered with a null default and no callback, so changing them raises no hook.
    /// </summary>
    static BaseNetworkFlowDocument()
    {
        AssignSchemeProperty = DependencyProperty.Register("AssignScheme", typeof(AssignScheme), typeof(BaseNetworkFlowDocument), new PropertyMetadata((s, e) => ((BaseNetworkFlowDocument)s).AssignSchemePropertyChanged(e)));
        AssignZoneODSelectionProperty = DependencyProperty.Register("AssignZoneODSelection", typeof(AssignZoneODSelection), typeof(BaseNetworkFlowDocument), new PropertyMetadata((s, e) => ((BaseNetworkFlowDocument)s).AssignZoneODSelectionPropertyChanged(e)));
        AssignSchemeZoneOriginProperty = DependencyProperty.Register("AssignSchemeZoneOrigin", typeof(AssignSchemeZone), typeof(BaseNetworkFlowDocument), new PropertyMetadata((s, e) => ((BaseNetworkFlowDocument)s).AssignSchemeZoneOriginPropertyChanged(e)));
        AssignSchemeZoneDestinationProperty = DependencyProperty.Register("AssignSchemeZoneDestination", typeof(AssignSchemeZone), typeof(BaseNetworkFlowDocument), new PropertyMetadata((s, e) => ((BaseNetworkFlowDocument)s).AssignSchemeZoneDestinationPropertyChanged(e)));
        AssignSchemeODFixedRoutesProperty = DependencyProperty.Register("AssignSchemeODFixedRoutes", typeof(IList<Route>), typeof(BaseNetworkFlowDocument), new PropertyMetadata(null));
        AssignSchemeODAssignedRoutesProperty = DependencyProperty.Register("AssignSchemeODAssignedRoutes", typeof(IList<OutputAssignODRoute>), typeof(BaseNetworkFlowDocument), new PropertyMetadata(null));
        NetworkProperty = DependencyProperty.Register("Network", typeof(Network), typeof(BaseNetworkFlowDocument), new PropertyMetadata((s, e) => ((BaseNetworkFlowDocument)s).NetworkPropertyChanged(e)));
        UserRepTemplateReportFragmentProperty = DependencyProperty.Register("UserRepTemplateReportFragment", typeof(UserReportTemplateReportFragment), typeof(BaseNetworkFlowDocument), new UIPropertyMetadata(null, (s, e) => ((BaseNetworkFlowDocument)s).UserReportTemplateReportFragmentPropertyChanged(e)));
    }

    public BaseNetworkFlowDocument()
    {
        // An infinite column width makes the flow document lay its content out as one column
        // across the page instead of several narrow ones.
        base.ColumnWidth = double.PositiveInfinity;
    }

    public AssignScheme AssignScheme
    {
        get
        {
            return (AssignScheme)GetValue(AssignSchemeProperty);
        }
        set
        {
            SetValue(AssignSchemeProperty, value);
        }
    }

    /// <summary>
    /// Empty by default. It runs after AssignScheme changes, and e carries both OldValue and
    /// NewValue.
    /// </summary>
    protected virtual void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs e)
    {
    }

    public AssignZoneODSelection AssignZoneODSelection
    {
        get
        {
            return (AssignZoneODSelection)GetValue(AssignZoneODSelectionProperty);
        }
        set
        {
            SetValue(AssignZoneODSelectionProperty, value);
        }
    }

    protected virtual void AssignZoneODSelectionPropertyChanged(DependencyPropertyChangedEventArgs e)
    {
    }

    public AssignSchemeZone AssignSchemeZoneOrigin
    {
        get
        {
            return (AssignSchemeZone)GetValue(AssignSchemeZoneOriginProperty);
        }
        set
        {
            SetValue(AssignSchemeZoneOriginProperty, value);
        }
    }

    protected virtual void AssignSchemeZoneOriginPropertyChanged(DependencyPropertyChangedEventArgs e)
    {
    }

    public AssignSchemeZone AssignSchemeZoneDestination
    {
        get
        {
            return (AssignSchemeZone)GetValue(AssignSchemeZoneDestinationProperty);
        }
        set
        {
            SetValue(AssignSchemeZoneDestinationProperty, value);
        }
    }

    protected virtual void AssignSchemeZoneDestinationPropertyChanged(DependencyPropertyChangedEventArgs e)
    {
    }

    public IList<Route> AssignSchemeODFixedRoutes
    {
        get
        {
            return (IList<Route>)GetValue(AssignSchemeODFixedRoutesProperty);
        }
        set
        {
            SetValue(AssignSchemeODFixedRoutesProperty, value);
        }
    }

    public IList<OutputAssignODRoute> AssignSchemeODAssignedRoutes
    {
        get
        {
            return (IList<OutputAssignODRoute>)GetValue(AssignSchemeODAssignedRoutesProperty);
        }
        set
        {
            SetValue(AssignSchemeODAssignedRoutesProperty, value);
        }
    }

    public Network Network
    {
        get
        {
            return (Network)GetValue(NetworkProperty);
        }
        set
        {
            SetValue(NetworkProperty, value);
        }
    }

    protected virtual void NetworkPropertyChanged(DependencyPropertyChangedEventArgs e)
    {
    }

    public UserReportTemplateReportFragment UserRepTemplateReportFragment
    {
        get
        {
            return (UserReportTemplateReportFragment)GetValue(UserRepTemplateReportFragmentProperty);
        }
        set
        {
            SetValue(UserRepTemplateReportFragmentProperty, value);
        }
    }

    protected virtual void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
    {
    }

    /// <summary>
    /// Returns true, so this element adds no reason of its own to be disabled.
    /// </summary>
    protected override bool IsEnabledCore
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// Setting these three properties to null fires their change hooks, so overrides must accept a
    /// null new value. The zone, selection and route properties keep their values.
    /// </summary>
    public virtual void Dispose()
    {
        Network = null;
        AssignScheme = null;
        UserRepTemplateReportFragment = null;
    }

    /// <summary>
    /// Does nothing if either argument is null. In trial mode the row is inserted at the top, and
    /// the Contains check keeps repeated calls from adding it twice. Otherwise the row is removed,
    /// which changes nothing if it is already absent.
    /// </summary>
    protected virtual void CheckUnlicensedTextVisibility(TableRow row, TableRowGroup rowgroup)
    {
        if (row == null)
        {
            return;
        }
        if (rowgroup == null)
        {
            return;
        }
        if ((bool)LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.IsTrialProperty))
        {
            if (!rowgroup.Rows.Contains(row))
            {
                rowgroup.Rows.Insert(0, row);
            }
        }
        else
        {
            rowgroup.Rows.Remove(row);
        }
    }

    protected virtual void AddNetworkTitle(Paragraph paragTitle)
    {
        // Clearing first lets repeated calls replace the title instead of appending to it. With no
        // network the paragraph is left empty.
        paragTitle.Inlines.Clear();
        if (Network != null)
        {
            // A CRLF pair counts as one break. For example, "A\r\nB\nC\nD" gives A, B, C and D.
            string[] array = Network.Title.Split(new string[2] { "\r\n", "\n" }, StringSplitOptions.None);
            // An empty title splits into one empty element. "NA" is shown, and the loop below
            // still adds that empty run and a line break after it.
            if (array.Length == 1 && array[0] == "")
            {
                paragTitle.Inlines.Add(new Run("NA"));
            }
            int num = 0;
            // Shows at most the first three lines, each followed by a line break. In the four-line
            // example above, D is dropped.
            while (num < array.Length && num < 3)
            {
                paragTitle.Inlines.Add(new Run(array[num]));
                paragTitle.Inlines.Add(new LineBreak());
                num++;
            }
            // The category line is added only when the display value is not "NA". Its text comes
            // from a format resource that takes the category as its single argument.
            if (Network.Category_ForDisplay != "NA")
            {
                paragTitle.Inlines.Add(string.Format(TryFindResource("reporttextNetworkCategoryColon") as string, Network.Category_ForDisplay));
                paragTitle.Inlines.Add(new LineBreak());
            }
        }
    }

    /// <summary>
    /// Dispatcher.Invoke runs each delegate on the dispatcher's thread and waits for it to finish,
    /// so the header and footer step is complete before CreateDocumentContent starts. Exceptions
    /// from either step are caught and discarded here.
    /// </summary>
    protected void CreateDocumentContent_Thread()
    {
        try
        {
            base.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)delegate
            {
            // An output document rebuilds both its header and footer sections, and other CCG
            // documents rebuild only the header. Each section is found by name and cleared before
            // it is filled, so rebuilding does not stack tables.
            if (this is BaseNetworkCCGOutputFlowDocument baseNetworkCCGOutputFlowDocument)
            {
                Section section = (Section)FindName("reportHeaderSection");
                Section section2 = (Section)FindName("reportFooterSection");
                // Both sections must exist. If either one is missing, neither is rebuilt.
                if (section != null && section2 != null)
                {
                    section.Blocks.Clear();
                    section2.Blocks.Clear();
                    baseNetworkCCGOutputFlowDocument.AddReportHeaderTable(section);
                    baseNetworkCCGOutputFlowDocument.AddReportFooterTable(section2);
                }
            }
            else if (this is BaseNetworkCCGFlowDocument baseNetworkCCGFlowDocument)
            {
                Section section3 = (Section)FindName("reportHeaderSection");
                if (section3 != null)
                {
                    section3.Blocks.Clear();
                    baseNetworkCCGFlowDocument.AddReportHeaderTable(section3);
                }
            }
            });
            base.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)delegate
            {
                CreateDocumentContent();
            });
        }
        catch
        {
        }
    }

    /// <summary>
    /// The button starts disabled and is enabled by the first child link canvas that has a popup
    /// button but no open popup. The break stops the scan there. A display with no such child, or
    /// no children at all, leaves the button disabled.
    /// </summary>
    public static void SetOpenPopupsEnabled(Button OpenPopups, NetworkDisplay ndisplay)
    {
        OpenPopups.IsEnabled = false;
        foreach (UIElement item in ndisplay.Children)
        {
            if (item is SimpleDisplayLinkCanvas { popup: null, popupButton: not null })
            {
                OpenPopups.IsEnabled = true;
                break;
            }
        }
    }
}

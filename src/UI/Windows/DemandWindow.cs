using System.Collections;
using System.Collections.Generic;
using System.Linq;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Controls.Primitives;

using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using Selector = System.Windows.Controls.Primitives.Selector;

namespace AlroVex.SI.UI.Windows;

/// <summary>
/// Dialog for setting demand-related options for a scenario.
/// </summary>
public partial class DemandWindow : MasterAssignBasedDialog
{
    #region SelectedZoneGroup property and dependency property

    /// <summary>
    /// Gets or sets the selected zone group.
    /// </summary>
    /// <value>The selected zone group.</value>
    public AssignVolumeBin SelectedZoneGroup
    {
        // Reads null until a group is assigned, because the property is registered with no default
        // value.
        get => GetValue(SelectedZoneGroupProperty) as AssignVolumeBin;
        set => SetValue(SelectedZoneGroupProperty, value);
    }

    /// <summary>
    /// Dependency property for <see cref="SelectedZoneGroup"/>.
    /// </summary>
    public static readonly DependencyProperty SelectedZoneGroupProperty = DependencyProperty.Register(
        "SelectedZoneGroup",
        typeof(AssignVolumeBin),
        typeof(DemandWindow),
        new PropertyMetadata(SelectedZoneGroup_Changed));

    /// <summary>
    /// The static change callback registered in the metadata forwards to the instance that owns the
    /// property.
    /// </summary>
    private static void SelectedZoneGroup_Changed(DependencyObject s, DependencyPropertyChangedEventArgs e) =>
        ((DemandWindow)s).SelectedZoneGroupChanged(e);

    private void SelectedZoneGroupChanged(DependencyPropertyChangedEventArgs e)
    {
        // A cleared zone group empties TripMatrices; a non-null group lists the trip matrices of
        // its volume sets, in volume set order.
        if (SelectedZoneGroup == null)
        {
            TripMatrices = null;
        }
        else
        {
            TripMatrices = SelectedZoneGroup.SortedVolumeSets.SelectMany(v => v.TripMatrices).ToList();
        }
    }

    #endregion SelectedZoneGroup property and dependency property

    #region SelectedTripMatrix property and dependency property

    /// <summary>
    /// Gets or sets the selected trip matrix.
    /// </summary>
    /// <value>The selected trip matrix.</value>
    public AssignTripMatrix SelectedTripMatrix
    {
        get => GetValue(SelectedTripMatrixProperty) as AssignTripMatrix;
        set => SetValue(SelectedTripMatrixProperty, value);
    }

    /// <summary>
    /// Dependency property for <see cref="SelectedTripMatrix"/>.
    /// </summary>
    public static readonly DependencyProperty SelectedTripMatrixProperty = DependencyProperty.Register(
        "SelectedTripMatrix",
        typeof(AssignTripMatrix),
        typeof(DemandWindow),
        new PropertyMetadata(null));

    #endregion SelectedTripMatrix property and dependency property

    #region TripMatrices property and dependency property

    /// <summary>
    /// Gets or sets the trip matrices.
    /// </summary>
    /// <value>The trip matrices.</value>
    public IEnumerable<AssignTripMatrix> TripMatrices
    {
        get => GetValue(TripMatricesProperty) as IEnumerable<AssignTripMatrix>;
        set => SetValue(TripMatricesProperty, value);
    }

    /// <summary>
    /// Dependency property for <see cref="TripMatrices"/>.
    /// </summary>
    public static readonly DependencyProperty TripMatricesProperty = DependencyProperty.Register(
        "TripMatrices",
        typeof(IEnumerable<AssignTripMatrix>),
        typeof(DemandWindow),
        new PropertyMetadata(null));

    #endregion TripMatrices property and dependency property

    /// <summary>
    /// Initializes a new instance of the <see cref="DemandWindow"/> class.
    /// </summary>
    public DemandWindow() => InitializeComponent();

    /// <summary>
    /// Validates the changes.
    /// </summary>
    /// <returns><c>false</c> if any field has an input error; otherwise <c>true</c>.</returns>
    protected override bool DoValidateChanges()
    {
        // Returns false on the first check that finds an input error. The body never runs a second
        // time.
        while (HasInputError(this))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Called when a quick input target receives focus.
    /// </summary>
    protected override void QuickInputTarget_GotFocus(object sender, RoutedEventArgs e)
    {
        base.QuickInputTarget_GotFocus(sender, e);
    }

    /// <summary>
    /// Called when a quick input target loses focus.
    /// </summary>
    protected override void QuickInputTarget_LostFocus(object sender, RoutedEventArgs e)
    {
        base.QuickInputTarget_LostFocus(sender, e);
    }

    /// <summary>
    /// Enables quick input when the quick input button receives focus.
    /// </summary>
    private void QuickInputButton_GotFocus(object sender, RoutedEventArgs e)
    {
        // The quick input button's IsEnabled is bound to IsQuickInputEnabled on the ancestor
        // window, so focus on the button enables it.
        IsQuickInputEnabled = true;
    }

    /// <summary>
    /// Disables quick input when the quick input button loses focus.
    /// </summary>
    private void QuickInputButton_LostFocus(object sender, RoutedEventArgs e)
    {
        // Leaving the button disables it again until it next receives focus.
        IsQuickInputEnabled = false;
    }

    /// <summary>
    /// Called when the previously focused control changes. Calls the base method and then refreshes the
    /// quick input button.
    /// </summary>
    protected override void PreviousFocusedControlPropertyChanged(DependencyPropertyChangedEventArgs args)
    {
        // The base handler runs first, and the refresh then reads PreviousFocusedControl.
        base.PreviousFocusedControlPropertyChanged(args);
        refreshQuickInputButton();
    }

    /// <summary>
    /// Reads the binding path of the previously focused control, depending on its kind.
    /// </summary>
    private void refreshQuickInputButton()
    {
        void other() => _ = BindingOperations.GetBinding(PreviousFocusedControl, ToggleButton.IsCheckedProperty)
                                              .Path.Path;

        switch (PreviousFocusedControl)
        {
            case null: break;
            // Both toggle kinds read their binding from IsChecked, so they share one helper.
            case CheckBox: other(); break;
            // ValidatedNumericBox is listed before TextBox, so its Text binding is read here and
            // not by the TextBox case.
            case ValidatedNumericBox: _ = BindingOperations.GetBinding(PreviousFocusedControl, TextBox.TextProperty).Path.Path; break;
            case ComboBox: _ = BindingOperations.GetBinding(PreviousFocusedControl, Selector.SelectedValueProperty).Path.Path; break;
            case TextBox: _ = BindingOperations.GetBinding(PreviousFocusedControl, TextBox.TextProperty).Path.Path; break;
            case RadioButton: other(); break;
            default: break;
        }
    }

    /// <summary>
    /// Called when the quick input button is clicked. Reads the data context and the binding path of the
    /// previously focused control.
    /// </summary>
    private void QuickInputButton_Click(object sender, RoutedEventArgs e)
    {
        void other() => _ = BindingOperations.GetBinding(PreviousFocusedControl, ToggleButton.IsCheckedProperty)
                                              .Path.Path;

        // PreviousFocusedControl must be a non-null FrameworkElement here. The cast and the
        // DataContext read come before the null case of the later switch.
        switch (PreviousFocusedControl.DataContext)
        {
            case null: break;
            // For a collection data context, the current item of its default collection view is
            // the record the control is editing.
            case IEnumerable dataContext: _ = CollectionViewSource.GetDefaultView(dataContext).CurrentItem; break;
            default: break;
        }

        // Cases are tested from top to bottom, so ValidatedNumericBox and ComboBox are matched
        // before the general TextBox case.
        switch (PreviousFocusedControl)
        {
            case null: break;
            // CheckBox and RadioButton share the IsChecked binding path through the local helper.
            case CheckBox: other(); break;
            case ValidatedNumericBox: _ = BindingOperations.GetBinding(PreviousFocusedControl, TextBox.TextProperty).Path.Path; break;
            case ComboBox: _ = BindingOperations.GetBinding(PreviousFocusedControl, Selector.SelectedValueProperty).Path.Path; break;
            case TextBox: _ = BindingOperations.GetBinding(PreviousFocusedControl, TextBox.TextProperty).Path.Path; break;
            case RadioButton: other(); break;
            default: break;
        }
    }

    /// <summary>
    /// Takes over the trip matrix chosen in the OD volume matrix combo box.
    /// </summary>
    private void comboboxAssignODVolumeMatrix_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        // The combo box's SelectedItem binding updates its source only on an explicit call, so
        // this handler is what pushes the user's choice into SelectedTripMatrix. It sets null when
        // the selection is cleared or the item is not an AssignTripMatrix.
        SelectedTripMatrix = comboboxAssignODVolumeMatrix.SelectedItem as AssignTripMatrix;
    }

    /// <summary>
    /// Selects the scheme's volume bin as zone group once the dialog is loaded.
    /// </summary>
    private void dialog_Loaded(object sender, RoutedEventArgs e)
    {
        // If the scheme has no volume bin, SelectedZoneGroup keeps its null default and no change
        // callback runs.
        if (AssignScheme.VolumeBin != null)
        {
            SelectedZoneGroup = AssignScheme.VolumeBin;
        }
    }
}

/*
 * Holds the bindable filter, selection, matrix and network properties of the OD selector and
 * reacts when they change. When a zone filter collection changes, the table and matrix grid views
 * are refreshed and the matrix columns are shown or collapsed to match the destination filter. The
 * property wrappers read and write dependency property values. On a network change, the volume bin
 * and trip matrix are taken from the network's assign scheme before the data is initialised. On an
 * OD selection change, the read-only flag and the layout's enabled state are synced before
 * selections are adjusted.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout.Network;
using ZoomAndPan;

namespace AlroVex.SI.UI.Controls;

/// <summary>
/// Interaction logic for AssignODSelectorControl.xaml
/// </summary>
public partial class AssignODSelectorControl : UserControl, INotifyPropertyChanged
{
    /// <summary>
    /// Each grid's default view is cast to ListCollectionView and refreshed, so its filter is run
    /// again against the current zone filters.
    /// </summary>
    private void ZoneFilterCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        if (dataODTable.ItemsSource != null)
        {
            ((CollectionViewSource.GetDefaultView(dataODTable.ItemsSource)) as ListCollectionView)!.Refresh();
        }

        if (dataODMatrix.ItemsSource != null)
        {
            ((CollectionViewSource.GetDefaultView(dataODMatrix.ItemsSource)) as ListCollectionView)!.Refresh();

            // Column visibility depends only on the destination filter, so it is recomputed here
            // alongside the matrix refresh.
            RefreshVisibleColumns();
        }
    }

    /// <summary>
    /// Shows each matrix column whose DestZone is in DestZoneFilter and collapses the rest. For
    /// example, a filter of {B} over columns A, B and C leaves only B visible.
    /// </summary>
    private void RefreshVisibleColumns()
    {
        // With no destination filter, all columns are visible
        if (DestZoneFilter == null || DestZoneFilter.Count == 0)
        {
            foreach (var column in dataODMatrix.Columns)
            {
                column.Visibility = Visibility.Visible;
            }

            return;
        }

        foreach (var column in dataODMatrix.Columns)
        {
            // This cast expects every matrix column to be a TaggedDataGridCheckBoxColumn; a column
            // of another type throws InvalidCastException.
            var taggedColumn = (TaggedDataGridCheckBoxColumn) column;

            if (DestZoneFilter.Contains(taggedColumn.DestZone))
            {
                taggedColumn.Visibility = Visibility.Visible;

                continue;
            }

            taggedColumn.Visibility = Visibility.Collapsed;
        }
    }

    public ObservableCollection<AssignZone> OriginZoneFilter
    {
        get => (ObservableCollection<AssignZone>) GetValue(OriginZoneFilterProperty);
        set => SetValue(OriginZoneFilterProperty, value);
    }

    public ObservableCollection<AssignZone> DestZoneFilter
    {
        get => (ObservableCollection<AssignZone>) GetValue(DestZoneFilterProperty);
        set => SetValue(DestZoneFilterProperty, value);
    }

    public IEnumerable<DataItemZoneOD> SearchResults
    {
        get => (IEnumerable<DataItemZoneOD>) GetValue(SearchResultsProperty);
        set => SetValue(SearchResultsProperty, value);
    }

    /// <summary>
    /// These backing fields have private setters on their properties, so only this class assigns
    /// Layout and ZoomControl.
    /// </summary>
    private NetworkLayoutODSelector layout;
    private ZoomAndPanControl zoomControl;

    public NetworkLayoutODSelector Layout
    {
        get => layout;
        private set => layout = value;
    }

    public ZoomAndPanControl ZoomControl
    {
        get => zoomControl;
        private set => zoomControl = value;
    }

    private void ODListPropertyChanged(DependencyPropertyChangedEventArgs e)
    {
    }

    public ObservableCollection<MatrixRowItem> ODMatrix
    {
        get => (ObservableCollection<MatrixRowItem>) GetValue(ODMatrixProperty);
        set => SetValue(ODMatrixProperty, value);
    }

    private void ODMatrixPropertyChanged(DependencyPropertyChangedEventArgs e)
    {
    }

    public bool ReadOnlyShowEntireNetwork
    {
        get => (bool) GetValue(ReadOnlyShowEntireNetworkProperty);
        set => SetValue(ReadOnlyShowEntireNetworkProperty, value);
    }

    public AssignZoneODSelection ODSelection
    {
        get => (AssignZoneODSelection) GetValue(ODSelectionProperty);
        set => SetValue(ODSelectionProperty, value);
    }

    /// <summary>
    /// A null selection is ignored. Choosing the bin's AllZoneODSelection makes the view read-only
    /// and disables the layout, and any other selection enables it. If AssignVolumeBin is null, a
    /// non-null selection compares unequal to null, so ReadOnly becomes false.
    /// </summary>
    private void ODSelectionPropertyChanged(DependencyPropertyChangedEventArgs e)
    {
        if (e.NewValue == null)
        {
            return;
        }

        ReadOnlyShowEntireNetwork = ODSelection == AssignVolumeBin?.AllZoneODSelection;

        if (Layout != null)
        {
            Layout.ReadOnlyShowEntireNetwork = ODSelection == AssignVolumeBin?.AllZoneODSelection;

            Layout.IsEnabled = ODSelection != AssignVolumeBin?.AllZoneODSelection;
        }

        AdjustSelections();
    }

    public int MovementClass
    {
        get =>(int) GetValue(MovementClassProperty);
        set => SetValue(MovementClassProperty, value);
    }

    private void MovementClassPropertyChanged(DependencyPropertyChangedEventArgs e)
    {
        var newMovementIndex = e.NewValue;
    }

    public AssignTripMatrix TripMatrix
    {
        get => (AssignTripMatrix) GetValue(TripMatrixProperty);
        set => SetValue(TripMatrixProperty, value);
    }

    /// <summary>
    /// Null returns early. Any non-null value, whether an AssignTripMatrix or not, falls through to
    /// AdjustTripFlows.
    /// </summary>
    private void TripMatrixPropertyChanged(DependencyPropertyChangedEventArgs e)
    {
        switch (e.NewValue)
        {
            case null:
                return;
            case AssignTripMatrix:
                break;
        }

        AdjustTripFlows();
    }

    public Network Network
    {
        get => (Network) GetValue(NetworkProperty);
        set => SetValue(NetworkProperty, value);
    }

    /// <summary>
    /// A null network is ignored. The volume bin and trip matrix are set before InitialiseData so
    /// that initialisation uses them, and a null AssignScheme leaves both null.
    /// </summary>
    private void NetworkPropertyChanged(DependencyPropertyChangedEventArgs e)
    {
        if (e.NewValue == null)
        {
            return;
        }

        AssignVolumeBin = Network.AssignScheme?.VolumeBin;

        TripMatrix = Network.AssignScheme?.SelectedSchemeDemandScenario.FirstSchemeVolumeSet.VolumeSet.TripMatrix;

        InitialiseData();
    }
}

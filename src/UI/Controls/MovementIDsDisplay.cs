/*
 * Keeps three bound collections (legs, vehicle movements and pedestrian movements) in step with
 * the current Site. When the assigned Site raises GeometryChanged or ChangesRejected, the default
 * collection view of each collection is refreshed. This re-runs its filtering, sorting and
 * grouping against the changed site. The handlers follow the Site property: each time it changes,
 * they are removed from the previous Site and added to the new one.
 */
using System;
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

using AlroVex.SI.Data;

namespace AlroVex.SI.UI.Controls; 

public class MovementIDsDisplay : Display {

    /// <summary>
    /// Registered with no change callback, so assigning a new collection does not trigger a refresh
    /// by itself. Only Site events do.
    /// </summary>
    public static readonly DependencyProperty DisplayLegsProperty =
        DependencyProperty.Register(nameof(DisplayLegs), typeof(IEnumerable), typeof(MovementIDsDisplay), new UIPropertyMetadata(null));
    public static readonly DependencyProperty DisplayMovementVehiclesProperty =
        DependencyProperty.Register(nameof(DisplayMovementVehicles), typeof(IEnumerable), typeof(MovementIDsDisplay), new UIPropertyMetadata(null)); 
    public static readonly DependencyProperty DisplayMovementPedsProperty =
        DependencyProperty.Register(nameof(DisplayMovementPeds), typeof(IEnumerable), typeof(MovementIDsDisplay), new UIPropertyMetadata(null));

    public IEnumerable DisplayLegs {
        get => (IEnumerable)GetValue(DisplayLegsProperty);
        set => SetValue(DisplayLegsProperty, value);
    }

    public IEnumerable DisplayMovementVehicles {
        get => (IEnumerable)GetValue(DisplayMovementVehiclesProperty);
        set => SetValue(DisplayMovementVehiclesProperty, value);
    }

    public IEnumerable DisplayMovementPeds {
        get => (IEnumerable)GetValue(DisplayMovementPedsProperty);
        set => SetValue(DisplayMovementPedsProperty, value);
    }

    [ExcludeFromCodeCoverage]
    protected override void SitePropertyChanged(DependencyPropertyChangedEventArgs args) {

        base.SitePropertyChanged(args);

        // Unhooking the old Site first stops it from refreshing this control after it has been
        // replaced. Both events share one handler, so both subscriptions must be removed.
        if (args.OldValue is Site s) {
            s.GeometryChanged -= Site_GeometryChanged;
            s.ChangesRejected -= Site_GeometryChanged;
        }
        // A null Site leaves the control with no subscriptions at all.
        if (Site == null) return;

        Site.GeometryChanged += Site_GeometryChanged;
        Site.ChangesRejected += Site_GeometryChanged;

    }

    [ExcludeFromCodeCoverage]
    private void Site_GeometryChanged(object sender, EventArgs e) {

        CollectionViewSource.GetDefaultView(DisplayLegs).Refresh();
        CollectionViewSource.GetDefaultView(DisplayMovementPeds).Refresh();
        CollectionViewSource.GetDefaultView(DisplayMovementVehicles).Refresh();

    }

    /// <summary>
    /// Points the default style key at this type, so the theme style for MovementIDsDisplay is used
    /// rather than the base Display style.
    /// </summary>
    static MovementIDsDisplay() {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(MovementIDsDisplay), new FrameworkPropertyMetadata(typeof(MovementIDsDisplay)));
    }

    public MovementIDsDisplay() { }

}

/*
 * Drives a slide panel that shows and edits traffic volumes on a site diagram, in vehicle volume,
 * vehicle volume factor or pedestrian volume mode. Dependency properties set by the hosting dialog
 * choose the mode and which of two displays is active: siteDisplay for site legs, or
 * siteDisplayPedVolumeBin for pedestrian volume-bin legs. UpdateSiteDisplayItemTemplate picks the
 * data templates from the mode and editing state, and it runs again whenever either of them
 * changes. When an input box gets focus, the panel records its leg and selected movement on the
 * Site or SiteVolumeBin. Tab or F2 inside a leg's boxes moves focus to the neighbouring leg in
 * orientation order.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Controls.LegDisplayGrids;
using AlroVex.SI.UI.Extension;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace AlroVex.SI.UI.Windows.SlidePanels.Site
{
  public partial class SiteVolumesSlidePanel
  {
    #region dependency properties

    /// <summary>
    /// Its change callback passes the new value to whichever display is active, so setting this
    /// property is what selects a movement on the diagram.
    /// </summary>
    public static DependencyProperty
      SelectedMovementProperty = DependencyProperty.Register("SelectedMovement", typeof(object), typeof(SiteVolumesSlidePanel),
        new PropertyMetadata((s, e) => ((SiteVolumesSlidePanel)s).OnSelectedMovementChanged(e)));

    /// <summary>
    /// Changing the mode reapplies the display templates through OnVolumeModeChanged.
    /// </summary>
    public static DependencyProperty 
      VolumeModeProperty = DependencyProperty.Register("VolumeMode", typeof(SiteVolumeSlidePanelMode), typeof(SiteVolumesSlidePanel),
        new PropertyMetadata((s, e) => ((SiteVolumesSlidePanel)s).OnVolumeModeChanged(e)));

    /// <summary>
    /// Neither this flag nor the other bool flags below registers a change callback, so changing
    /// one does not rebuild templates or box states in this class by itself.
    /// </summary>
    public static DependencyProperty
      IsPedestriansDialogProperty = DependencyProperty.Register("IsPedestriansDialog", typeof(bool), typeof(SiteVolumesSlidePanel),
        new PropertyMetadata(false));

    public static DependencyProperty
      IsPedestriansVolumeBinDialogProperty = DependencyProperty.Register("IsPedestriansVolumeBinDialog", typeof(bool), typeof(SiteVolumesSlidePanel),
        new PropertyMetadata(false));

    public static DependencyProperty
      IsVehiclesVolumeBinDialogProperty = DependencyProperty.Register("IsVehiclesVolumeBinDialog", typeof(bool), typeof(SiteVolumesSlidePanel),
        new PropertyMetadata(false));

    /// <summary>
    /// If the Volume data method is not 0, then there cannot be local volumes, so this value is false
    /// </summary>
    public static DependencyProperty
      IsVehiclesVolumeDialogWithLocalVolumesProperty = DependencyProperty.Register("IsVehiclesVolumeDialogWithLocalVolumes", typeof(bool), typeof(SiteVolumesSlidePanel),
        new PropertyMetadata(false));

    /// <summary>
    /// Unless the Volume data method is 0, there cannot be local volumes, so this value is false. 
    /// </summary>
    public static DependencyProperty
      IsPedestriansVolumeDialogWithLocalVolumesProperty = DependencyProperty.Register("IsPedestriansVolumeDialogWithLocalVolumes", typeof(bool), typeof(SiteVolumesSlidePanel),
        new PropertyMetadata(false));

    #endregion

    public SiteVolumesSlidePanel()
    {
      InitializeComponent();
      // The default mode's templates; its change callback runs only when a dialog sets another.
      UpdateSiteDisplayItemTemplate();
    }

    #region public properties

    public object SelectedMovement
    {
      get { return GetValue(SelectedMovementProperty); }
      set { SetValue(SelectedMovementProperty, value); }
    }

    /// <summary>
    /// The selection goes to the pedestrian volume-bin display only when that dialog is active and
    /// its control exists; in every other case the main siteDisplay receives it.
    /// </summary>
    private void OnSelectedMovementChanged(DependencyPropertyChangedEventArgs e)
    {
      if (siteDisplayPedVolumeBin != null && IsPedestriansVolumeBinDialog)
      {
        siteDisplayPedVolumeBin.SelectedItem = SelectedMovement;
      }
      else
      {
        siteDisplay.SelectedItem = SelectedMovement;
      }
    }

    /// <summary>
    /// Editing and viewing use different templates, so toggling IsEditing rebuilds them.
    /// </summary>
    protected override void OnIsEditingChanged(DependencyPropertyChangedEventArgs e)
    {
      UpdateSiteDisplayItemTemplate();
    }

    /// <summary>
    /// A different volume bin can need the volume-bin templates, so a change here also rebuilds
    /// them.
    /// </summary>
    protected override void OnSiteVolumeBinChanged(DependencyPropertyChangedEventArgs e)
    {
      UpdateSiteDisplayItemTemplate();
    }

    /// <summary>
    /// Selects which set of templates UpdateSiteDisplayItemTemplate applies; any value outside the
    /// three handled modes clears both templates.
    /// </summary>
    public SiteVolumeSlidePanelMode VolumeMode
    {
      get { return (SiteVolumeSlidePanelMode)GetValue(VolumeModeProperty); }
      set { SetValue(VolumeModeProperty, value); }
    }

    /// <summary>
    /// We use this property to decide which rotator to display to the user:
    /// If true, we use the pedestrian rotator in the XAML, else we use the vehicle rotator in the XAML.
    /// </summary>
    public bool IsPedestriansDialog
    {
      get { return (bool)GetValue(IsPedestriansDialogProperty); }
      set { SetValue(IsPedestriansDialogProperty, value); }
    }

    /// <summary>
    /// If true, it implies IsPedestriansDialog is true.
    /// </summary>
    public bool IsPedestriansVolumeBinDialog
    {
      get { return (bool)GetValue(IsPedestriansVolumeBinDialogProperty); }
      set { SetValue(IsPedestriansVolumeBinDialogProperty, value); }
    }

    public bool IsVehiclesVolumeBinDialog
    {
      get { return (bool)GetValue(IsVehiclesVolumeBinDialogProperty); }
      set { SetValue(IsVehiclesVolumeBinDialogProperty, value); }
    }

    public bool IsVehiclesVolumeDialogWithLocalVolumes
    {
      get { return (bool)GetValue(IsVehiclesVolumeDialogWithLocalVolumesProperty); }
      set { SetValue(IsVehiclesVolumeDialogWithLocalVolumesProperty, value); }
    }
    public bool IsPedestriansVolumeDialogWithLocalVolumes
    {
      get { return (bool)GetValue(IsPedestriansVolumeDialogWithLocalVolumesProperty); }
      set { SetValue(IsPedestriansVolumeDialogWithLocalVolumesProperty, value); }
    }

    #endregion

    #region private methods

    private void OnVolumeModeChanged(DependencyPropertyChangedEventArgs e)
    {
      UpdateSiteDisplayItemTemplate();
    }

    /// <summary>
    /// Sets the centre and leg templates from VolumeMode, IsEditing and IsVehiclesVolumeBinDialog.
    /// FindResource throws if a key cannot be resolved from this panel's resources or those of its
    /// ancestors, so every key named here must exist. The vehicle modes keep the view centre
    /// template even while editing, and only their leg template changes.
    /// </summary>
    private void UpdateSiteDisplayItemTemplate()
    {
      switch (VolumeMode)
      {
        case SiteVolumeSlidePanelMode.PedestrianVolumes:
          if (IsEditing)
          {
            // This branch sets the templates on siteDisplayPedVolumeBin rather than on
            // siteDisplay, so the main display keeps whatever templates it had before.
            if (IsVehiclesVolumeBinDialog)
            {
              siteDisplayPedVolumeBin.SiteCentreTemplate = (DataTemplate)FindResource("VolumeSlidePanelEditCentreSiteVolumeBinTemplate");
              siteDisplayPedVolumeBin.ItemTemplate = (DataTemplate)FindResource("VolumeSlidePanelEditPedestriansLegSiteVolumeBinTemplate");
            }
            else
            {
              siteDisplay.SiteCentreTemplate = (DataTemplate)FindResource("VolumeSlidePanelEditCentreTemplate");
              siteDisplay.ItemTemplate = (DataTemplate)FindResource("VolumeSlidePanelEditPedestriansLegTemplate");
            }
          }
          else
          {
            siteDisplay.SiteCentreTemplate = (DataTemplate)FindResource("VolumeSlidePanelViewCentreTemplate");
            siteDisplay.ItemTemplate = (DataTemplate)FindResource("VolumeSlidePanelViewPedestriansLegTemplate");
          }

          break;

        case SiteVolumeSlidePanelMode.VehicleVolumes:
          if (IsEditing)
          {
            siteDisplay.SiteCentreTemplate = (DataTemplate)FindResource("VolumeSlidePanelViewCentreTemplate");
            // When editing a volume bin, the leg cells switch to the volume-bin editor; otherwise
            // they use the plain volume editor.
            siteDisplay.ItemTemplate =
              IsVehiclesVolumeBinDialog ?
                (DataTemplate)FindResource("VolumeSlidePanelEditSiteVolumeBinLegTemplate") :
                (DataTemplate)FindResource("VolumeSlidePanelEditLegTemplate");
          }
          else
          {
            siteDisplay.SiteCentreTemplate = (DataTemplate)FindResource("VolumeSlidePanelViewCentreTemplate");
            siteDisplay.ItemTemplate = (DataTemplate)FindResource("VolumeSlidePanelViewLegTemplate");
          }
          break;

        case SiteVolumeSlidePanelMode.VehicleVolumeFactors:
          if (IsEditing)
          {
            siteDisplay.SiteCentreTemplate = (DataTemplate)FindResource("VolumeSlidePanelViewCentreTemplate");
            siteDisplay.ItemTemplate = (DataTemplate)FindResource("VolumeSlidePanelEditVolumeFactorsLegTemplate");
          }
          else
          {
            siteDisplay.SiteCentreTemplate = (DataTemplate)FindResource("VolumeSlidePanelViewCentreTemplate");
            siteDisplay.ItemTemplate = (DataTemplate)FindResource("VolumeSlidePanelViewVolumeFactorsLegTemplate");
          }
          break;

        default:
          siteDisplay.SiteCentreTemplate = null;
          siteDisplay.ItemTemplate = null;
          break;
      }
    }

    /// <summary>
    /// Fits the diagram to the view once the panel has loaded and its size is known.
    /// </summary>
    private void panel_Loaded(object sender, RoutedEventArgs e)
    {
      zoomAndPanControl.ScaleToFit();
    }

    #endregion

    #region public methods

    /// <summary>
    /// Fully updates the displayed data.
    /// </summary>
    public override void Refresh()
    {
      // Only one of the two displays is refreshed, chosen by IsPedestriansVolumeBinDialog. Its
      // items are refreshed before the boxes inside them are searched.
      if (siteDisplay != null && !IsPedestriansVolumeBinDialog)
      {
        siteDisplay.Items.Refresh();

        foreach (ValidatedNumericBox box in siteDisplay.FindChildren<ValidatedNumericBox>(20, 0))
        {
          var movementMc = box.DataContext as Movement_vehicle_od_mc;
          var movement = box.DataContext as Movement_vehicle_od;

          // Reloads each box's text from its bound value before its enabled state is decided, so
          // every box shows current data, even in the volume-bin case that skips the rest of the
          // loop.
          box.RefreshValueText(null);

          if (IsVehiclesVolumeBinDialog)
          {
            continue;
          }

          // Without local vehicle volumes, a box's enabled state follows only the pedestrian
          // local-volumes flag, whatever the box is bound to.
          if (!IsVehiclesVolumeDialogWithLocalVolumes)
          {
            box.IsEnabled = IsPedestriansVolumeDialogWithLocalVolumes;
            continue;
          }

          // Worked cases: an MC row with MC_class 1, on a site whose Volume_data_method is not the
          // default, is locked. A box whose context is not a Movement_vehicle_od stays editable. A
          // Movement_vehicle_od box is editable only when the data method is not the default and
          // HasMovMC is true, so under the default method such a box is disabled.
          if (movementMc != null && movementMc.MC_class == 1
              && movementMc.Movement_vehicle_od.Site.Volume_data_method != default(enumSIVolumeDataMethods))
          {
            box.IsEnabled = false;
          }
          else if (movement == null)
          {
            box.IsEnabled = true;
          }
          else
          {
            box.IsEnabled = movement.Site.Volume_data_method != default(enumSIVolumeDataMethods) && movement.HasMovMC;
          }
        }
      }
      else if (siteDisplayPedVolumeBin != null && IsPedestriansVolumeBinDialog)
      {
        siteDisplayPedVolumeBin.Items.Refresh();

        // The boxes are collected before the arrows refresh; each box then reloads its text from
        // its bound value.
        var boxes = siteDisplayPedVolumeBin.FindChildren<ValidatedNumericBox>(10, 0);

        foreach (MovementDisplayArrows arrows in siteDisplayPedVolumeBin.FindChildren<MovementDisplayArrows>(10, 0))
        {
          arrows.Refresh();
        }

        foreach (ValidatedNumericBox box in boxes)
        {
          box.RefreshValueText(null);
        }
      }
    }

    /// <summary>
    /// Reapplies the templates first, so the display's own Refresh (not this panel's Refresh)
    /// redraws with the templates for the current mode and editing state.
    /// </summary>
    public void RefreshVolumeDisplayTable()
    {
      UpdateSiteDisplayItemTemplate();

      if (IsPedestriansVolumeBinDialog)
      {
        siteDisplayPedVolumeBin.Refresh();
      }
      else
      {
        siteDisplay.Refresh();
      }
    }

    /// <summary>
    /// Passes the call on to each volume factors grid found in siteDisplay; the pedestrian
    /// volume-bin display is not searched.
    /// </summary>
    public void UpdateBindings()
    {
      foreach (VolumeFactorsGrid sfg in siteDisplay.FindChildren<VolumeFactorsGrid>(10, 0))
      {
        sfg.UpdateBindings();
      }
    }

    #endregion

    #region movement selection

    /// <summary>
    /// Raised after the focused box's leg and movement have been recorded, so handlers see the new
    /// selection.
    /// </summary>
    public event RoutedEventHandler QuickInputTargetGotFocus;

    /// <summary>
    /// Raised before the selection and highlight are cleared, so handlers can still read them.
    /// </summary>
    public event RoutedEventHandler QuickInputTargetLostFocus;

    /// <summary>
    /// Only a ValidatedNumericBox or ScalableTextBox updates the selection; for other senders the
    /// event is just passed on. The box's DataContext decides which model receives the current leg:
    /// site movements and legs go to Site, and volume-bin movements and legs go to SiteVolumeBin.
    /// SelectedMovement is set last, so its change callback selects the item in the active display.
    /// </summary>
    private void QuickInputTarget_GotFocus(object sender, RoutedEventArgs e)
    {
      var focus = sender as FrameworkElement;

      if (focus != null && (sender is ValidatedNumericBox || sender is ScalableTextBox))
      {
        switch (focus.DataContext)
        {
          case Movement_vehicle_od_mc od_mc:
            Site.CurrentLeg = od_mc.Movement_vehicle_od.OriginLeg;
            Site.CurrentLegForPed = Site.CurrentLeg;
            SelectedMovement = od_mc.MovVehOD;
            break;

          case Movement_vehicle_od od:
            Leg currentLeg = od.OriginLeg;
            Site.CurrentLeg = currentLeg;
            Site.CurrentLegForPed = currentLeg;
            // Highlights the origin leg's approach lanes that carry this movement, meaning lanes
            // with an approach movement to the same destination for which any class exists. A
            // movement that does not exist highlights nothing.
            if (od.Exists)
            {
              Site.CurrentLegItems_ForHighlight = currentLeg.ApproachLanes
                .Where(l => l.LaneApproach.Lane_approach_movements.Any(la => la.Destination == od.Destination && la.AnyMCExists))
                .Select(l => l.Leg_item).ToArray();
            }
            else
            {
              Site.CurrentLegItems_ForHighlight = null;
            }
            SelectedMovement = od;
            break;

          case Movement_ped mov:
            Site.CurrentLeg = mov.OriginLeg;
            Site.CurrentLegForPed = Site.CurrentLeg;
            SelectedMovement = mov;
            break;

          case SiteVolumeMovPed movPed:
            SiteVolumeBin.CurrentLeg = movPed.SiteVolumeLeg;
            SiteVolumeBin.CurrentLegForPed = SiteVolumeBin.CurrentLeg;
            SelectedMovement = movPed;
            break;

          case Leg leg:
            Site.CurrentLeg = leg;
            Site.CurrentLegForPed = Site.CurrentLeg;
            SelectedMovement = leg;
            break;

          case SiteVolumeLeg sle:
            SiteVolumeBin.CurrentLeg = sle;
            SiteVolumeBin.CurrentLegForPed = Site.CurrentLeg;
            SelectedMovement = sle;
            break;

          // Some cells wrap their bound object in a CellDataItemSource. The wrapped Source is
          // handled like the direct cases above, except that no lane highlight is set.
          case CellDataItemSource item10:
            switch (item10.Source)
            {
              case Movement_vehicle_od_mc item0:
                Site.CurrentLeg = item0.Movement_vehicle_od.OriginLeg;
                Site.CurrentLegForPed = Site.CurrentLeg;
                SelectedMovement = item0.MovVehOD;
                break;

              case Movement_vehicle_od item0:
                Site.CurrentLeg = item0.OriginLeg;
                Site.CurrentLegForPed = Site.CurrentLeg;
                SelectedMovement = item0;
                break;

              case Movement_ped item0:
                Site.CurrentLeg = item0.OriginLeg;
                Site.CurrentLegForPed = Site.CurrentLeg;
                SelectedMovement = item0;
                break;

              case SiteVolumeMovPed item0:
                SiteVolumeBin.CurrentLeg = item0.SiteVolumeLeg;
                SiteVolumeBin.CurrentLegForPed = SiteVolumeBin.CurrentLeg;
                SelectedMovement = item0;
                break;

              case Leg item0:
                Site.CurrentLeg = item0;
                Site.CurrentLegForPed = Site.CurrentLeg;
                SelectedMovement = item0;
                break;

              case SiteVolumeLeg item0:
                SiteVolumeBin.CurrentLeg = item0;
                SiteVolumeBin.CurrentLegForPed = SiteVolumeBin.CurrentLeg;
                SelectedMovement = item0;
                break;

              default:
                break;
            }
            break;

          // Focusing the site itself selects the diagonal pedestrian crossing.
          case AlroVex.SI.Data.Site _:
            Site.IsDiagonalCrossingSelected = true;
            Site.CurrentLegForPed = Site.MovementPedDiagonalCrossing;
            SelectedMovement = Site.CurrentLegForPed;
            break;

          default:
            break;
        }

        focus.Focus();
      }

      QuickInputTargetGotFocus?.Invoke(sender, e);
    }

    /// <summary>
    /// Clears the lane highlight, the selection and the diagonal-crossing flag set on focus, but
    /// keeps the current legs, which the key handler reads to find the neighbouring leg.
    /// </summary>
    private void QuickInputTarget_LostFocus(object sender, RoutedEventArgs e)
    {
      QuickInputTargetLostFocus?.Invoke(sender, e);

      Site.CurrentLegItems_ForHighlight = null;
      SelectedMovement = null;
      Site.IsDiagonalCrossingSelected = false;
    }

    #endregion

    #region focus movement

    /// <summary>
    /// Tab past the last enabled box of a leg moves to the next leg, and Shift+Tab before the first
    /// box moves to the previous leg. F2 jumps straight to a neighbouring leg. Neighbours follow
    /// orientation order and wrap around. The event is marked handled only when a target box is
    /// found; otherwise normal tab navigation continues.
    /// </summary>
    private void TemplatePart_KeyDown(object sender, KeyEventArgs e)
    {
      var target = e.OriginalSource as ValidatedNumericBox;

      if (!(sender is UIElement container))
      {
        return;
      }

      if (e.Key != Key.Tab && e.Key != Key.F2)
      {
        return;
      }

      // Shift reverses the direction for both Tab and F2.
      bool forward = (Keyboard.Modifiers & ModifierKeys.Shift) != ModifierKeys.Shift;

      // The tab indexes of the enabled boxes in this leg's template part mark its first and last
      // stops.
      int[] tabIndexes = container.FindChildren<ValidatedNumericBox>(b => b.IsEnabled, 10, 0)
        .Select(b => KeyboardNavigation.GetTabIndex(b)).ToArray();

      // With no enabled boxes, both bounds are 0. Example: enabled boxes at tab indexes 3, 5 and 7
      // give a first index of 3 and a last of 7. Tab on 7 moves to the next leg, while Tab on 5 is
      // left to normal navigation.
      int firstTabIndex = tabIndexes.Count() > 0 ? tabIndexes.Min() : 0;
      int lastTabIndex = tabIndexes.Count() > 0 ? tabIndexes.Max() : 0;

      // Tab only leaves the current leg from its first or last enabled box
      if (e.Key != Key.F2 && KeyboardNavigation.GetTabIndex(target) != (forward ? lastTabIndex : firstTabIndex))
      {
        return;
      }

      // F2 always takes this branch, even with Shift held; Shift then only picks the previous leg
      // instead of the next.
      if (forward || e.Key == Key.F2)
      {
        Leg lastLeg = null;
        SiteVolumeLeg lastSiteVolumeLeg = null;

        // In pedestrian mode, the handler walks the volume bin's legs when a bin is set, or
        // otherwise the site legs that have pedestrian movements; the vehicle modes skip one-way
        // exit legs. Example with legs at orientations 0, 90 and 180: moving forward from 180
        // finds no larger orientation and wraps to the leg at 0.
        if (VolumeMode == SiteVolumeSlidePanelMode.PedestrianVolumes)
        {
          if (SiteVolumeBin != null)
          {
            if (forward)
            {
              lastSiteVolumeLeg =
                SiteVolumeBin.SortedVolumeLegs.FirstOrDefault(l => l.Orientation > SiteVolumeBin.CurrentLeg.Orientation)
                ?? SiteVolumeBin.SortedVolumeLegs.FirstOrDefault();
            }
            else
            {
              lastSiteVolumeLeg =
                SiteVolumeBin.SortedVolumeLegs.LastOrDefault(l => l.Orientation < SiteVolumeBin.CurrentLeg.Orientation)
                ?? SiteVolumeBin.SortedVolumeLegs.LastOrDefault();
            }
          }
          else
          {
            if (forward)
            {
              lastLeg =
                Site.SortedLegs.FirstOrDefault(l => l.Orientation > Site.CurrentLeg.Orientation && l.HasPedMov)
                ?? Site.SortedLegs.FirstOrDefault(l => l.HasPedMov);
            }
            else
            {
              lastLeg =
                Site.SortedLegs.LastOrDefault(l => l.Orientation < Site.CurrentLeg.Orientation && l.HasPedMov)
                ?? Site.SortedLegs.LastOrDefault(l => l.HasPedMov);
            }
          }
        }
        else
        {
          if (forward)
          {
            lastLeg =
              Site.SortedLegs.FirstOrDefault(l => l.Orientation > Site.CurrentLeg.Orientation && !l.IsOneWayExit)
              ?? Site.SortedLegs.FirstOrDefault(l => !l.IsOneWayExit);
          }
          else
          {
            lastLeg =
              Site.SortedLegs.LastOrDefault(l => l.Orientation < Site.CurrentLeg.Orientation && !l.IsOneWayExit)
              ?? Site.SortedLegs.LastOrDefault(l => !l.IsOneWayExit);
          }
        }

        if (lastLeg != null)
        {
          // Finds the target in three steps: the leg's item container, then its first descendant
          // of the same type as the sender so focus lands in the matching template part, then the
          // enabled box with the lowest tab index.
          var box = siteDisplay.ItemContainerGenerator.ContainerFromItem(lastLeg)
            .FindChildren<UIElement>(c => c.GetType() == container.GetType(), 3, 0).First()
            .FindChildren<ValidatedNumericBox>(b => b.IsEnabled, 10, 0)
            .OrderBy(b => KeyboardNavigation.GetTabIndex(b)).FirstOrDefault();

          if (box != null)
          {
            box.Focus();
            e.Handled = true;
          }
        }
        else if (lastSiteVolumeLeg != null)
        {
          // Does the same lookup in the pedestrian volume-bin display.
          var box = siteDisplayPedVolumeBin.ItemContainerGenerator.ContainerFromItem(lastSiteVolumeLeg)
            .FindChildren<UIElement>(c => c.GetType() == container.GetType(), 3, 0).First()
            .FindChildren<ValidatedNumericBox>(b => b.IsEnabled, 10, 0)
            .OrderBy(b => KeyboardNavigation.GetTabIndex(b)).FirstOrDefault();

          if (box != null)
          {
            box.Focus();
            e.Handled = true;
          }
        }
      }
      else
      {
        // Handles Shift+Tab leaving a leg. Unlike the forward branch, it picks the previous leg
        // whatever the mode and without the pedestrian or one-way exit filters. It targets the box
        // with the highest tab index, so focus lands at the end of that leg.
        if (SiteVolumeBin != null)
        {
          SiteVolumeLeg previousSiteVolumeLeg =
            SiteVolumeBin.SortedVolumeLegs.LastOrDefault(l => l.Orientation < SiteVolumeBin.CurrentLeg.Orientation)
            ?? SiteVolumeBin.SortedVolumeLegs.LastOrDefault();

          var box = siteDisplayPedVolumeBin.ItemContainerGenerator.ContainerFromItem(previousSiteVolumeLeg)
            .FindChildren<UIElement>(c => c.GetType() == container.GetType(), 3, 0).First()
            .FindChildren<ValidatedNumericBox>(b => b.IsEnabled, 10, 0)
            .OrderBy(b => KeyboardNavigation.GetTabIndex(b)).LastOrDefault();

          if (box != null)
          {
            box.Focus();
            e.Handled = true;
          }
        }
        else
        {
          Leg previousLeg =
            Site.SortedLegs.LastOrDefault(l => l.Orientation < Site.CurrentLeg.Orientation)
            ?? Site.SortedLegs.LastOrDefault();

          var box = siteDisplay.ItemContainerGenerator.ContainerFromItem(previousLeg)
            .FindChildren<UIElement>(c => c.GetType() == container.GetType(), 3, 0).First()
            .FindChildren<ValidatedNumericBox>(b => b.IsEnabled, 10, 0)
            .OrderBy(b => KeyboardNavigation.GetTabIndex(b)).LastOrDefault();

          if (box != null)
          {
            box.Focus();
            e.Handled = true;
          }
        }
      }
    }
    #endregion
  }
}

/*
 * Edits the pedestrian data of one SiteVolumeBin, leg by leg, plus a diagonal crossing that
 * belongs to the whole site. Each time the chosen leg or a crossing's existence changes, it
 * rebuilds a fresh Site snapshot from the bin into SiteInternal and then refreshes the volumes
 * slide panel, so the bindings and displays follow the bin. The quick-input button reads the
 * binding path of the last focused control and maps leg-level names such as
 * PedMainCrossingFlowScale onto the matching crossing property, or back. It then asks a
 * QuickInputDialog how widely to apply the value. Helpers also copy running, terminating and
 * undetected flags between a phase's straight crossing and its two left-type stages, in either
 * direction.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Extension;
using Selector = System.Windows.Controls.Primitives.Selector;

namespace AlroVex.SI.UI.Windows.SiteVolumeStoreWindows
{
   public partial class SiteVolumeBinPedestrianMovementsDialog : MasterVolumeStoreBasedDialog
   {
      //*******************************************
      //***** Stores old pedMainCrossingTypes *****
      //*******************************************
      Dictionary<int, enumSIPedMovMainCrossingTypes> _oldPedMainCrsTypes;


      /// <summary>
      /// Taken from ApplyToButton when the dialog is constructed and emptied when changes are
      /// rejected, so apply-to entries gathered during the session do not outlive a cancel.
      /// </summary>
      Dictionary<string, object> allSitesAllLanesList;
      /// <summary>
      /// Created empty in the constructor and only ever cleared, on reject.
      /// </summary>
      List<string> siteIDs;

      #region Property
      /// <summary>
      /// Snapshot site built from SiteVolumeBin by UpdateInternalSite1. The setter is private, so
      /// only this dialog replaces it, and each replacement is a new object, which makes bindings
      /// to it re-evaluate.
      /// </summary>
      public static readonly DependencyProperty SiteInternalProperty = DependencyProperty.Register("SiteInternal", typeof(Site), typeof(SiteVolumeBinPedestrianMovementsDialog), new UIPropertyMetadata(null));
      public Site SiteInternal
      {
         get { return (Site)GetValue(SiteInternalProperty); }
         private set { SetValue(SiteInternalProperty, value); }
      }

      /// <summary>
      /// List of pedestrian movements for the diagonal crossing, null until something assigns it;
      /// the getter casts the stored value straight back.
      /// </summary>
      public static readonly DependencyProperty DiagonalCrossingListProperty = DependencyProperty.Register(nameof(DiagonalCrossingList), typeof(List<Movement_ped>), typeof(SiteVolumeBinPedestrianMovementsDialog), new UIPropertyMetadata(null));
      public List<Movement_ped> DiagonalCrossingList
      {
         get
         {
            var list = GetValue(DiagonalCrossingListProperty);
            return (List<Movement_ped>)list;
         }
         set { SetValue(DiagonalCrossingListProperty, value); }
      }
      #endregion
      #region Methods
      public SiteVolumeBinPedestrianMovementsDialog()
      {
         // Read before InitializeComponent so the dictionary is already in place when XAML-raised
         // events start calling handlers.
         allSitesAllLanesList = ApplyToButton.list_AllSitesAllLanes;
         siteIDs = new List<string>();

         InitializeComponent();
      }

      /// <summary>
      /// Refreshes the slide panel only for changes that alter which crossings are drawn or their
      /// volumes; any other property update just goes to the base handler.
      /// </summary>
      protected override void DataPropertyUpdated(string dataObjectTypeName, object dataObject, string propertyName)
      {
         base.DataPropertyUpdated(dataObjectTypeName, dataObject, propertyName);

         switch (propertyName)
         {
            case nameof(SiteVolumeBin.PedMainCrossingType):
            case nameof(Movement_ped.Exists):
            case nameof(SiteVolumeBin.SlipLaneSignalCrossingExists):
            case nameof(SiteVolumeBin.SlipLaneZebraCrossingExists):
            case nameof(Movement_ped.Volume):
               volumesSlidePanel.Refresh();
               break;
         }
      }

      /// <summary>
      /// The phase pedestrian update runs only when the dialog was edited, and before the base
      /// accept, so it works on the edited values before they are committed.
      /// </summary>
      protected override void DoAcceptChanges()
      {
         if (DialogEdited) UpdatePhasePedMovs();

         base.DoAcceptChanges();
      }

      protected override void DoRejectChanges()
      {
         // The base reject runs first, then the session's site id list and apply-to dictionary are
         // emptied.
         base.DoRejectChanges();

         siteIDs.Clear();
         allSitesAllLanesList.Clear();
      }

      /// <summary>
      /// Validation passes exactly when HasInputError finds no error anywhere in the dialog.
      /// </summary>
      protected override bool DoValidateChanges()
      {
         if (!HasInputError(this))
         {
            return true;
         }
         return false;
      }

      /// <summary>
      /// F2 moves to the next leg and Shift+F2 to the previous one. Both are blocked while any
      /// input error remains, so the user cannot leave a leg with invalid data. Other modifier
      /// combinations with F2 fall to the plain F2 branch only when Shift is not held alone.
      /// </summary>
      private void dialog_KeyDown(object sender, KeyEventArgs e)
      {
         if (Keyboard.Modifiers == ModifierKeys.Shift && e.Key == Key.F2)
         {
            if (!HasInputError(this))
            {
               selectorLeg.MoveToPrevious();
            }
         }
         else if (e.Key == Key.F2)
         {
            if (!HasInputError(this))
            {
               selectorLeg.MoveToNext();
            }
         }
      }

      #region Ped main crossing methods
      /// <summary>
      /// Replaces the stored old main-crossing types with an empty dictionary, so every earlier
      /// entry is dropped.
      /// </summary>
      void RefreshOldValues()
      {
         _oldPedMainCrsTypes = new();
      }
      /// <summary>
      /// Each message helper shows an OK-only warning box. The caption comes from a resource key;
      /// if the key is not found, TryFindResource returns null and the box has no caption.
      /// </summary>
      void showErrorMessage(string msg)
      {
         MessageBox.Show(msg, TryFindResource("msgboxtextPedMovErrorCaption") as string, MessageBoxButton.OK, MessageBoxImage.Warning);
      }
      void showErrorMessageMovData(string msg)
      {
         MessageBox.Show(msg, TryFindResource("msgboxtextPedMovDataErrorCaption") as string, MessageBoxButton.OK, MessageBoxImage.Warning);
      }
      void showErrorMessageMovTiming(string msg)
      {
         MessageBox.Show(msg, TryFindResource("msgboxtextPedMovTimingErrorCaption") as string, MessageBoxButton.OK, MessageBoxImage.Warning);
      }

      void showWarningMessageMovTiming(string msg)
      {
         MessageBox.Show(msg, TryFindResource("msgboxtextPedMovTimingWarningCaption") as string, MessageBoxButton.OK, MessageBoxImage.Warning);
      }

      void UpdatePhasePedMovs()
      {
      }
      /// <summary>
      /// For each phase, copies the straight crossing's Running, Terminates and Undetected flags
      /// onto the stage 0 and stage 1 left-type entries from the same origin. A stage that is
      /// missing is skipped. If the straight entry is missing, that phase is left unchanged.
      /// </summary>
      void UpdatePhasePedMovs_FullToStage(enumSILegOrientations origin, IEnumerable<Phase> phases)
      {
         foreach (Phase phase in phases)
         {
            var pm = phase.CurrentVersionPhaseMovementPeds.FirstOrDefault(pm => pm.Movement_ped_origin == origin && pm.Movement_ped_type == (int)enumSIMovementType.Straight);
            var stage0 = phase.CurrentVersionPhaseMovementPeds.FirstOrDefault(pm => pm.Movement_ped_origin == origin && pm.Movement_ped_type == (int)enumSIMovementType.Left && pm.Movement_ped_stage_no == 0);
            var stage1 = phase.CurrentVersionPhaseMovementPeds.FirstOrDefault(pm => pm.Movement_ped_origin == origin && pm.Movement_ped_type == (int)enumSIMovementType.Left && pm.Movement_ped_stage_no == 1);

            if (pm is not null)
            {
               if (stage0 is not null)
               {
                  stage0.Running = pm.Running;
                  stage0.Terminates = pm.Terminates;
                  stage0.Undetected = pm.Undetected;
               }

               if (stage1 is not null)
               {
                  stage1.Running = pm.Running;
                  stage1.Terminates = pm.Terminates;
                  stage1.Undetected = pm.Undetected;
               }
            }
         }
      }
      /// <summary>
      /// The reverse of the full-to-stage copy: each flag on the straight crossing becomes the
      /// stages' common value when they agree and false when they differ. For example, stage 0
      /// Running true and stage 1 Running false give Running false, while both true give true. The
      /// phase is changed only when all three entries are found.
      /// </summary>
      void UpdatePhasePedMovs_StageToFull(enumSILegOrientations origin, IEnumerable<Phase> phases)
      {
         foreach (Phase phase in phases)
         {
            var pm = phase.CurrentVersionPhaseMovementPeds.FirstOrDefault(pm => pm.Movement_ped_origin == origin && pm.Movement_ped_type == (int)enumSIMovementType.Straight);
            var stage0 = phase.CurrentVersionPhaseMovementPeds.FirstOrDefault(pm => pm.Movement_ped_origin == origin && pm.Movement_ped_type == (int)enumSIMovementType.Left && pm.Movement_ped_stage_no == 0);
            var stage1 = phase.CurrentVersionPhaseMovementPeds.FirstOrDefault(pm => pm.Movement_ped_origin == origin && pm.Movement_ped_type == (int)enumSIMovementType.Left && pm.Movement_ped_stage_no == 1);

            if (pm is not null && stage0 is not null && stage1 is not null)
            {
               pm.Running = (stage0.Running == stage1.Running) ? stage0.Running : false;
               pm.Terminates = (stage0.Terminates == stage1.Terminates) ? stage0.Terminates : false;
               pm.Undetected = (stage0.Undetected == stage1.Undetected) ? stage0.Undetected : false;
            }
         }
      }
      #endregion

      /// <summary>
      /// Opens the copy-volume dialog bound to this bin with the vehicle volume option unchecked.
      /// Only an explicit true result rebuilds SiteInternal and marks the dialog edited; a null or
      /// false result counts as cancel through GetValueOrDefault.
      /// </summary>
      private void ImportPedDataButton_Click(object sender, RoutedEventArgs e)
      {
         CopyVolumeDataDialog dialog = new() { Owner = this };

         dialog.checkBoxVehVolume.IsChecked = false;
         dialog.SiteVolumeBin = SiteVolumeBin;
         dialog.ShowDialog();

         bool? result = dialog.DialogResult;

         if (result.GetValueOrDefault())
         {
            UpdateInternalSite1();
            SetValue(MasterDialog.DialogEditedProperty, true);
         }
      }
      /// <summary>
      /// RemovedItems is empty when a combo box gets its first selection, so loading the dialog
      /// does not mark it edited; only a real change from an earlier value does.
      /// </summary>
      private void dataCombobox_SelectionChanged(object sender, SelectionChangedEventArgs e)
      {
         if (!DialogEdited && e.RemovedItems.Count > 0)
         {
            SetValue(MasterDialog.DialogEditedProperty, true);
         }
      }
      /// <summary>
      /// After marking an edit, moves keyboard focus to the next control when the user picks index
      /// 1 while the combo box holds focus. A choice made with the mouse elsewhere leaves focus
      /// where it is.
      /// </summary>
      private void dataComboboxProgInput_SelectionChanged(object sender, SelectionChangedEventArgs e)
      {
         if (e.RemovedItems.Count > 0 && !DialogEdited)
         {
            DialogEdited = true;
         }

         if ((sender as ComboBox).IsKeyboardFocusWithin && (sender as ComboBox).SelectedIndex == 1)
         {
            (sender as ComboBox).MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
         }
      }
      /// <summary>
      /// Same pattern as the input combo box above, except that focus moves on when index 0 is
      /// picked.
      /// </summary>
      private void dataComboboxInputYellowIntergreen_SelectionChanged(object sender, SelectionChangedEventArgs e)
      {
         if (e.RemovedItems.Count > 0 && !DialogEdited)
         {
            DialogEdited = true;
         }

         if ((sender as ComboBox).IsKeyboardFocusWithin && (sender as ComboBox).SelectedIndex == 0)
         {
            (sender as ComboBox).MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
         }
      }

      /// <summary>
      /// The tips border is shown while the toggle is checked.
      /// </summary>
      private void togglebuttontips_Checked(object sender, RoutedEventArgs e)
      {
         dialogtips_bd.Visibility = Visibility.Visible;
      }

      private void togglebuttontips_Unchecked(object sender, RoutedEventArgs e)
      {
         // Hidden rather than Collapsed, so the tips border keeps its layout space and the dialog
         // does not reflow when tips are turned off.
         dialogtips_bd.Visibility = Visibility.Hidden;
      }

      /// <summary>
      /// These four overrides only forward to the base focus tracking.
      /// </summary>
      protected override void QuickInputTarget_GotFocus(object sender, RoutedEventArgs e)
      {
         base.QuickInputTarget_GotFocus(sender, e);
      }

      protected override void QuickInputTarget_LostFocus(object sender, RoutedEventArgs e)
      {
         base.QuickInputTarget_LostFocus(sender, e);
      }

      protected override void ResetToDefaultsTarget_GotFocus(object sender, RoutedEventArgs e)
      {
         base.ResetToDefaultsTarget_GotFocus(sender, e);
      }

      protected override void ResetToDefaultsTarget_LostFocus(object sender, RoutedEventArgs e)
      {
         base.ResetToDefaultsTarget_LostFocus(sender, e);
      }
      /// <summary>
      /// Quick input is enabled only when the control focused before the button lies in the same
      /// TabItem as the button. If no control was focused before, or it is on another tab, quick
      /// input stays disabled.
      /// </summary>
      private void QuickInputButton_GotFocus(object sender, RoutedEventArgs e)
      {
         if (PreviousFocusedControl == null || PreviousFocusedControl.FindAncestor<TabItem>() != (sender as Button).FindAncestor<TabItem>())
         {
            IsQuickInputEnabled = false;
         }
         else
         {
            IsQuickInputEnabled = true;
         }
      }

      /// <summary>
      /// Clearing PreviousFocusedControl on leaving the button means a later press needs a fresh
      /// field focus first.
      /// </summary>
      private void QuickInputButton_LostFocus(object sender, RoutedEventArgs e)
      {
         IsQuickInputEnabled = false;
         PreviousFocusedControl = null;
      }

      /// <summary>
      /// The base handler runs before the quick-input button is refreshed, so the refresh sees the
      /// updated previous control.
      /// </summary>
      protected override void PreviousFocusedControlPropertyChanged(DependencyPropertyChangedEventArgs args)
      {
         base.PreviousFocusedControlPropertyChanged(args);
         refreshQuickInputButton();
      }

      /// <summary>
      /// Looks up the binding path of the previously focused control by its control type; a null
      /// control is skipped.
      /// </summary>
      private void refreshQuickInputButton()
      {
         if (PreviousFocusedControl == null)
         {
         }
         else if (PreviousFocusedControl is ValidatedNumericBox)
         {
            _ = BindingOperations.GetBinding(PreviousFocusedControl, TextBox.TextProperty).Path.Path;
         }
         else if (PreviousFocusedControl is RadioButton)
         {
            _ = BindingOperations.GetBinding(PreviousFocusedControl as RadioButton, ToggleButton.IsCheckedProperty).Path.Path;
         }
         else if (PreviousFocusedControl is TextBox)
         {
            _ = BindingOperations.GetBinding(PreviousFocusedControl as TextBox, TextBox.TextProperty).Path.Path;
         }
         else if (PreviousFocusedControl is CheckBox)
         {
            _ = BindingOperations.GetBinding(PreviousFocusedControl as CheckBox, ToggleButton.IsCheckedProperty).Path.Path;
         }
         else if (PreviousFocusedControl is ComboBox)
         {
            _ = BindingOperations.GetBinding(PreviousFocusedControl as ComboBox, Selector.SelectedValueProperty).Path.Path;
         }
      }

      /// <summary>
      /// Single entry point for rebuilding the internal site when the dialog loads.
      /// </summary>
      private void UpdateInternalSites()
      {
         UpdateInternalSite1();
      }

      /// <summary>
      /// Builds SiteInternal before the leg selector takes focus.
      /// </summary>
      private void dialog_Loaded(object sender, RoutedEventArgs e)
      {
         UpdateInternalSites();

         if (selectorLeg != null)
         {
            // Removing the handler before adding it keeps exactly one subscription, since Loaded
            // can fire more than once for a window.
            selectorLeg.ItemContainerGenerator.StatusChanged -= ItemContainerGenerator_StatusChanged;
            selectorLeg.ItemContainerGenerator.StatusChanged += ItemContainerGenerator_StatusChanged;
            selectorLeg.Focus();
         }
      }

      private void ItemContainerGenerator_StatusChanged(object sender, EventArgs e)
      {
         UpdateSelectorLegs();
      }
      private void UpdateSelectorLegs()
      {
      }

      private void UpdateInternalSite1()
      {
         // Each call builds a brand new Site with no intersection type. It uses the model named by
         // the user's model signature setting and wraps the current SiteVolumeBin.
         Site newSite = new Site(enumSIIntersectionTypes.NONE, SIResourceManager.GetModel(UserSettingsManager.UserOptions.Model_signature), SiteVolumeBin);

         newSite.Driveonleft = SiteVolumeBin.DriveOnLeft;
         newSite.Units = SiteVolumeBin.Units;
         // Movement class All, so the snapshot covers every movement class rather than one
         // filtered class.
         newSite.CurrentMC = AlroVex.SI.Data.Movement_class.All;
         newSite.Volume_data_method = SiteVolumeBin.VolumeDataMethod;

         //***************************
         //***** Update the site *****
         //***************************
         SiteInternal = newSite;
      }

      /// <summary>
      /// Turns pedestrian display on, then refreshes the leg selector, the input table and the
      /// volume display table in that order, so the displays read the new crossing data.
      /// </summary>
      private void MainCrossing_Click(object sender, RoutedEventArgs e)
      {
         //***** Make sure the ped movements are show *****
         checkboxShowPedestrianMovement.IsChecked = true;

         selectorLeg.ForceRefreh();

         //***** volume display preparation *****
         // Update the data panel with the updated SiteVolumebin data
         VolumeInputDataTable.Refresh();

         volumesSlidePanel.RefreshVolumeDisplayTable();
      }
      private void DiagonalCrossingCheckBox_Checked(object sender, RoutedEventArgs e)
      {
      }

      /// <summary>
      /// Closes the volumes slide panel.
      /// </summary>
      private void MenuItemNoDisplay_Click(object sender, RoutedEventArgs e)
      {
         volumesSlidePanel.IsSelected = false;
      }

      /// <summary>
      /// Anchors the button's context menu to ButtonViewDisplays before opening it, so the menu
      /// appears by that button.
      /// </summary>
      private void ButtonViewDisplays_Click(object sender, RoutedEventArgs e)
      {
         (sender as Button).ContextMenu!.PlacementTarget = ButtonViewDisplays;
         (sender as Button).ContextMenu!.IsOpen = true;
      }

      private void MenuItemMovIDs_Click(object sender, RoutedEventArgs e)
      {
      }

      private void MenuItemLayout_Click(object sender, RoutedEventArgs e)
      {
      }

      /// <summary>
      /// Opens the volumes panel and fits its zoom control to the content.
      /// </summary>
      private void MenuItemVolumes_Click(object sender, RoutedEventArgs e)
      {
         volumesSlidePanel.IsSelected = true;
         volumesSlidePanel.zoomAndPanControl.ScaleToFit();
      }

      /// <summary>
      /// Does nothing without a bin. When the selected pedestrian item is a leg, the leg list is
      /// first notified that it changed. A non-leg item, such as the diagonal crossing or null,
      /// skips that notice. Both paths then force pedestrian display on, rebuild SiteInternal and
      /// refresh the panel.
      /// </summary>
      private void selectorLeg_SelectionChanged(object sender, SelectionChangedEventArgs e)
      {
         if (SiteVolumeBin != null)
         {
            if (SiteVolumeBin.CurrentLegForPed is SiteVolumeLeg)
            {
               //***** Make sure the ped movement is shown *****
               checkboxShowPedestrianMovement.IsChecked = true;

               SiteVolumeBin.NotifySortedLegsWithExistingPedsExcludeDiagonalCrossingChanged();

               UpdateInternalSite1();

               //***** volume display preparation *****
               // Update the data panel with the updated SiteVolumebin data
               volumesSlidePanel.Refresh();

               volumesSlidePanel.RefreshVolumeDisplayTable();
            }
            else
            {
               checkboxShowPedestrianMovement.IsChecked = true;

               UpdateInternalSite1();

               //***** volume display preparation *****
               // Update the data panel with the updated SiteVolumebin data
               volumesSlidePanel.Refresh();

               volumesSlidePanel.RefreshVolumeDisplayTable();
            }
         }
      }

      /// <summary>
      /// Rebuilds the snapshot and notifies the leg list before touching the selection, so the
      /// selection logic below sees the updated existence flags.
      /// </summary>
      private void toggleButton_Checked(object sender, RoutedEventArgs e)
      {
         UpdateInternalSite1();
         SiteVolumeBin.NotifySortedLegsWithExistingPedsChanged();

         var tb = sender as ToggleButton;

         if (tb is null) return;

         if (SiteVolumeBin.CurrentLegForPed is SiteVolumeLeg leg)
         {
            #region diagonal crossing
            // Checking the toggle while the current leg has no existing full crossing switches the
            // selection to the diagonal crossing.
            if (leg.MovementPedFullCrossing?.Exists != true && tb.IsChecked.Value)
            {
               SiteVolumeBin.CurrentLegForPed = SiteVolumeBin.MovementPedDiagonalCrossing;
            }
            #endregion
         }
         else if (SiteVolumeBin.CurrentLegForPed is SiteVolumeMovPed pedMov && !pedMov.Exists)
         {
            #region check at least one is checked
            //*********************************************************************
            //***** Check if there is at least one pedestrian crossing exists *****
            //*********************************************************************
            bool oneChecked = false;

            // When the current item is a pedestrian movement that no longer exists, the selection
            // falls back to the first leg, in sorted order, whose full crossing exists. For
            // example, with legs North (no crossing) and East (crossing exists), East is chosen.
            // Non-leg items in the list are passed over.
            foreach (var item in SiteVolumeBin.SortedLegsForPedWithDiagonalCrossing)
            {
               if (item is SiteVolumeLeg sv)
               {
                  if (sv.MovementPedFullCrossing?.Exists == true)
                  {
                     SiteVolumeBin.CurrentLegForPed = sv;
                     oneChecked = true;
                     break;
                  }
               }
            }

            // With no existing crossing left, the selection is cleared and the leg selector is
            // forced to redraw.
            if (!oneChecked)
            {
               SiteVolumeBin.CurrentLegForPed = null;
               selectorLeg.ForceRefreh();
            }
            #endregion
         }
      }

      /// <summary>
      /// Mirrors the checkbox state onto the current leg's full-crossing Exists. When the current
      /// item is not a leg, or the leg has no full crossing, only the notify and refresh steps run.
      /// </summary>
      private void checkboxShowPedestrianMovement_Checked(object sender, RoutedEventArgs e)
      {
         CheckBox cb = sender as CheckBox;

         var sv = SiteVolumeBin.CurrentLegForPed as SiteVolumeLeg;

         if (cb == null) return;

         if (sv?.MovementPedFullCrossing != null)
         {
            if (cb.IsChecked.Value)
            {
               sv.MovementPedFullCrossing.Exists = true;
            }
            else
            {
               sv.MovementPedFullCrossing.Exists = false;
            }
         }

         // The notify, snapshot rebuild and panel refreshes run whether or not a crossing was
         // changed, so the display always matches the checkbox.
         SiteVolumeBin.NotifySortedLegsWithExistingPedsExcludeDiagonalCrossingChanged();

         UpdateInternalSite1();
         volumesSlidePanel.Refresh();
         volumesSlidePanel.RefreshVolumeDisplayTable();
      }

      /// <summary>
      /// Sets up quick input for the last focused field. The source object comes from the control's
      /// DataContext: the current item of the default collection view when the DataContext is a
      /// collection, otherwise the DataContext itself. The binding path of that control, read by
      /// control type, names the property to apply.
      /// </summary>
      private void QuickInputButton_Click(object sender, RoutedEventArgs e)
      {
         string propertyName = string.Empty, paraNameForDisplay = string.Empty, paraName_ForDisplay = string.Empty;
         object s;
         SiteVolumeMovPed svmp;
         SiteVolumeLeg svml;
         bool isLeg;
         QuickInputDialog targetDialog;

         if (PreviousFocusedControl.DataContext is System.Collections.IEnumerable)
         {
            s = CollectionViewSource.GetDefaultView(PreviousFocusedControl.DataContext).CurrentItem;
         }
         else
         {
            s = PreviousFocusedControl.DataContext;
         }

         if (PreviousFocusedControl != null)
         {
            if (PreviousFocusedControl is System.Windows.Controls.CheckBox)
            {
               propertyName = BindingOperations.GetBinding(PreviousFocusedControl, ToggleButton.IsCheckedProperty).Path.Path;
            }
            else if (PreviousFocusedControl is ValidatedNumericBox)
            {
               propertyName = BindingOperations.GetBinding(PreviousFocusedControl, TextBox.TextProperty).Path.Path;
            }
            else if (PreviousFocusedControl is System.Windows.Controls.ComboBox)
            {
               propertyName = BindingOperations.GetBinding(PreviousFocusedControl, Selector.SelectedValueProperty).Path.Path;
            }
            else if (PreviousFocusedControl is System.Windows.Controls.TextBox)
            {
               propertyName = BindingOperations.GetBinding(PreviousFocusedControl, TextBox.TextProperty).Path.Path;
            }
            else if (PreviousFocusedControl is System.Windows.Controls.RadioButton)
            {
               propertyName = BindingOperations.GetBinding(PreviousFocusedControl, ToggleButton.IsCheckedProperty).Path.Path;
            }
         }

         // Matches the bin's current leg in SiteInternal by orientation. For the pedestrian leg,
         // it uses the pedestrian leg's orientation, or the current leg's orientation when the
         // diagonal crossing is selected, since that crossing has no leg of its own.
         SiteInternal.CurrentLeg = SiteInternal.SortedExistingLegs.FirstOrDefault(l => l.Orientation == SiteVolumeBin.CurrentLeg.Orientation);
         SiteInternal.CurrentLegForPed = SiteInternal.SortedExistingLegs.FirstOrDefault(l => l.Orientation == (!SiteVolumeBin.IsCurrentLegForPedDiagonal ? (SiteVolumeBin.CurrentLegForPed as SiteVolumeLeg).Orientation : SiteInternal.CurrentLeg.Orientation));

         // Numeric properties break out of this switch and go on to the value-mapping step.
         // Crossing option and slip-lane existence are handled here and return. Any other binding
         // path returns with no action.
         switch (propertyName)
         {
            case "Volume":
            case "PedMainCrossingVolume":
            case "FlowScale":
            case "PedMainCrossingFlowScale":
            case "PeakFlowFactor":
            case "PedMainCrossingPeakFlowFactor":
            case "GrowthRate":
            case "PedMainCrossingGrowthRate":
               break;

            // Both options use target setting 38 and differ only in the label and message shown.
            case "PedMainCrossingVolumeOption":
            case "MovementPedSlipLane.Exists":
               if (propertyName == "PedMainCrossingVolumeOption")
               {
                  targetDialog = new QuickInputDialog
                  {SiteVolumeBin = SiteVolumeBin, TargetSetting = 38, Site = SiteInternal,
                     ParaName_ForDisplay = TryFindResource("dialogtextPedMovFullCrossingOption") as string,
                     Message = TryFindResource("dialogtextQuickInput_ApplyCurrentValueToAllCrossings") as string,
                  };
               }
               else
               {
                  targetDialog = new QuickInputDialog
                  {SiteVolumeBin = SiteVolumeBin, TargetSetting = 38, Site = SiteInternal,
                     ParaName_ForDisplay = TryFindResource("dialogtextPedMovSlipLaneCrossing") as string,
                     Message = TryFindResource("dialogtextQuickInput_ApplyCurrentSettingToAllSlipLaneCrossings") as string,
                  };
               }
               targetDialog.Owner = this;
               targetDialog.HasOwner = true;
               targetDialog.ShowDialog();

               // Only the current-site and all-sites choices with no movement-class option act.
               // The folder-wide and all-sites choices also record the source object under the
               // property name in list_AllSiteBinsAllLegs.
               if (targetDialog.TargetOption == enumSIQuickInputTargetOptions.CurrentSiteAllLegs)
               {
                  if (targetDialog.TargetMCOption == enumSIQuickInputTargetMCOptions.None)
                  {
                     ((IApplyToSiteVolumeBinAllLegs)s).ApplyToSiteVolumeBinAllLegs(propertyName);
                  }
               }
               else if (targetDialog.TargetOption == enumSIQuickInputTargetOptions.AllSitesAllLegsCurrentFolder)
               {
                  if (targetDialog.TargetMCOption == enumSIQuickInputTargetMCOptions.None)
                  {
                     ((IApplyToAllSiteVolumeBinsAllLegsCurrentFolder)s).ApplyToAllSiteVolumeBinsAllLegsCurrentFolder(propertyName);
                     list_AllSiteBinsAllLegs[propertyName] = s;
                  }
               }
               else if (targetDialog.TargetOption == enumSIQuickInputTargetOptions.AllSitesAllLegs)
               {
                  if (targetDialog.TargetMCOption == enumSIQuickInputTargetMCOptions.None)
                  {
                     ((IApplyToAllSiteVolumeBinsAllLegs)s).ApplyToAllSiteVolumeBinsAllLegs(propertyName);
                     list_AllSiteBinsAllLegs[propertyName] = s;
                  }
               }
               return;

            default:
               return;
         }

         // Works out the crossing movement and its leg from the source. isLeg records that the
         // focused field belonged to the leg, not to the movement.
         svmp = s as SiteVolumeMovPed;
         isLeg = false;

         if (svmp is not null)
         {
            // The diagonal crossing has no leg (its origin 0 would find the first leg), so there
            // is no leg value to keep in step with it and none to apply.
            svml = svmp.IsDiagonal ? null : svmp.SiteVolumeLeg;
         }
         else
         {
            // A leg source uses its full crossing. The method returns below if that crossing is
            // missing.
            svmp = (s as SiteVolumeLeg).MovementPedFullCrossing;
            svml = s as SiteVolumeLeg;
            isLeg = true;
         }

         if (svmp is null) return;

         // Folds each leg-level name and its movement-level name into one case. propertyName
         // becomes the movement property and paraName_ForDisplay the leg property. The value is
         // copied toward the side that was not edited, so both sides agree before being applied.
         // For example, a leg box bound to PedMainCrossingGrowthRate holding 2 sets the movement's
         // GrowthRate to 2.
         switch (propertyName)
         {
            case "PeakFlowFactor":
            case nameof(SiteVolumeLeg.PedMainCrossingPeakFlowFactor):
               propertyName = "PeakFlowFactor";
               paraName_ForDisplay = "PedMainCrossingPeakFlowFactor";
               paraNameForDisplay = TryFindResource("dialogtextPedMovPeakFlowFactor") as string;
               if (isLeg) svmp.PeakFlowFactor = svml.PedMainCrossingPeakFlowFactor;
               else if (svml is not null) svml.PedMainCrossingPeakFlowFactor = svmp.PeakFlowFactor;
               break;

            case "FlowScale":
            case nameof(SiteVolumeLeg.PedMainCrossingFlowScale):
               propertyName = "FlowScale";
               paraName_ForDisplay = "PedMainCrossingFlowScale";
               paraNameForDisplay = TryFindResource("dialogtextPedMovFlowScale") as string;
               if (isLeg) svmp.FlowScale = svml.PedMainCrossingFlowScale;
               else if (svml is not null) svml.PedMainCrossingFlowScale = svmp.FlowScale;
               break;

            case "GrowthRate":
            case nameof(SiteVolumeLeg.PedMainCrossingGrowthRate):
               propertyName = "GrowthRate";
               paraName_ForDisplay = "PedMainCrossingGrowthRate";
               paraNameForDisplay = TryFindResource("dialogtextPedMovGrowthRate") as string;
               if (isLeg) svmp.GrowthRate = svml.PedMainCrossingGrowthRate;
               else if (svml is not null) svml.PedMainCrossingGrowthRate = svmp.GrowthRate;
               break;

            // Volume and PedMainCrossingVolume both land here, since the first switch lets only
            // the listed names through.
            default:
               propertyName = nameof(SiteVolumeMovPed.Volume);
               paraName_ForDisplay = "PedMainCrossingVolume";
               paraNameForDisplay = TryFindResource("numericdataitem_volume_peds") as string;
               if (isLeg) svmp.Volume = svml.PedMainCrossingVolume;
               else if (svml is not null) svml.PedMainCrossingVolume = svmp.Volume;
               break;
         }

         // A diagonal crossing belongs to the whole site, not a leg. It therefore gets a different
         // target setting, and only the all-sites choices are acted on, on the diagonal crossings
         // alone (the current set has only this one).
         if (svmp.Type != (int)enumSINodePedMovTypes.DiagonalCrossing)
         {
            // A leg crossing uses target setting 36. Current leg applies only the movement
            // property. The wider choices apply the movement property to movements and the leg
            // property to legs. The folder-wide and all-sites choices also record both objects,
            // keyed by their own property names.
            var qiDialog = new QuickInputDialog
            {
               SiteVolumeBin = SiteVolumeBin,
               Site = SiteInternal,
               TargetSetting = 36,
               ParaName_ForDisplay = paraNameForDisplay,
               Message = TryFindResource("dialogtextQuickInput_ApplyCurrentValueToAllCrossings") as string
            };
            qiDialog.Owner = this;
            qiDialog.HasOwner = true;
            qiDialog.ShowDialog();

            if (qiDialog.TargetOption == enumSIQuickInputTargetOptions.CurrentLeg)
            {
               if (qiDialog.TargetMCOption == enumSIQuickInputTargetMCOptions.None)
               {
                  ((IApplyToSiteVolumeBinLeg)svmp).ApplyToSiteVolumeBinLeg(propertyName);
               }
            }
            else if (qiDialog.TargetOption == enumSIQuickInputTargetOptions.CurrentSiteAllLegs)
            {
               if (qiDialog.TargetMCOption == enumSIQuickInputTargetMCOptions.None)
               {
                  ((IApplyToSiteVolumeBinAllLegs)svmp).ApplyToSiteVolumeBinAllLegs(propertyName);
                  ((IApplyToSiteVolumeBinAllLegs)svml).ApplyToSiteVolumeBinAllLegs(paraName_ForDisplay);
               }
            }
            else if (qiDialog.TargetOption == enumSIQuickInputTargetOptions.AllSitesAllLegsCurrentFolder)
            {
               if (qiDialog.TargetMCOption == enumSIQuickInputTargetMCOptions.None)
               {
                  ((IApplyToAllSiteVolumeBinsAllLegsCurrentFolder)svmp).ApplyToAllSiteVolumeBinsAllLegsCurrentFolder(propertyName);
                  ((IApplyToAllSiteVolumeBinsAllLegsCurrentFolder)svml).ApplyToAllSiteVolumeBinsAllLegsCurrentFolder(paraName_ForDisplay);
                  list_AllSiteBinsAllLegs[paraName_ForDisplay] = svml;
                  list_AllSiteBinsAllLegs[propertyName] = svmp;
               }
            }
            else if (qiDialog.TargetOption == enumSIQuickInputTargetOptions.AllSitesAllLegs)
            {
               if (qiDialog.TargetMCOption == enumSIQuickInputTargetMCOptions.None)
               {
                  ((IApplyToAllSiteVolumeBinsAllLegs)svmp).ApplyToAllSiteVolumeBinsAllLegs(propertyName);
                  ((IApplyToAllSiteVolumeBinsAllLegs)svml).ApplyToAllSiteVolumeBinsAllLegs(paraName_ForDisplay);
                  list_AllSiteBinsAllLegs[paraName_ForDisplay] = svml;
                  list_AllSiteBinsAllLegs[propertyName] = svmp;
               }
            }
         }
         else
         {
            // The diagonal crossing uses target setting 35. Only the folder-wide and all-sites
            // choices are acted on, and they apply only the movement property, since no leg is
            // involved.
            var qiDialog = new QuickInputDialog
            {
               SiteVolumeBin = SiteVolumeBin,
               Site = SiteInternal,
               TargetSetting = 35,
               ParaName_ForDisplay = paraNameForDisplay,
               Message = TryFindResource("dialogtextQuickInput_ApplyCurrentValueToAllCrossings") as string
            };
            qiDialog.Owner = this;
            qiDialog.HasOwner = true;
            qiDialog.ShowDialog();

            if (qiDialog.TargetOption == enumSIQuickInputTargetOptions.AllSitesCurrentFolder)
            {
               if (qiDialog.TargetMCOption == enumSIQuickInputTargetMCOptions.None)
               {
                  ((IApplyToAllSiteVolumeBinsAllLegsCurrentFolder)svmp).ApplyToAllSiteVolumeBinsAllLegsCurrentFolder(propertyName);
                  list_AllSiteBinsAllLegs[propertyName] = svmp;
               }
            }
            else if (qiDialog.TargetOption == enumSIQuickInputTargetOptions.AllSites)
            {
               if (qiDialog.TargetMCOption == enumSIQuickInputTargetMCOptions.None)
               {
                  ((IApplyToAllSiteVolumeBinsAllLegs)svmp).ApplyToAllSiteVolumeBinsAllLegs(propertyName);
                  list_AllSiteBinsAllLegs[propertyName] = svmp;
               }
            }
         }
      }
      private void checkboxShowDiagonalCrossingMovement_Unchecked(object sender, RoutedEventArgs e)
      {
      }

      /// <summary>
      /// Acts as a toggle. If the slide panel is visible it is closed and nothing else happens.
      /// Otherwise it is opened, and the refresh and fit are queued at Loaded priority so they run
      /// after pending layout work, once the panel has a size to fit to.
      /// </summary>
      private void MenuItemDefault_Click(object sender, RoutedEventArgs e)
      {
         if (!IsSlidePanelVisible)
         {
            volumesSlidePanel.IsSelected = true;
         }
         else
         {
            volumesSlidePanel.IsSelected = false;
            return;
         }

         Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Loaded, new Action(delegate
         {
            volumesSlidePanel.Refresh();
            volumesSlidePanel.zoomAndPanControl.ScaleToFit();
         }));
      }
      #endregion
   }
}

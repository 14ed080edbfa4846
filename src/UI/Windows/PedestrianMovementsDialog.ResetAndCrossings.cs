/*
 * Handles the pedestrian movements dialog's events. On load it picks the first leg with pedestrian
 * movements as the current leg and clears main crossing types that slip-only legs cannot keep. The
 * reset button acts on the control that had focus before it: it reads that control's binding path
 * and, only for the movement display ID, asks through a quick input dialog how widely to reset. It
 * then calls the matching apply interface on the bound object. Stage checkboxes keep a staged
 * crossing from losing both stages, and the menu items show, hide and fit the layout and movement
 * ID panels.
 */
namespace AlroVex.SI.UI.Windows
{
    #region Using directives

    using System.Collections;
    using System.Linq;
    using System.Windows;
    using System.Windows.Data;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;


    using AlroVex.SI.Data;
    using AlroVex.SI.Mapping;
    using AlroVex.SI.Resources;
    using AlroVex.SI.UI.Classes;
    using AlroVex.SI.UI.Controls;
    using Selector = System.Windows.Controls.Primitives.Selector;


    #endregion

    public partial class PedestrianMovementsDialog : MasterSiteBasedDialog
    {
        private void dialog_Loaded(object sender, RoutedEventArgs e)
        {
            // FirstOrDefault gives null when no leg has a pedestrian movement, and
            // MainCrossing_Click tolerates that by testing the current leg with a type pattern.
            Site.CurrentLegForPed = Site.SortedLegs.FirstOrDefault(i => i.HasPedMov);
            foreach (Leg leg in Site.SortedLegs)
            {
                // A one-way approach made only of slip lanes loses any main crossing type. A
                // two-way slip-only leg loses only a full crossing, and its other types are kept.
                if (leg.IsOneWayApproach && leg.AllLanesAreSlip)
                {
                    if (leg.PedMainCrossingType != (int)enumSIPedMovMainCrossingTypes.None)
                    {
                        leg.PedMainCrossingType = (int)enumSIPedMovMainCrossingTypes.None;
                        // DialogEdited is set only when a value actually changes, so a site that
                        // already satisfies these rules loads without being marked as edited.
                        DialogEdited = true;
                    }
                }
                else if (leg.IsTwoWay && leg.AllLanesAreSlip && leg.PedMainCrossingType == (int)enumSIPedMovMainCrossingTypes.FullCrossing)
                {
                    leg.PedMainCrossingType = (int)enumSIPedMovMainCrossingTypes.None;
                    DialogEdited = true;
                }
            }
        }

        private void ResetToDefaultsButton_Click(object sender, RoutedEventArgs e)
        {
            string _Path_ = "";

            // The bound object is resolved before the null check, and the null-conditional keeps
            // this from throwing when nothing had focus. When the DataContext is a collection, the
            // current item of its default view is taken, so a grid row's object is the one reset.
            object _DataObject_ = (PreviousFocusedControl as FrameworkElement)?.DataContext is IEnumerable
                ? CollectionViewSource.GetDefaultView(PreviousFocusedControl.DataContext).CurrentItem
                : (PreviousFocusedControl as FrameworkElement)?.DataContext;

            if (PreviousFocusedControl == null)
            {
                return;
            }

            // Each control type reads the binding of its own value property. CheckBox and
            // RadioButton both read IsChecked, ComboBox reads SelectedValue, and the text controls
            // read Text. Any other control leaves the path empty.
            if (PreviousFocusedControl is CheckBox)
            {
                _Path_ = BindingOperations.GetBinding(PreviousFocusedControl, ToggleButton.IsCheckedProperty).Path.Path;
            }
            else if (PreviousFocusedControl is ValidatedNumericBox)
            {
                _Path_ = BindingOperations.GetBinding(PreviousFocusedControl, ValidatedNumericBox.TextProperty).Path.Path;
            }
            else if (PreviousFocusedControl is ComboBox)
            {
                _Path_ = BindingOperations.GetBinding(PreviousFocusedControl, Selector.SelectedValueProperty).Path.Path;
            }
            else if (PreviousFocusedControl is TextBox)
            {
                _Path_ = BindingOperations.GetBinding(PreviousFocusedControl, TextBox.TextProperty).Path.Path;
            }
            else if (PreviousFocusedControl is RadioButton)
            {
                _Path_ = BindingOperations.GetBinding(PreviousFocusedControl, ToggleButton.IsCheckedProperty).Path.Path;
            }

            // Only the Display_id binding goes on to the reset dialog. Any other path, including
            // the empty one, returns without showing anything.
            if (_Path_ != "Display_id")
            {
                return;
            }

            QuickInputDialog dlg = new()
            {
                Site = Site,
                TargetSetting = QuickInputDialog.enumTargetSetting.PedMovIDDisplayId,
                ParaName_ForDisplay = TryFindResource("dialogtextQuickInput_PedMovID") as string /*"Movement ID"*/,
                Message = TryFindResource("dialogtextQuickInput_ResetMovIDsToDefaults") as string /*"Reset movement IDs to default number and vertical arrangement"*/,
                Note = TryFindResource("dialogtextQuickInput_ResetMovIDsToDefaults_PedNote") as string /*"Note: Movement IDs at staged crossings will be\nreset to the unstaged Display ID"*/
            };
            // TryFindResource returns null for a missing key, so any of these texts can be null.
            dlg.Title = TryFindResource("dialogtextResetToDefaults") as string /*"Set To Default"*/;
            dlg.Owner = this;
            HelpProvider.SetHelpString(dlg, "about_inputdata_resetdefaults");
            // ShowDialog blocks until the quick input dialog closes, so the options read below
            // reflect the user's choice. Every branch acts only when no MC option was chosen.
            dlg.ShowDialog();

            // The bound object must implement the interface for the chosen scope, because each
            // cast requires it. The current-site scope is not recorded in list_AllSitesAllLegs,
            // but the wider scopes are.
            if (dlg.TargetOption == enumSIQuickInputTargetOptions.CurrentSiteAllLegs && dlg.TargetMCOption == enumSIQuickInputTargetMCOptions.None)
            {
                ((IApplyToIntersection)_DataObject_).ApplyToIntersection(_Path_);
            }

            if (dlg.TargetOption == enumSIQuickInputTargetOptions.AllSitesAllLegsCurrentFolder && dlg.TargetMCOption == enumSIQuickInputTargetMCOptions.None)
            {
                ((IApplyToAllSitesAllLegsCurrentFolder)_DataObject_).ApplyToAllSitesAllLegsCurrentFolder(_Path_);
                // For example, choosing all sites in the current folder calls
                // ApplyToAllSitesAllLegsCurrentFolder("Display_id") and stores the object under
                // "Display_id". This replaces any earlier entry for that path.
                list_AllSitesAllLegs[_Path_] = _DataObject_;
            }

            if (dlg.TargetOption == enumSIQuickInputTargetOptions.AllSitesAllLegs && dlg.TargetMCOption == enumSIQuickInputTargetMCOptions.None)
            {
                ((IApplyToAllSitesAllLegs)_DataObject_).ApplyToAllSitesAllLegs(_Path_);
                list_AllSitesAllLegs[_Path_] = _DataObject_;
            }

            if (dlg.TargetOption == enumSIQuickInputTargetOptions.AllSitesAllLegsAllSelectedNetworks && dlg.TargetMCOption == enumSIQuickInputTargetMCOptions.None)
            {
                ((IApplyToAllNetworkSitesAllLegs)_DataObject_).ApplyToAllNetworkSitesAllLegs(_Path_);
                list_AllSitesAllLegs[_Path_] = _DataObject_;
            }

            if (dlg.TargetOption == enumSIQuickInputTargetOptions.AllSitesAllLegsAllNetworks && dlg.TargetMCOption == enumSIQuickInputTargetMCOptions.None)
            {
                ((IAllSitesAllLegsAllNetworks)_DataObject_).ApplyToAllSitesAllLegsAllNetworks(_Path_);
                list_AllSitesAllLegs[_Path_] = _DataObject_;
            }
        }


        /// <summary>
        /// The enabled flag follows the reset button's own focus: it is on while the button is
        /// focused and off when focus leaves.
        /// </summary>
        private void ResetToDefaultsButton_GotFocus(object sender, RoutedEventArgs e) => IsResetToDefaultsEnabled = true;

        private void ResetToDefaultsButton_LostFocus(object sender, RoutedEventArgs e) => IsResetToDefaultsEnabled = false;

        private void MainCrossing_Click(object sender, RoutedEventArgs e)
        {
            if (Site.CurrentLegForPed is Leg _Leg_)
            {
                // This refreshes the display ID shown in the grid for the current leg. Nothing
                // happens when no leg is current.
                _Leg_.NotifyDisplayIDForGridChanged();
            }
        }

        private void DiagonalCrossingCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            // Checking the diagonal crossing moves the leg selector to the site's diagonal
            // movement.
            selectorLeg.SelectedItem = Site.MovementPedDiagonalCrossing;
        }

        private void MenuItemNoDisplay_Click(object sender, RoutedEventArgs e)
        {
            movementIDsSlidePanel.IsSelected = false;
            siteLayoutSlidePanel.IsSelected = false;
        }

        /// <summary>
        /// The shared context menu is anchored to the view button of the selected tab. The
        /// pedestrian movements tab uses ButtonViewDisplays, the data tab uses ButtonViewDisplays1,
        /// and any other tab uses ButtonViewDisplays2.
        /// </summary>
        private void ButtonViewDisplays_Click(object sender, RoutedEventArgs e)
        {
            (sender as Button).ContextMenu.PlacementTarget = tabitemPedMovements.IsSelected ? ButtonViewDisplays : tabitemPedMovData.IsSelected ? ButtonViewDisplays1 : ButtonViewDisplays2;
            (sender as Button).ContextMenu.IsOpen = true;
        }

        private void MenuItemMovIDs_Click(object sender, RoutedEventArgs e)
        {
            movementIDsSlidePanel.IsSelected = true;
            // The view is fitted after the panel is selected, so the whole movement ID drawing is
            // visible.
            movementIDsSlidePanel.zoomAndPanControl.ScaleToFit();
        }

        private void MenuItemLayout_Click(object sender, RoutedEventArgs e)
        {
            siteLayoutSlidePanel.IsSelected = true;
            siteLayoutSlidePanel.zoomAndPanControl.ScaleToFit();
        }

        private void MenuItemVolumes_Click(object sender, RoutedEventArgs e)
        {
        }

        private void MainCrossing2_Click(object sender, RoutedEventArgs e)
        {

        }

        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            Movement_ped _Mov_ = null;
            // The checkbox's DataContext must be a Leg. Its name selects stage 1 or stage 2, and
            // any other name leaves _Mov_ null, which returns below.
            Leg _Leg_ = (Leg)(sender as CheckBox).DataContext;

            if ((sender as CheckBox).Name == nameof(checkBoxStage1))
            {
                _Mov_ = _Leg_.MovementPedStage1;
            }
            else if ((sender as CheckBox).Name == nameof(checkBoxStage2))
            {
                _Mov_ = _Leg_.MovementPedStage2;
            }

            // Only staged crossings take part in the stage pairing below.
            if (_Mov_ == null || !_Mov_.IsStagedCrossing)
            {
                return;
            }

            // _OtherMov_ is the opposite stage on the same origin leg as the clicked movement.
            Movement_ped _OtherMov_ = _Mov_ == _Mov_.OriginLeg.MovementPedStage1 ? _Mov_.OriginLeg.MovementPedStage2 : _Mov_.OriginLeg.MovementPedStage1;

            // Unchecking a stage while the other stage is also absent brings the other stage back,
            // unless the leg has non-slip continuous lanes and the other stage is stage 1. For
            // example, with such lanes, unchecking stage 2 while stage 1 is absent restores
            // nothing, but the crossing type change is still notified.
            if ((sender as ToggleButton).IsChecked == false && !_OtherMov_.Exists)
            {
                if (!_Leg_.HasNonSlipContinuous || _OtherMov_ == _Mov_.OriginLeg.MovementPedStage2)
                {
                    _OtherMov_.Exists = true;
                }
                _Leg_.NotifyPedMainCrossingTypeChanged();
            }

            // Any staged stage click marks the dialog as edited and redraws both panels, so the
            // layout and the movement IDs show the change.
            DialogEdited = true;
            siteLayoutSlidePanel.Refresh();
            movementIDsSlidePanel.Refresh();
        }

        private void MenuItemDefault_Click(object sender, RoutedEventArgs e)
        {
            // The default item toggles: if a slide panel is showing, both are hidden; otherwise
            // the layout panel is shown and fitted.
            if (IsSlidePanelVisible)
            {
                movementIDsSlidePanel.IsSelected = false;
                siteLayoutSlidePanel.IsSelected = false;
                return;
            }
            // Default to scaling to fit slide panel
            siteLayoutSlidePanel.IsSelected = true;
            siteLayoutSlidePanel.zoomAndPanControl.ScaleToFit();
        }
    }
}

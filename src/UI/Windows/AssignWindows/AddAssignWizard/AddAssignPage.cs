/*
 * Shared base for the wizard pages that reacts to actions the wizard view model raises through
 * ActionTriggered. The handler reaches the wizard view model through the page's data context and
 * takes the first view model of each page type from its Pages. It then switches on the
 * CustomEventArgs message name. Moving to the volume bin setup page settles whether a new or an
 * existing bin is in use. Validation sets IsZoneCountValid from the enclosing dialog's input error
 * check, and moving to the connect zones page rebuilds that page's zone list.
 */
using System.Linq;
using System.Windows.Controls;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Extension;
using System;

namespace AlroVex.SI.UI.Windows.AssignWindows.AddAssignWizard
{
    /// <summary>
    /// Enough common code to have all three pages of the Volume Assign wizard handled here.
    /// </summary>

    public abstract class AddAssignPage : UserControl
    {
        public AddAssignPage()
        {
        }


        protected void ViewModel_ActionTriggered(object sender, EventArgs e)
        {
            // A data context that is not a BaseAssignWizardPageViewModel, or one without a wizard,
            // ends the handler here.
            AddAssignWizardViewModel wizardViewModel = (DataContext as BaseAssignWizardPageViewModel)?.WizardViewModel;

            if (wizardViewModel == null) { return; }

            var selectNetworkVM = wizardViewModel?.Pages.OfType<AddAssignSelectNetworkPageVM>().FirstOrDefault();
            var setupAssignVolumeBinVM = wizardViewModel?.Pages.OfType<AddAssignSetupVolumeBinPageVM>().FirstOrDefault();
            var connectZonesPageVM = wizardViewModel?.Pages.OfType<AddAssignConnectZonesPageVM>().FirstOrDefault();

            // Event args that are not CustomEventArgs give a null message, which matches no case,
            // so nothing is done.
            var eventArgs = e as AlroVex.SI.UI.Classes.CustomEventArgs;
            bool changeMoveDirn = false;

            switch (eventArgs?.Message)
            {
                case nameof(AddAssignWizardViewModel.AssignNetworkEvents.ChangeToSetupAssignVolumeBinPage):
                    if (setupAssignVolumeBinVM != null)
                    {
                        // With no chosen or new bin but a scheme or folder selected, the bin state
                        // is left as it is.
                        if (wizardViewModel.SelectedVolumeBin == null && wizardViewModel.NewVolumeBin == null
                            && (wizardViewModel.SelectedAssignScheme != null || wizardViewModel.SelectedAssignSchemeFolder != null)) { break; }

                        // Example: if NewVolumeBin is set while IsNewAssignVolumeBin is false, the
                        // update is skipped and the page switches to new-bin mode. Because
                        // changeMoveDirn stays false, both move commands are then refreshed.
                        if (wizardViewModel.NewVolumeBin != null || !setupAssignVolumeBinVM.CheckAssignVolumeBinListItems())
                        {
                            if (setupAssignVolumeBinVM.IsNewAssignVolumeBin)
                            {
                                setupAssignVolumeBinVM.UpdateSelectedOrNewVolumeBin(true);
                                changeMoveDirn = true;
                            }

                            setupAssignVolumeBinVM.IsNewAssignVolumeBin = true;
                        }
                        else if (setupAssignVolumeBinVM.CheckAssignVolumeBinListItems() || wizardViewModel.SelectedVolumeBin != null)
                        {
                            if (!setupAssignVolumeBinVM.IsNewAssignVolumeBin)
                            {
                                setupAssignVolumeBinVM.UpdateSelectedOrNewVolumeBin(false);
                                changeMoveDirn = true;
                            }

                            setupAssignVolumeBinVM.IsNewAssignVolumeBin = false;
                        }

                        // The move commands are re-queried only when neither branch above called
                        // UpdateSelectedOrNewVolumeBin.
                        if (!changeMoveDirn)
                        {
                            wizardViewModel.MoveNextCommand.NotifyCanExecuteChanged();
                            wizardViewModel.MoveBackCommand.NotifyCanExecuteChanged();
                        }
                    }

                    break;

                case nameof(AddAssignWizardViewModel.AssignNetworkEvents.ValidateInput):
                    if (setupAssignVolumeBinVM != null)
                    {
                        AddAssignWizardDialog assignWizardDialog = this.FindAncestor<AddAssignWizardDialog>();

                        if (assignWizardDialog != null)
                        {
                            // Any input error marks the zone count invalid; without a dialog
                            // ancestor the flag keeps its previous value.
                            if (assignWizardDialog.HasInputErrorCheck(assignWizardDialog))
                            {
                                wizardViewModel.IsZoneCountValid = false;
                            }
                            else
                            {
                                wizardViewModel.IsZoneCountValid = true;
                            }
                        }
                    }

                    break;

                case nameof(AddAssignWizardViewModel.AssignNetworkEvents.ChangeToConnectZonesPage):
                    if (connectZonesPageVM != null)
                    {
                        connectZonesPageVM.InitialiseZoneListItems();
                    }
                    break;
            }
        }
    }
}

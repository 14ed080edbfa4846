using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Extension;

namespace AlroVex.SI.UI.Windows;

public partial class PhasingTimingDialog : MasterSiteBasedDialog
{
    private void phaseAdvancedPedestrianArrow_MouseLeftButtonDown( object sender, MouseButtonEventArgs e )
    {
        // The Tag holds either a pedestrian movement or a vehicle movement, so both casts are
        // tried and at most one is non-null. A pedestrian movement is selectable only when it
        // exists.
        Phasemovement_ped phasemovementPed           = (sender as PedestrianArrow).Tag as Phasemovement_ped;
        AggregatePhaseMovement_Vehicle phasemovement = (sender as PedestrianArrow).Tag as AggregatePhaseMovement_Vehicle;

        if( phasemovementPed != null && phasemovementPed.IsMovementPedExisting )
        {
            phaseAdvanced.Selection = phasemovementPed;
        }

        if( phasemovement != null )
        {
            phaseAdvanced.Selection = phasemovement;
        }

        UpdateAdvancedTabState();
    }

    private void VariableCheckbox_Checked( object sender, RoutedEventArgs e )
    {
        // Refreshes after change in Phase VPh status
        if( sender is CheckBox && 
            tabitemPhaseSequenceData.IsKeyboardFocusWithin &&
            (sender as CheckBox).DataContext is Phase )
        {
            Phase sender_phase = (sender as CheckBox).DataContext as Phase;

            // The reference phase may not be variable. The check is reverted and the handler
            // returns before the note, the list and the sequence notifications are refreshed.
            if( sender_phase.IsReferencePhase && sender_phase.Is_variable )
            {
                showErrorMessage( "The Reference Phase cannot be a Variable Phase." );
                sender_phase.Is_variable = false;
                return;
            }

            // Show the note only while any Sequence has a Variable Phase
            if( Site.SiteSequences.Any( o => o.Phases.Any( i => i.Is_variable ) ) )
            {
                txtBlockNoteHasVariablePhase.Visibility = Visibility.Visible;
            }
            else
            {
                txtBlockNoteHasVariablePhase.Visibility = Visibility.Collapsed;
            }

            // Ensure Phase Sequence editor reloads the Phases in the newly selected Sequence
            listbox_Sequence.Items.Refresh();

            // Update other fields that are affected by the VPh status
            Site.SelectedSequenceForEditing.NotifyPhaseNamesStringChanged();
            Site.SelectedSequenceForEditing.NotifyHasVariablePhaseChanged();
        }
    }

    protected override void QuickInputTarget_GotFocus( object sender, RoutedEventArgs e )
    {
        base.QuickInputTarget_GotFocus( sender, e );
    }

    protected override void QuickInputTarget_LostFocus( object sender, RoutedEventArgs e )
    {
        base.QuickInputTarget_LostFocus( sender, e );
    }

    /// <summary>
    /// Applies the value of the last focused input (the sequence and timing options, site quick input as the phase editor gives it) to the scope chosen.
    /// </summary>
    private void QuickInputButton_Click( object sender, RoutedEventArgs e )
    {
        ShowQuickInputForPreviousFocusedControl(13);
    }

    private void QuickInputButton_GotFocus( object sender, RoutedEventArgs e )
    {
        // PreviousFocusedControl may not have been assigned before reaching this code,
        // so Quick Input is only enabled when it is set and lies on the same tab as the button
        if( PreviousFocusedControl != null &&
            ExtensionMethods.FindAncestor<TabItem>( PreviousFocusedControl ) == ExtensionMethods.FindAncestor<TabItem>( sender as Button ) )
        {
            IsQuickInputEnabled = true;
        }
        else
        {
            IsQuickInputEnabled = false;
        }
    }

    private void QuickInputButton_LostFocus( object sender, RoutedEventArgs e )
    {
        // Clearing PreviousFocusedControl means the next button focus must first see a new target
        // before Quick Input is enabled again.
        IsQuickInputEnabled     = false;
        PreviousFocusedControl = null;
    }

    protected override void PreviousFocusedControlPropertyChanged( DependencyPropertyChangedEventArgs args )
    {
        base.PreviousFocusedControlPropertyChanged( args );
    }

    private void txtboxSequenceName_GotFocus( object sender, RoutedEventArgs e )
    {
        Site.SelectedSequenceForEditing = (sender as TextBox).DataContext as Sequence;
    }

    private void radiobuttonCurrentSequence_Checked( object sender, RoutedEventArgs e )
    {
        Sequence sender_sequence = (sender as RadioButton).DataContext as Sequence;

        // Set the selected Sequence
        if( sender_sequence != null && sender_sequence != Site.SelectedSequenceForEditing )
        {
            Site.SelectedSequenceForEditing = sender_sequence;
        }

        // In single-sequence mode exactly one sequence stays selected: every other Is_selected
        // flag is cleared before the sender is set. If DataContext is not a Sequence,
        // sender_sequence is null here.
        if( !Site.Is_multi_sequence_enabled )
        {
            // Set all of the Sequence Is_selected states to false
            foreach( Sequence sequence in Site.SiteSequences.Where( s => s.Is_selected ) )
            {
                sequence.Is_selected = false;
            }

            sender_sequence.Is_selected = true;
        }

        // There has been a change in the selected Sequence
        DialogEdited = true;
    }

    private void bdSeqName_GotKeyboardFocus( object sender, KeyboardFocusChangedEventArgs e )
    {
        Sequence seq = (sender as Border).DataContext as Sequence;

        // The sequence is only reassigned when it differs, which avoids raising a change for the
        // same sequence again.
        if( Site.SelectedSequenceForEditing != seq && seq != null )
        {
            Site.SelectedSequenceForEditing = seq;
        }
    }

    private void listbox_Phases_PreviewKeyDown( Object sender, KeyEventArgs e )
    {
        // Items[0] and Items[Count - 1] assume the list is not empty and that the end containers
        // have been generated. Otherwise ContainerFromItem returns null and IsFocused throws.
        if( e.Key == Key.Left &&
             ( listbox_Phases.ItemContainerGenerator.ContainerFromItem( listbox_Phases.Items[0] ) as ListBoxItem ).IsFocused )
        {
            // Keep Left from moving the focus out of the item at the start of the list
            e.Handled = true;
        }
        else if( e.Key == Key.Right &&
                  ( listbox_Phases.ItemContainerGenerator.ContainerFromItem(
                      listbox_Phases.Items[ listbox_Phases.Items.Count - 1 ] ) as ListBoxItem ).IsFocused )
        {
            // Keep Right from moving the focus out of the item at the end of the list
            e.Handled = true;
        }
    }

    private void dialog_KeyDown( object sender, KeyEventArgs e )
    {
        if( ( e.Key == Key.Left || e.Key == Key.Right ) &&
            ( tabitemSequenceEditor.IsKeyboardFocusWithin || tabitemAdvanced.IsKeyboardFocusWithin ) )
        {
            // Phase stepping is blocked while any field in the dialog has an input error, so an
            // invalid entry is not left behind on the previous phase.
            if( HasInputError( this ) )
            {
                return;
            }

            // The current phase is read once into a local, so every later comparison uses the same
            // phase while CurrentPhase is being reassigned.
            var phase = Site.SelectedSequenceForEditing.CurrentPhase; // Workaround so event handlers on SelectedSequenceForEditing.CurrentPhase don't crash

            if( phase != null )
            {
                // Right wraps: below the last position it moves to Position+1, and from the last
                // phase it returns to the first of SortedPhases. With four phases at positions 0
                // to 3, Right from 3 goes to the phase at 0.
                if( e.Key == Key.Right && phase.Position < phase.Sequence.SortedPhases.Count() - 1 )
                {
                    Site.SelectedSequenceForEditing.CurrentPhase = 
                        phase.Sequence.Phases.FirstOrDefault( i => i.Position == phase.Position + 1 );
                }
                else if( e.Key == Key.Right )
                {
                    Site.SelectedSequenceForEditing.CurrentPhase = phase.Sequence.SortedPhases.FirstOrDefault();
                }
                else if( e.Key == Key.Left && phase.Position > 0 )
                {
                    Site.SelectedSequenceForEditing.CurrentPhase = 
                        phase.Sequence.Phases.FirstOrDefault( i => i.Position == phase.Position - 1 );
                }
                else
                {
                    Site.SelectedSequenceForEditing.CurrentPhase = phase.Sequence.SortedPhases.Last();
                }
            }

            // Refresh to show Cursor Indicator at new Selected Phase
            listbox_Phases.Items.Refresh();
            listbox_PhasesAdv.Items.Refresh();
        }
        else if( e.Key == Key.F2 && tabitemAdvanced.IsKeyboardFocusWithin )
        {
            // Cycle forwards through the advanced movements with F2, backwards with Shift+F2
            StepAdvancedSelection( ( Keyboard.Modifiers & ModifierKeys.Shift ) == ModifierKeys.None );
            UpdateAdvancedTabState();
        }
    }
}

/*
 * Part of the Option settings class: tri-state "all visible" flags over three item collections
 * held by UserSettingsManager, plus change-notifying PDF output settings. Each flag's getter
 * computes its value from the collection on every read, and its setter pushes one value to every
 * item, then raises a single notification. The Notify methods let other code refresh bindings for
 * these computed flags when individual items change. The PDF properties store plain backing fields
 * and notify only on real changes.
 */
using System.Linq;

using System.ComponentModel;
using System.Windows;

using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;



namespace AlroVex.SI.UI.UserSettings
{
   public partial class Option : INotifyPropertyChanging, INotifyPropertyChanged
   {
      /// <summary>
      /// Computed on every read with no backing field: true if every item is Visible, false if none
      /// are, null if mixed. For example, three lane displays with one visible gives anyVisible and
      /// anyNotVisible both true, so null. An empty collection returns false.
      /// </summary>
      public bool? AllLaneDisplayVisible
      {
         get
         {
            var anyVisible = UserSettingsManager.Options_LaneDisplays.Any(t => t.Visible);
            var anyNotVisible = UserSettingsManager.Options_LaneDisplays.Any(t => !t.Visible);

            if (anyVisible)
            {
               if (anyNotVisible)
               {
                  return null;
               }
               else
               {
                  return true;
               }
            }
            else
            {
               return false;
            }
         }

         set
         {
            // Uses lifted bool? equality against the computed state, so setting true when all
            // items are already visible does nothing. A null value, the indeterminate state, is
            // ignored rather than applied.
            if(AllLaneDisplayVisible == value || !value.HasValue )
            {
               return;
            }

            foreach (var t in UserSettingsManager.Options_LaneDisplays)
            {
               // DisableNotifyVisibleChanged is set around each assignment, and finally resets it
               // even if setting Visible throws, so no item is left with it set.
               try
               {
                  t.DisableNotifyVisibleChanged = true;
                  t.Visible = value.Value;
               }
               finally
               {
                  t.DisableNotifyVisibleChanged = false;
               }                            
            }

            // Notifications are raised once after the loop rather than once per item.
            SendPropertyChanged("AllLaneDisplayVisible");
            UserSettingsManager.NotifyOptionsLaneDisplaysChanged();
         }
      }

      /// <summary>
      /// Because AllLaneDisplayVisible has no backing field, bindings only refresh when something
      /// raises this after changing an item's Visible.
      /// </summary>
      public void NotifyAllLaneDisplayVisibleChanged()
      {
         SendPropertyChanged("AllLaneDisplayVisible");
      }

      /// <summary>
      /// Raises the change for AllOutputReportsVisible in the same way.
      /// </summary>
      public void NotifyAllOutputReportsVisibleChanged()
      {
         SendPropertyChanged("AllOutputReportsVisible");
      }





      public bool? AllVariableRunsVisible
      {
         get
         {
            // Same rule as the lane displays: all visible gives true, none or empty gives false,
            // mixed gives null.
            var anyVisible = UserSettingsManager.Options_VariableRuns.Any(t => t.Visible);
            var anyNotVisible = UserSettingsManager.Options_VariableRuns.Any(t => !t.Visible);

            if (anyVisible)
            {
               if (anyNotVisible)
               {
                  return null;
               }

               return true;
            }

            return false;
         }

         set
         {
            // Equal or null values return early, so no items change and nothing is notified.
            if (AllVariableRunsVisible == value || !value.HasValue)
            {
               return;
            }

            foreach (var t in UserSettingsManager.Options_VariableRuns)
            {
               try
               {
                  t.DisableNotifyVisibleChanged = true;
                  t.Visible = value.Value;
               }
               finally
               {
                  t.DisableNotifyVisibleChanged = false;
               }            
            }

            SendPropertyChanged("AllVariableRunsVisible");
            UserSettingsManager.NotifyOptionsVariableRunsChanged();
         }
      }


      public bool? AllAssignODsPerformanceVisible
      {
         get
         {
            var anyVisible = UserSettingsManager.Options_AssignODsPerformance.Any(t => t.Visible);
            var anyNotVisible = UserSettingsManager.Options_AssignODsPerformance.Any(t => !t.Visible);

            if (anyVisible)
            {
               if (anyNotVisible)
               {
                  return null;
               }

               return true;
            }

            return false;
         }

         set
         {
            // Equal or null values return early, so no items change and nothing is notified.
            if (AllAssignODsPerformanceVisible == value || !value.HasValue)
            {
               return;
            }

            foreach (var t in UserSettingsManager.Options_AssignODsPerformance)
            {
               try
               {
                  t.DisableNotifyVisibleChanged = true;
                  t.Visible = value.Value;
               }
               finally
               {
                  t.DisableNotifyVisibleChanged = false;
               }            
            }

            SendPropertyChanged("AllAssignODsPerformanceVisible");
            // After the bulk update, UserSettingsManager is told through
            // NotifyOptionsAssignPerformanceODsChanged.
            UserSettingsManager.NotifyOptionsAssignPerformanceODsChanged();
         }
      }


      public void NotifyAllVariableRunsVisibleChanged()
      {
         SendPropertyChanged("AllVariableRunsVisible");
      }

      /// <summary>
      /// Raises the property name AllAssignODsPerformanceVisible, which differs from this method's
      /// name.
      /// </summary>
      public void NotifyAllAssignODsPerformanceChanged()
      {
         SendPropertyChanged("AllAssignODsPerformanceVisible");
      }
        public void NotifyMovement_display_column_orderChanged()
        {
            SendPropertyChanged("Movement_display_column_order");
        }



        /// <summary>
        /// SendPropertyChanging runs before the field is overwritten and SendPropertyChanged after,
        /// and both are skipped when the value is unchanged.
        /// </summary>
        public int Output_pdf_destination_folder_option
        {
            get { return _Output_pdf_destination_folder_option; }

            set
            {
                if (_Output_pdf_destination_folder_option != value)
                {
                    SendPropertyChanging();
                    _Output_pdf_destination_folder_option = value;
                    SendPropertyChanged("Output_pdf_destination_folder_option");
                }
            }
        }


        public string OutputPdfDestinationPath
        {
            get { return _OutputPdfDestinationPath; }

            set
            {
                // String != compares by value, so an equal string skips notification, while null
                // and an empty string count as different.
                if (_OutputPdfDestinationPath != value)
                {
                    SendPropertyChanging();
                    _OutputPdfDestinationPath = value;
                    SendPropertyChanged("OutputPdfDestinationPath");
                }
            }
        }






        public string OutputPdfCombinedFilename
        {
            get { return _OutputPdfCombinedFilename; }

            set
            {
                if (_OutputPdfCombinedFilename != value)
                {
                    SendPropertyChanging();
                    _OutputPdfCombinedFilename = value;
                    SendPropertyChanged("OutputPdfCombinedFilename");
                }
            }
        }
    }
}

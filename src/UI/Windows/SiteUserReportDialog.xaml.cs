/*
 * Lets the user pick which site user report templates to include, backing out any unapplied edits
 * when the dialog is cancelled. On load it writes a snapshot of the user settings to a temporary
 * file. Binding updates and select-all clicks set DialogEdited. On close, OK marks the settings as
 * modified, while any other result reloads the snapshot, and the file is then deleted. Apply
 * accepts the edits and rewrites the snapshot, so a later cancel returns to the applied state
 * rather than the opening one.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Data;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.Windows
{
  /// <summary>
  /// Interaction logic for SiteUserReportDialog.xaml
  /// </summary>
  public partial class SiteUserReportDialog : GeneralPurposeModelDialog
  {
    #region constructor

    public SiteUserReportDialog()
    {
      InitializeComponent();
    }

    #endregion


    #region Dependency properties

    /// <summary>
    /// True while there are edits since load or the last Apply. It enables Apply and decides
    /// whether closing marks the settings modified or reloads the snapshot.
    /// </summary>
    public static readonly DependencyProperty DialogEditedProperty = DependencyProperty.Register( "DialogEdited", typeof( bool ), typeof( SiteUserReportDialog ), null );

    public bool DialogEdited
    {
      get => (bool)GetValue( DialogEditedProperty );
      set => SetValue( DialogEditedProperty, value );
    }

    /// <summary>
    /// The callback fills TemplateSource only when Sites becomes non-null. Setting null leaves the
    /// previous TemplateSource in place.
    /// </summary>
    public static DependencyProperty SitesProperty = DependencyProperty.Register( "Sites", typeof( IEnumerable<Site> ), typeof( SiteUserReportDialog ),
        new UIPropertyMetadata( null, ( s, e ) =>
        {
          ( (SiteUserReportDialog)s ).SitesPropertyChanged( e );
        } ) );

    public IEnumerable<Site> Sites
    {
      get => (IEnumerable<Site>)GetValue( SitesProperty );
      set => SetValue( SitesProperty, value );
    }

    public static readonly DependencyProperty MovementClassSourceProperty = DependencyProperty.Register( "MovementClassSource", typeof( ObservableCollection<Options_UserReportMC> ), typeof( SiteUserReportDialog ), null );

    public ObservableCollection<Options_UserReportMC> MovementClassSource
    {
      get => (ObservableCollection<Options_UserReportMC>)GetValue( MovementClassSourceProperty );
      set => SetValue( MovementClassSourceProperty, value );
    }

    public static readonly DependencyProperty TemplateSourceProperty = DependencyProperty.Register( "TemplateSource", typeof( ObservableCollection<UserReportTemplate> ), typeof( SiteUserReportDialog ), null );

    public ObservableCollection<UserReportTemplate> TemplateSource
    {
      get => (ObservableCollection<UserReportTemplate>)GetValue( TemplateSourceProperty );
      set => SetValue( TemplateSourceProperty, value );
    }

    #endregion


    /// <summary>
    /// Snapshot path, written on load and after each Apply, read by RejectChanges and deleted on
    /// close.
    /// </summary>
    string _tempXMLFilePath;


    #region DependencyProperty PropertyChangedCallbacks

    /// <summary>
    /// Keeps only options with UserReportOptionID 1 whose MC_class appears in at least one site's
    /// list, which is a union. For example, sites with classes {3,5} and {5,7} give {3,5,7}, so an
    /// option with class 5 is kept and one with class 4 is dropped.
    /// </summary>
    void CreateMCSource()
    {
      // get MCs included in all sites
      IEnumerable<Options_UserReportMC> nominalMCs = UserSettingsManager.Options_UserReportMCs.Where( mc => mc.UserReportOptionID == 1 );
      IEnumerable<int> includedSiteMovementClasses = Sites.SelectMany( s => s.IncludedMovementClassesWithAllMC.Select( mc => mc.MC_class ) ).Distinct().OrderBy( i => i );

      // add MCs
      IEnumerable<Options_UserReportMC> mcs = nominalMCs.Where( mc => includedSiteMovementClasses.Contains( mc.MC_class ) );

      MovementClassSource = new ObservableCollection<Options_UserReportMC> ( mcs );
    }

    void CreateTemplateSource()
    {
      // Assigns the manager's collection instance itself, so selection changes made here land in
      // that shared collection.
      TemplateSource = UserReportTemplateManager.Instance.DataContainer.SiteUserReportTemplateObservableCollection;
    }

    void SitesPropertyChanged( DependencyPropertyChangedEventArgs e )
    {
      if (Sites != null)
      {
        CreateTemplateSource();
      }
    }

    #endregion


    #region Event Handlers

    void dialog_Loaded( object sender, RoutedEventArgs e )
    {
      // The snapshot is taken before any edit, so RejectChanges can restore the settings as they
      // were when the dialog opened.
      _tempXMLFilePath = TempFilesManager.AllocateTransitoryTempFile();
      UserSettingsManager.SaveDataToUserFile( _tempXMLFilePath );

      // Reads TemplateSource, so Sites must already be non-null when the dialog loads.
      RefreshTemplatesSelection();
      DialogEdited = false;
    }


    void dialog_Closed( object sender, System.EventArgs e )
    {
      // Only OK after successful validation sets true. Cancel or any other close leaves false or
      // null and rejects the edits.
      if (DialogResult == true)
      {
        AcceptChanges();
      }
      else
      {
        RejectChanges();
      }

      // Deleted only after Accept or Reject, because RejectChanges may still read this file.
      TempFilesManager.DeleteTransitoryTempFile( _tempXMLFilePath );
    }


    void commandOk_Executed( object sender, ExecutedRoutedEventArgs e )
    {
      // The loop body runs once. Failed validation returns with the dialog still open; success
      // falls through to set DialogResult.
      while (true)
      {
        if (ValidateChanges())
        {
          break;
        }
        else
        {
          return;
        }
      }

      DialogResult = true;
    }


    void commandCancel_Executed( object sender, ExecutedRoutedEventArgs e )
    {
      DialogResult = false;
    }


    void commandApply_Executed( object sender, ExecutedRoutedEventArgs e )
    {
      AcceptChanges();
      // Re-snapshots so that a later cancel restores the applied state rather than the opening
      // state.
      UserSettingsManager.SaveDataToUserFile( _tempXMLFilePath );
    }


    void commandApply_CanExecute( object sender, CanExecuteRoutedEventArgs e )
    {
      e.CanExecute = DialogEdited;
    }

    #endregion


    #region Internal methods

    void AcceptChanges()
    {
      if (DialogEdited)
      {
        // Only flags the settings as modified; nothing is written to disk here.
        UserSettingsManager.UserSetting.IsModified = true;
      }

      DialogEdited = false;
    }


    void RejectChanges()
    {
      // Copy before-edit data back into UserSettingsManager.UserSetting.Options
      if (DialogEdited)
      {
        UserSettingsManager.LoadDataFromUserFile( _tempXMLFilePath );
      }

      DialogEdited = false;
    }


    /// <summary>
    /// Any binding source update reaching the dialog counts as an edit.
    /// </summary>
    void dialog_SourceUpdated( object sender, DataTransferEventArgs e )
    {
      DialogEdited = true;
    }


    /// <summary>
    /// Maps false to true and null to false, and leaves true unchanged.
    /// </summary>
    void ChangeSelectAllCheckBoxIsChecked( CheckBox selectAllChkbox )
    {
      switch (selectAllChkbox.IsChecked)
      {
        case false:
          selectAllChkbox.IsChecked = true;
          break;
        case null:
          selectAllChkbox.IsChecked = false;
          break;
      }
    }


    bool ValidateChanges()
    {
      // cannot have a report with nothing selected
      while (true)
      {
        // An empty TemplateSource also counts as nothing selected, so it shows the error.
        if (TemplateSource.Any( t => t.IsSelected ))
        {
          break;
        }
        else
        {
          switch (MessageBox.Show( TryFindResource( "dialogOutputNoSelectionErrorText" ) as string, TryFindResource( "dialogOutputNoSelectionErrorCaption" ) as string, MessageBoxButton.OK, MessageBoxImage.Error ))
          {
            default:
            case MessageBoxResult.OK:
              return false;
          }
        }
      }

      return true;
    }


    void RefreshTemplatesSelection()
    {
      // Checkbox_selectAllTemplates state
      while (true)
      {
        // All returns true on an empty collection, so no templates gives a checked select-all box.
        if (TemplateSource.All( o => o.IsSelected ))
        {
          // all selected => selectAll => checked
          checkboxSelectAllTemplates.IsChecked = true;
          return;
        }

        if (TemplateSource.All( o => o.IsSelected == false ))
        {
          // none selected => selectAll => unchecked
          checkboxSelectAllTemplates.IsChecked = false;
          return;
        }

        break;
      }

      // mixed selection state => selectAll => indeterminate
      checkboxSelectAllTemplates.IsChecked = null;
    }

    #endregion


    #region selectAll query event handlers

    private void TemplateCheckbox_Click( object sender, RoutedEventArgs e )
    {
      RefreshTemplatesSelection();
    }


    private void checkboxSelectAllTemplates_Click( object sender, RoutedEventArgs e )
    {
      CheckBox selectAll = checkboxSelectAllTemplates;
      // Normalises the box before reading it: false becomes true, indeterminate becomes false, and
      // true stays, so only a final true selects every template.
      ChangeSelectAllCheckBoxIsChecked( selectAll );

      bool isChecked = false;
      switch (selectAll.IsChecked)
      {
        case false:
        case null:
          break;

        case true:
          isChecked = true;
          break;
      }

      foreach (UserReportTemplate template in TemplateSource)
      {
        // Templates change from code here rather than through a binding, so the edit flag is set
        // explicitly below.
        template.IsSelected = isChecked;
      }

      DialogEdited = true;
    }

    #endregion
  }
}

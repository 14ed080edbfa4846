/*
 * Lets the user pick a project file, opens a temporary copy of it and lists its assign volume bins
 * whose input data is compatible, so that chosen bins can be imported. Setting ProjectFilename
 * drives everything: its change callback releases any previously opened copy, then copies and
 * opens the new file, fills AssignVolumeBinsToImport and sets HasIncompatibleVolumeBins. OK closes
 * the dialog and passes the selected bins and the folder option to the importer, which runs in the
 * background. When an import completes, ProjectFilename is reset to null, which releases the
 * opened copy. Cancel restores the import option saved at construction.
 */
using CommunityToolkit.Mvvm.Messaging;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace AlroVex.SI.UI.Windows
{
  /// <summary>
  /// Interaction logic for ImportAssignVolumeBinFromProjectDialog.xaml
  /// </summary>
  public partial class ImportAssignVolumeBinFromProjectDialog : GeneralPurposeModelDialog
  {
    /// <summary>
    /// Changes to this property call ProjectFilenameChanged, and null (the default) means no
    /// project is open.
    /// </summary>
    public static readonly DependencyProperty ProjectFilenameProperty = DependencyProperty.Register("ProjectFilename", typeof(string), typeof(ImportAssignVolumeBinFromProjectDialog),
      new UIPropertyMetadata((null), new PropertyChangedCallback(ProjectFilenameChanged)));
    public static readonly DependencyProperty AssignVolumeBinsToImportProperty = DependencyProperty.Register("AssignVolumeBinsToImport", typeof(IEnumerable<AssignVolumeBin>), typeof(ImportAssignVolumeBinFromProjectDialog),
      new UIPropertyMetadata(null));
    public static readonly DependencyProperty CurrentAssignVolumeBinFolderProperty = DependencyProperty.Register("CurrentAssignVolumeBinFolder", typeof(string), typeof(ImportAssignVolumeBinFromProjectDialog),
      new UIPropertyMetadata(null));
    /// <summary>
    /// No metadata is given, so the default is false until a project is loaded.
    /// </summary>
    public static readonly DependencyProperty HasIncompatibleVolumeBinsProperty = DependencyProperty.Register("HasIncompatibleVolumeBins", typeof(bool), typeof(ImportAssignVolumeBinFromProjectDialog));

    /// <summary>
    /// This forwards to the instance method and assumes the owner is this dialog type.
    /// </summary>
    private static void ProjectFilenameChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
    { (obj as ImportAssignVolumeBinFromProjectDialog).ProjectFilenameChanged(args); }

    public ImportAssignVolumeBinFromProjectDialog()
    {
      InitializeComponent();

      // The user's import option is saved here so that Cancel can put it back.
      _oldImport_option = UserSettingsManager.UserOptions.Import_assign_volume_bin_option;

      _AssignVolumeBinImporter = new AssignVolumeBinImporter();

      // Resetting to null runs ProjectFilenameChanged, which disposes the opened copy and deletes
      // its temp file.
      _AssignVolumeBinImporter.AddOnAssignVolumeBinImportedCompleted((sender, e) =>
      {
        ProjectFilename = null;  // Causes user to be prompted to select another file                                    
      });
    }

    public string ProjectFilename
    {
      get { return (string)GetValue(ProjectFilenameProperty); }
      set { SetValue(ProjectFilenameProperty, value); }
    }

    public IEnumerable<AssignVolumeBin> AssignVolumeBinsToImport
    {
      get { return (IEnumerable<AssignVolumeBin>)GetValue(AssignVolumeBinsToImportProperty); }
      set { SetValue(AssignVolumeBinsToImportProperty, value); }
    }

    public bool HasIncompatibleVolumeBins
    {
      get { return (bool)GetValue(HasIncompatibleVolumeBinsProperty); }
      set { SetValue(HasIncompatibleVolumeBinsProperty, value); }
    }

    public string CurrentAssignVolumeBinFolder
    {
      get { return (string)GetValue(CurrentAssignVolumeBinFolderProperty); }
      set { SetValue(CurrentAssignVolumeBinFolderProperty, value); }
    }

    /// <summary>
    /// This runs for every change, including a change to null. The list is cleared first, then the
    /// old project is released, and the new one is opened only if the name is not null. For
    /// example, switching from A to B disposes A's context and deletes A's temp file before B's
    /// copy is allocated.
    /// </summary>
    private void ProjectFilenameChanged(DependencyPropertyChangedEventArgs args)
    {
      AssignVolumeBinsToImport = null;

      // Close any previously opened project

      if (_context != null)
      {
        _context.Dispose();  // So that we can remove the temp file 
        TempFilesManager.DeleteTransitoryTempFile(_tempFileName);
      }

      if (ProjectFilename != null)
      {
        // Make a temporary copy of the selected file to ensure that the user's original file does not become locked

        _tempFileName = TempFilesManager.AllocateTransitoryTempFile();
        try
        {
          // File.Copy carries over the source's attributes, so a read-only original gives a
          // read-only copy, and that flag is cleared below.
          System.IO.File.Copy(ProjectFilename, _tempFileName, true);
          System.IO.FileInfo fileInfo = new System.IO.FileInfo(_tempFileName);

          if (fileInfo.IsReadOnly) fileInfo.IsReadOnly = false;

          // Open the project

          _context = SIProjectDB.OpenSIProjectDB(_tempFileName, false);
        }
        catch (Exception ex)
        {
          // If the copy or the open fails, the temp file is removed and the list stays null, so no
          // bins are offered.
          TempFilesManager.DeleteTransitoryTempFile(_tempFileName);
          ShowErrorMessage(ex.Message);
          return;
        }

        // Select only those bins that have compatible data

        AssignVolumeBinsToImport = _context.CurrentProject.SortedAssignVolumeBins.Where(s => s.IsInputDataCompatible);

        HasIncompatibleVolumeBins = _context.CurrentProject.AllAssignVolumeBins.Any(b => !b.IsInputDataCompatible);  // Ommitting IsBase here because IsInputDataCompatible subsumes it and stops it being needed, plus it is a little too strict

        // Selecting the first bin lets OK work at once, and an empty list leaves nothing selected.
        if (AssignVolumeBinsToImport.Any()) listBoxAssignVolumeBins.SelectedIndex = 0;
        listBoxAssignVolumeBins.Focus();
      }
    }

    private void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
    {
      try
      {
        // Throwing the resource text sends an empty selection to the catch below, which shows it
        // as an error message.
        if (listBoxAssignVolumeBins.SelectedItems.Count==0)  throw new Exception(TryFindResource("dialogtextSiteVolumeImportNoSiteSelected") as string);

        Close();

        // An unchecked or indeterminate radio button (false or null) means NewFolders.
        enumImportOptions importOption = radioCurrentFolder.IsChecked == true ?  enumImportOptions.CurrentFolder : enumImportOptions.NewFolders;

        //  Imports the AssignVolumeBins into the project at _tempFileName

        var stuff =  (listBoxAssignVolumeBins.SelectedItems.OfType<AssignVolumeBin>().ToList(), importOption);
        // The selected bins are copied into a list and paired with the option in a tuple before
        // being handed over.
        _AssignVolumeBinImporter.ImportAssignVolumeBinsInBackground(stuff);
      }
      catch (Exception ex)
      {
        ShowErrorMessage(ex.Message);
      }
    }

    private void commandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
    {
      // Restore original import option

      UserSettingsManager.UserOptions.Import_assign_volume_bin_option = _oldImport_option;

      Close();
      ProjectFilename = null;  // Will cause a prompt for a new file name ...
    }

    private void commandHelp_Executed(object sender, ExecutedRoutedEventArgs e)
    {
    }

    private void ShowErrorMessage(string msg) => System.Windows.MessageBox.Show(this, msg, TryFindResource("msgboxtextErrorCaption") as string, MessageBoxButton.OK, MessageBoxImage.Error);

    private SIProjectDB _context;
    private AssignVolumeBinImporter _AssignVolumeBinImporter;
    private string _tempFileName;
    private int _oldImport_option;        
  }
}

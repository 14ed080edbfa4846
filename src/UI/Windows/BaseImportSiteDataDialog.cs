/*
 * A base WPF dialog for choosing where site data is imported from: either the target site's own
 * project or a project in another file opened from disk. Its properties feed one another through
 * change callbacks. Setting Site picks ProjectSourceOptions, the option sets SourceProject, and
 * SourceProject refills SourceSites. Option 0 means the site's own project, and any other value
 * means the other file. That file is copied to a transitory temp file and opened from the copy.
 * The database and the copy are released when another file replaces them or when the window
 * closes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Microsoft.Win32;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Windows
{
  public class BaseImportSiteDataDialog : GeneralPurposeModelDialog
  {
    public static DependencyProperty SiteProperty = DependencyProperty.Register("Site", typeof(Site), typeof(BaseImportSiteDataDialog), new PropertyMetadata(delegate (DependencyObject s, DependencyPropertyChangedEventArgs e) { ((BaseImportSiteDataDialog)s).SitePropertyChanged(e); }));
    /// <summary>
    /// Defaults to 0, the site's own project.
    /// </summary>
    public static DependencyProperty ProjectSourceOptionsProperty = DependencyProperty.Register("ProjectSourceOptions", typeof(int), typeof(BaseImportSiteDataDialog), new PropertyMetadata(0, delegate (DependencyObject s, DependencyPropertyChangedEventArgs e) { ((BaseImportSiteDataDialog)s).ProjectSourceOptionsPropertyChanged(e); }));
    public static DependencyProperty SourceProjectProperty = DependencyProperty.Register("SourceProject", typeof(Project), typeof(BaseImportSiteDataDialog), new PropertyMetadata(null, delegate (DependencyObject s, DependencyPropertyChangedEventArgs e) { ((BaseImportSiteDataDialog)s).SourceProjectPropertyChanged(e); }));
    /// <summary>
    /// Has no change callback; here it is only filled by SourceProjectPropertyChanged.
    /// </summary>
    public static DependencyProperty SourceSitesProperty = DependencyProperty.Register("SourceSites", typeof(IEnumerable<Site>), typeof(BaseImportSiteDataDialog), new PropertyMetadata(null));

    public BaseImportSiteDataDialog() { }
    public Site Site { get { return (Site)GetValue(SiteProperty); } set { SetValue(SiteProperty, value); } }
    public int ProjectSourceOptions { get { return (int)GetValue(ProjectSourceOptionsProperty); } set { SetValue(ProjectSourceOptionsProperty, value); } }
    public Project SourceProject { get { return (Project)GetValue(SourceProjectProperty); } set { SetValue(SourceProjectProperty, value); } }
    public IEnumerable<Site> SourceSites { get { return (IEnumerable<Site>)GetValue(SourceSitesProperty); } set { SetValue(SourceSitesProperty, value); } }

    /// <summary>
    /// Assumes Site and Site.Project are non-null; SitePropertyChanged checks both before calling.
    /// </summary>
    protected virtual int SiteCount()
    {
      return Site.Project.AllSites.Count();
    }

    protected virtual Project GetSourceProject()
    {
      if (Site == null)
        return null;
      return Site.Project;
    }

    protected virtual void SitePropertyChanged(DependencyPropertyChangedEventArgs e)
    {
      if (Site == null)
        return;
      if (Site.Project == null)
        return;
      try
      {
        // Keeps ProjectSourceOptionsPropertyChanged from showing a file picker while the option is
        // set from code.
        _isInitialisingProjectSource = true;
        if (SiteCount() > 1)
        {
          // If the option is already 0, assigning 0 raises no callback, so SourceProject is set
          // directly. For example, with 3 sites and the option at 0, the else branch runs.
          if (ProjectSourceOptions != 0)
            ProjectSourceOptions = 0;
          else
            SourceProject = Site.Project;
        }
        else
        {
          // With a single site, the own-project list would exclude that site and so be empty. The
          // other-file option is chosen instead, and no picker opens because the flag is set.
          ProjectSourceOptions = 1;
        }
      }
      finally
      {
        // Resets the flag even if a chained callback throws.
        _isInitialisingProjectSource = false;
      }
    }

    protected bool _isInitialisingProjectSource;

    protected virtual void ProjectSourceOptionsPropertyChanged(DependencyPropertyChangedEventArgs e)
    {
      if (ProjectSourceOptions == 0)
      {
        SourceProject = GetSourceProject();
        return;
      }
      if (!_isInitialisingProjectSource)
      {
        // A null DialogResult means the dialog has not ended, so a picker is offered only then and
        // only when no other file is open yet.
        bool? dr = DialogResult;
        if (!dr.HasValue && _otherSIProjectDB == null)
          OpenOtherProjectDB();
      }
      // Keeps the current SourceProject when no other database is open or it has no current
      // project.
      SourceProject = _otherSIProjectDB == null ? SourceProject : _otherSIProjectDB.CurrentProject ?? SourceProject;
    }

    protected virtual void SourceProjectPropertyChanged(DependencyPropertyChangedEventArgs e)
    {
      // Cleared first so that a null SourceProject leaves no stale list.
      SourceSites = null;
      if (SourceProject == null)
        return;
      if (Site.Project == SourceProject)
      {
        // Excludes the target site itself. The Where is lazy and is evaluated again on each
        // enumeration.
        SourceSites = Site.Project.SortedInputCompatibleSites.Where(s => s != Site);
        return;
      }
      SourceSites = SourceProject.SortedInputCompatibleSites;
    }

    SIProjectDB _otherSIProjectDB;
    string _otherProjectFile;
    string _tempFileName;

    protected void OpenOtherProjectDB()
    {
      OpenFileDialog dlg = new OpenFileDialog();
      dlg.Multiselect = false;
      dlg.Filter = Application.Current.TryFindResource("stringSaveFileDialogFilter") as string;
      bool? dr = dlg.ShowDialog();
      if (dr != true)
        return;
      // Runs only after the user confirms a file, so cancelling keeps the previous database.
      CloseOtherProjectDB();
      _otherProjectFile = dlg.FileName;
      _tempFileName = TempFilesManager.AllocateTransitoryTempFile();
      try
      {
        // Works on a copy rather than the chosen file. File.Copy keeps the source attributes, so a
        // read-only flag is cleared next.
        File.Copy(_otherProjectFile, _tempFileName, true);
        FileInfo fi = new FileInfo(_tempFileName);
        if (fi.IsReadOnly)
          fi.IsReadOnly = false;
        _otherSIProjectDB = SIProjectDB.OpenSIProjectDB(_tempFileName, false);
      }
      catch (Exception ex)
      {
        // The previous database was already closed, so after a failure _otherSIProjectDB stays
        // null.
        TempFilesManager.DeleteTransitoryTempFile(_tempFileName);
        MessageBox.Show(this, ex.Message);
        return;
      }
      if (_otherSIProjectDB.CurrentProject == null)
      {
        // Reverts to the own-project option, whose callback points SourceProject back at the
        // site's project.
        ProjectSourceOptions = 0;
        return;
      }
      // Records the chosen file's path, since the database was opened from the temp copy.
      _otherSIProjectDB.CurrentProject.OriginalProjectFileFullPath = _otherProjectFile;
    }

    protected void CloseOtherProjectDB()
    {
      if (_otherSIProjectDB != null)
      {
        try
        {
          // Dispose errors are swallowed so the temp file is still deleted and the field reset.
          _otherSIProjectDB.Dispose();
        }
        catch
        {
        }
        TempFilesManager.DeleteTransitoryTempFile(_tempFileName);
        _otherSIProjectDB = null;
      }
    }

    protected void btnBrowse_Click(object sender, RoutedEventArgs e)
    {
      OpenOtherProjectDB();
      // Unlike the option callback, this yields null when no other database is open.
      SourceProject = _otherSIProjectDB == null ? null : _otherSIProjectDB.CurrentProject ?? SourceProject;
    }

    /// <summary>
    /// Empty hook for derived dialogs to perform the import.
    /// </summary>
    protected virtual void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
    {
    }

    protected void commandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
    {
      DialogResult = false;
      this.Close();
    }

    protected override void OnClosed(EventArgs e)
    {
      base.OnClosed(e);
      // Releases any open database and its temp copy once the window has closed.
      CloseOtherProjectDB();
    }

    protected virtual void dialog_Loaded(object sender, System.Windows.RoutedEventArgs e)
    {
    }
  }
}

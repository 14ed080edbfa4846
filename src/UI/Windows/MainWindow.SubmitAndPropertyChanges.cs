/*
 * Saves project data and reacts when the window's status, open database context or project
 * changes. A save runs the context's SaveChanges on a separate thread that the caller waits on. If
 * it fails, the error is shown and the database is reopened from a backup or from a copy of the
 * damaged file. Assigning ProjectContext disposes the previous context, deletes its temporary
 * file, then names and publishes the new project. Publishing the project raises
 * ProjectPropertyChanged, which rewires the event handler, resets tabs and runs licensing checks.
 */
namespace AlroVex.SI.UI.Windows
{
  #region Using Directives

  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Printing;
  using System.Threading;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Input;
  using Controls;
  using Data;
  using Licensing;
  using AlroVex.Licensing;
  using AlroVex.SI.Resources;
  using EVMEVIK;
  using Classes;
  using GongSolutions.Wpf.DragDrop;
  using System.Collections;

  #endregion


  /// <summary>
  /// Interaction logic for MainWindow.xaml
  /// </summary>
  public partial class MainWindow : Window
  {
    #region Public Methods

    /// <summary>
    /// Collects the standard report tabs whose network fails the site-count test or the
    /// shared-network test. The network is taken from the tab itself or, failing that, from its
    /// route. A tab with neither is never included, and an empty list is returned when nothing
    /// matches.
    /// </summary>
    public List<Controls.TabItemBase> restrictedNetworkTabItems()
    {
      List<Controls.TabItemBase> repTabItems = new List<Controls.TabItemBase>();

      // Only tabs whose exact runtime type is StandardReportTabItem match, because the comparison
      // uses GetType rather than a type check that would also accept derived types.
      IEnumerable<Controls.TabItemBase> tabs = TabControlManager?.AllTabManagers
        .SelectMany(t => t.AllTabItems)
        .Where(t => t.GetType() == typeof(TabItems.StandardReportTabItem));

      if (tabs.Count() == 0)
        return repTabItems;

      foreach (TabItems.StandardReportTabItem tab in tabs)
      {
        if (tab.Network != null)
        {
          // Failing either test is enough to add the tab.
          if (!SIApp.TestNumberOfSites(tab.Network.NetworkSites.Count, true) ||
              !SIApp.TestSharedNetwork(tab.Network.NetworkType))
            repTabItems.Add(tab);
        }
        else if (tab.Route != null && tab.Route.Network != null)
        {
          if (!SIApp.TestNumberOfSites(tab.Route.Network.NetworkSites.Count, true) ||
              !SIApp.TestSharedNetwork(tab.Route.Network.NetworkType))
            repTabItems.Add(tab);
        }
      }

      return repTabItems;
    }

    #endregion

    #region Internal Methods

    /// <summary>
    /// Returns true only when SaveChanges completes without throwing. On an exception, the error
    /// handler runs with backupfilename before false is returned.
    /// </summary>
    internal bool SubmitDataChanges(string backupfilename = null)
    {
      bool result = false;

      // Setting the SIProjectDB directly on the MainWindow seemed to trigger 
      // the PropertyChanged event and the subsequent updates. Here we set a 
      // local copy of the context so that references can be made with 
      // consistency.

      SIProjectDB context = ProjectContext;

      Exception excep = null;

      // The lambda writes result and excep, and this thread reads them only after Join, so the
      // values set by the worker are complete by then.
      Thread thread = new(() =>
      {
        try
        {
          context.SaveChanges();
          result = true;
        }
        catch (Exception ex)
        {
          excep = ex;
        }
      })
      { Name = "SubmitDataChanges", Priority = ThreadPriority.Highest };

      thread.Start();

      // Join blocks the caller until the save ends, so the method is synchronous even though the
      // work runs on another thread.
      thread.Join();

      if (excep != null)
        HandleDataSubmitError(excep, backupfilename);

      return result;
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Shows a formatted error, then replaces ProjectContext with a database opened from a backup.
    /// The assignment raises ProjectContextPropertyChanged, which disposes the current context.
    /// </summary>
    private void HandleDataSubmitError(Exception ex, string backupFilename = null)
    {
      string backupCopy = null;

      // Both the resource template and the built-in fallback receive the newline as {0} and the
      // error text as {1}.
      string msg_templ = TryFindResource("msgboxtextDataCorruptionErrorStrFormat")
                                                                    as string;

      string msg;

      if (string.IsNullOrEmpty(msg_templ))
        msg = @"Data Corruption Error:{0}{1}{0}{0}All Reports and Displays will be " +
              @"closed and the Project File will be re-opened automatically.  Some " +
              @"recent data changes may be lost.  Please inform " +
              @"support@vendor.example about this problem.";
      else
        msg = msg_templ;

      AggregateException aggex = ex as AggregateException;

      // An AggregateException is turned into text by SIApp.GetAggregateExceptionMessage, while any
      // other exception supplies its Message directly.
      string fullmsg = string.Format(msg, Environment.NewLine,
        aggex == null ? ex.Message : SIApp.GetAggregateExceptionMessage(aggex));

      showErrorMessage(fullmsg);

      if (string.IsNullOrEmpty(backupFilename))
      {
        // Just save a copy of the damaged version:

        backupCopy = TempFilesManager.AllocateTransitoryTempFile();
        // The copy must be made before ProjectContext is replaced, because the replacement
        // disposes the old context and deletes its temporary file.
        System.IO.File.Copy(ProjectContext.DatabaseFileName, backupCopy, overwrite: true);
      }
      else
        // Use the backup copy made before starting this data edit (this avoids a
        // second corruption):

        backupCopy = backupFilename;

      ProjectContext = SIProjectDB.OpenSIProjectDB(backupCopy, forceCloseIfCorrupted: false);
      // The reopened database is flagged as modified, so it counts as having unsaved changes.
      if (ProjectContext != null)
        ProjectContext.IsModified = true;
    }

    // ReSharper disable once ArrangeMethodOrOperatorBody
    protected virtual void ApplicationStatusPropertyChanged(DependencyPropertyChangedEventArgs args)
    {
      // Status 0 restores the normal cursor and enables the window. Status 128 shows the wait
      // cursor but leaves input enabled. Any other value shows the wait cursor and disables the
      // window.
      int newValue = ApplicationStatus;

      switch (newValue)
      {
        case 0:
          Mouse.OverrideCursor = null;
          IsEnabled = true;

          // The ready text appears only when the licence check passes; otherwise the status text
          // is cleared.
          if (CheckLicence())
            ApplicationStatusText = TryFindResource("stringApplicationReady") as string;
          else
            ApplicationStatusText = string.Empty;

          break;

        case 128:

          Mouse.OverrideCursor = Cursors.Wait;
          IsEnabled = true;

          break;

        default:

          Mouse.OverrideCursor = Cursors.Wait;
          IsEnabled = false;

          break;
      }
    }

    // ReSharper disable once ArrangeMethodOrOperatorBody
    protected virtual void ProjectContextPropertyChanged(DependencyPropertyChangedEventArgs args)
    {
      // While the old context closes, status 18 falls into the default branch, so the wait cursor
      // shows and the window is disabled. The finally block returns the status to 0 even when
      // closing throws.
      if (args.OldValue is SIProjectDB oldcontext)
      {
        try
        {
          string oldProjectName = oldcontext.DatabaseFileName;

          ApplicationStatus = 18;

          ApplicationStatusText = string.Format(Application.Current.TryFindResource(
            "stringCloseProjectTemplate") as string, oldProjectName);

          oldcontext.Dispose();

          try
          {
            // Finalizers of objects released by the disposal are run before the old database file
            // is deleted below. Exceptions from this step are ignored.
            GC.Collect();
            GC.WaitForPendingFinalizers();
          }
          catch
          {

          }

          TempFilesManager.DeleteTransitoryTempFile(oldProjectName);
        }
        catch (Exception ex)
        {
          showErrorMessage(ex.Message);
        }
        finally
        {
          ApplicationStatus = 0;
        }
      }

      // A null context clears Project and IsProjectOpen and skips all setup. Clearing Project
      // raises ProjectPropertyChanged with a null project.
      if (args.NewValue == null)
      {
        SetValue(ProjectProperty, null);
        SetValue(IsProjectOpenProperty, false);

        return;
      }

      // A new project uses _newProjectName. Otherwise the file name without extension is used, for
      // example "Plan.db" gives "Plan".
      string projectName = _isNewProject
        ? _newProjectName
        : System.IO.Path.GetFileNameWithoutExtension(ProjectFileName);

      try
      {
        // Cleared first so that opening leaves the project unmodified, unless the rename below
        // marks it modified again.
        ProjectContext.IsModified = false;

        string compatiblityWarning;

        if (!_isNewProject)
          ProjectContext.CurrentProject.OriginalProjectFileFullPath = ProjectFileName;

        // Rename the project to match its file name

        if (projectName != ProjectContext.CurrentProject.Name)
        {
          ProjectContext.CurrentProject.Name = projectName;
          ProjectContext.SaveChanges();
          // Attempt to avoid a warning displayed on saving a new project -
          // "the project needs to be moved to a higher version".
          ProjectContext.IsModified = true;
        }

        compatiblityWarning = ProjectContext.CheckCompatibilityWarning();

        if (!string.IsNullOrEmpty(compatiblityWarning))
          ShowWarningMessage(compatiblityWarning);

        // The project is published only after the rename and compatibility check succeed. If any
        // step throws, the catch sets ProjectContext to null, which re-enters this handler with a
        // null value, and the window is marked as holding a new project.
        SetValue(ProjectProperty, ProjectContext.CurrentProject);
        SetValue(IsProjectOpenProperty, true);

        if (!_isNewProject)
          UserSettingsManager.AddFileToMRUList(ProjectFileName);
      }
      catch (Exception ex)
      {
        showErrorMessage(string.Format(TryFindResource("msgboxtextProjectOpenError")
                      as string, projectName, ex.Message));

        ProjectContext = null;

        _isNewProject = true;
      }
    }

    // ReSharper disable once ArrangeMethodOrOperatorBody
    protected virtual void ProjectPropertyChanged(DependencyPropertyChangedEventArgs args)
    {
      Project oldValue = args.OldValue as Project;

      // Detaching the handler and closing windows and tabs happens only when switching from one
      // non-null project to another.
      if (Project != null && oldValue != null)
      {
        oldValue.ProjectEvent -= Project_ProjectEvent;

        // The flag stays set only while windows and tabs are removed, and the finally block clears
        // it even if removal throws.
        IsDockingmanagerActiveWindowChangingCancelled = true;

        try
        {
          // Close project windows from previously opened project:

          this.MimeviaMapsWindow.MimeviaMapsControl.CloseOpenWindows();

          TabItemsManager.RemoveAllTabItems();
        }
        catch (Exception)
        {

        }
        finally
        {
          IsDockingmanagerActiveWindowChangingCancelled = false;
        }
      }

      if (Project != null)
        Project.ProjectEvent += Project_ProjectEvent;

      try
      {
        // If the project has already been disposed, the tab manager gets null instead.
        TabItemsManager.Project = Project;
      }
      catch (ObjectDisposedException)
      {
        TabItemsManager.Project = null;
      }

      RefreshWindowTitle();

      // Runs whether or not a project is set; the method returns right after it when Project is
      // null.
      VolumeDisplayMethodUpdateCommand.Execute(null, mainwindow);

      if (Project == null)
        return;

      // Check for restrictions on additional STANDARD networks and other network types:

      if ((bool)LicenseManagerSingleton.Instance.GetValue(
                                  LicenseManagerSingleton.IsLicensedProperty))
      {
        // Only a positive maxSites enables the site-count check; zero or less skips straight to
        // the network-type check. For example, with maxSites 10 and one network of 12 sites, a
        // warning is shown whose text depends on the licence type and then on the licence
        // category.
        int maxSites = SIApp.MaxPLUSNetworkSites();

        if (maxSites > 0 && Project.AllNetworks.Any(n => n.NetworkSites.Count > maxSites))
        {
          if ((enumSILicenseType)(LicenseManagerSingleton.Instance.GetValue(
              LicenseManagerSingleton.SILicenseTypeProperty)) == enumSILicenseType.NOLICENSE)
          {
            showLicensingWarningMessage(string.Format(Application.Current.TryFindResource(
                "stringLicensingPLUSCheckNoticeText") as string));
          }
          else if ((enumSSLicenseCategory)LicenseManagerSingleton.Instance.GetValue(
                      LicenseManagerSingleton.LicenseCategoryProperty) ==
                                                      enumSSLicenseCategory.Educational)
          {
            showLicensingWarningMessage(SIApp.GetResourceString(
              "stringLicensingEduNWFirstCheckNumOfSitesText"));
          }
          else
          {
            showLicensingWarningMessage(string.Format(Application.Current.TryFindResource(
                  "stringLicensingNETWORKCheckNumOfSitesText") as string));
          }
        }
        else if (Project.AllNetworks.Any(n => n.NetworkType == enumSINetworkTypes.NETWORK))
        {
          if ((enumSILicenseType)(LicenseManagerSingleton.Instance.GetValue(
              LicenseManagerSingleton.SILicenseTypeProperty)) == enumSILicenseType.NOLICENSE)
          {
            showLicensingWarningMessage(string.Format(Application.Current.TryFindResource(
                "stringLicensingPLUSCheckNoticeText") as string));
          }
        }

        // Bug fix for error occurring when redisplaying select networks:
        TreeViewNetworks.Items.Refresh();
      }

      // Regenerate all NetworksReports when the network output data version has been
      // changed

      CheckOutputDataVersion();
    }

    #endregion
  }
}

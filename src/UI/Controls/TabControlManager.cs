using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Linq;
using AlroVex.SI.UI.Windows;


namespace AlroVex.SI.UI.Controls
{
  #region TabControlManager

  /// <summary>
  /// Hosts the tab managers as children of a grid.
  /// </summary>
  public class TabControlManager: Grid
  {

    #region Private fields
    private TabManager _tabManagerCombined;
    private List<TabManager> tabManagers;
    #endregion
    #region MainWindow (dependency property)
    public MainWindow MainWindow
    {
      get => (MainWindow) GetValue(MainWindowProperty);
      set => SetValue(MainWindowProperty, value);
    }

    public static DependencyProperty MainWindowProperty = DependencyProperty.Register("MainWindow", typeof(MainWindow), typeof(TabControlManager), null);
    #endregion


    // 
    // Constructor
    // 
    public TabControlManager()
    {
      tabManagers = new List<TabManager>();
    }


    // 
    // Remove all tabs
    // 
    public void RemoveAllTabItems()
    {
      foreach (TabManager tabManager in AllTabManagers)
      {

        // Remove tab items
        // ----------------
        tabManager.RemoveTabs<TabItemBase>(t => { return true; });
        // Also clears the AllTabItems collection after RemoveTabs.
        tabManager.AllTabItems.Clear();

      }

    }


    // 
    // Initialise code tabs control
    // 
    public void InitialiseTabControls()
    {

      // Remove existing tabs
      // --------------------
      RemoveAllTabItems();
      // Cleared after RemoveAllTabItems, which walks this same list; reversing the order would
      // leave old tabs in place.
      tabManagers.Clear();


      // Create tab controls
      // -------------------
      tabManagers.Add(TabManagerCombined);


      // Show tab controls
      // -----------------
      Children.Clear();

      // Only managers in the list become children of this grid, so a manager never added is never
      // shown.
      foreach (TabManager tc in tabManagers)
      {

        Children.Add(tc);

      }


      // Focus on main ribbon so that the Code tab doesn't inherit
      // the main ribbon focus 
      // ---------------------------------------------------------
      MainWindow.ribbonMain.Focus();

    }


    // 
    // Define TabManager for Code tab
    // 
    private TabManager TabManagerCombined
    {
      get
      {
        // Created once and reused, so every call to InitialiseTabControls adds the same combined
        // manager back rather than a new one.
        if (_tabManagerCombined == null)
        {
          _tabManagerCombined = new TabManager();
        }
        return _tabManagerCombined;
      }
      set => _tabManagerCombined = value;
    }


    // 
    // Return selected tab manager
    // 
    public TabManager SelectedTabManager
    {
      get
      {
        // SingleOrDefault throws if more than one tab manager is visible, so only one may be
        // Visible at a time; returns null when none is visible or the list is empty.
        return tabManagers.SingleOrDefault(tc =>
          {
            return tc.Visibility == Visibility.Visible;
          });
      }
    }


    // 
    // Return all tab managers
    // 
    public IEnumerable<TabManager> AllTabManagers
    {
      get
      {
        return tabManagers;
      }
    }
  }


  #endregion
}

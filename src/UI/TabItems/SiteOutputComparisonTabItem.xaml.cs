/*
 * A tab that shows two compared output sets side by side and moves focus to its content whenever
 * any mouse button is pressed on its document; the handler is attached at construction and
 * detached on disposal.
 */
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using System.Windows;
using System.Windows.Input;

namespace AlroVex.SI.UI.TabItems
{
  /// <summary>
  /// Site output comparison tab item, populated with a site output comparison report,
  /// showing the results of the two compared output sets side by side.
  /// </summary>
  /// <remarks>
  /// Interaction logic for SiteOutputComparisonTabItem.xaml
  /// </remarks>
  public partial class SiteOutputComparisonTabItem : TwoOutputsetBasedTabItem
  {
    #region Constructor

    /// <summary>
    /// Constructor
    /// </summary>
    public SiteOutputComparisonTabItem()
      : base()
    {
      InitializeComponent();
      // Attached after InitializeComponent because the named document element only exists once
      // that call returns.
      document.MouseDown += Document_MouseButtonDown;
    }

    #endregion Constructor

    #region Dispose method

    /// <summary>
    /// Dispose resources and detach the document event handler.
    /// </summary>
    public override void Dispose()
    {
      base.Dispose();
      // Detaching the handler means the document no longer calls back into this disposed tab on
      // later mouse presses.
      document.MouseDown -= Document_MouseButtonDown;
    }

    #endregion Dispose method

    #region Event handlers

    void Document_MouseButtonDown(object sender, MouseButtonEventArgs e)
    {
      // Runs for every button and click count, since the sender and event arguments are never
      // inspected.
      FocusOnContent();
    }

    #endregion Event handlers
  }
}

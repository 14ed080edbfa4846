using System;
using System.Reflection.Metadata.Ecma335;
using System.Windows;

using AlroVex.SI.Data;


namespace AlroVex.SI.UI.Controls
{
  /// <summary>
  /// Represents an item within an expandable tab item, but with special support for two sites.
  /// </summary>
  public class TwoOutputsetBasedTabItem : TwoSiteBasedTabItem
  {
    /// <summary>
    /// Gets the outputset defined by the first site.
    /// </summary>
    public Outputset Outputset
    {
      // Null when no first site is set; the pattern test also yields null if Site holds something
      // other than a Site, so callers must check before use.
      get { return (Site is Site) ? Site.Outputset_Mostrecent : null; }
    }

    /// <summary>
    /// Gets the outputset defined by the second site.
    /// </summary>
    public Outputset Outputset2
    {
      get { return (Site2 is Site) ? Site2.Outputset_Mostrecent : null; }
    }

    #region Control methods

    // Deals with a site changing
    protected override void SitePropertyChanged(DependencyPropertyChangedEventArgs args)
    {
      // Clean up any attached event handlers

      if (args.OldValue is Site Olds)
      {
        // Unhook from the old site first so a replaced site no longer drives this tab and is not
        // kept alive by the handler.
        Olds.OutputsetChanged -= Site_OutputsetChanged;
      }

      // The base call updates Site, so the new site is read afterwards rather than from args.
      base.SitePropertyChanged(args);

      // Connect new site

      if (Site is Site newSite)
      {
        newSite.OutputsetChanged += Site_OutputsetChanged;
      }
    }


    // Deals with a site changing
    protected override void Site2PropertyChanged(DependencyPropertyChangedEventArgs args)
    {
      // Clean up any attached event handlers

      if (args.OldValue is Site Olds)
      {
        Olds.OutputsetChanged -= Site2_OutputsetChanged;
      }

      base.Site2PropertyChanged(args);

      // Connect new site

      if (Site2 is Site newSite)
      {
        newSite.OutputsetChanged += Site2_OutputsetChanged;
      }
    }


    // Subclasses can override these methods to detect changes in the output and other bits of data

    protected virtual void Site_OutputsetChanged(object sender, EventArgs e)
    {
    }


    /// <summary>
    /// Empty by default, so derived tabs opt in to second-site changes only by overriding.
    /// </summary>
    protected virtual void Site2_OutputsetChanged(object sender, EventArgs e)
    {
    }

    #endregion
  }
}

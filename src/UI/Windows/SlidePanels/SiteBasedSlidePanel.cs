/*
 * Base slide panel that holds a site and a site volume bin as WPF dependency properties, so both
 * can be data-bound. Changes to either reach the empty virtual hooks through the callbacks
 * registered in the static constructor, and subclasses override those hooks to react.
 */
using AlroVex.SI.Data;
using System.Windows;

namespace AlroVex.SI.UI.Windows.SlidePanels;

public class SiteBasedSlidePanel : SlidePanel
{
    public static DependencyProperty SiteProperty;
    public static DependencyProperty SiteVolumeBinProperty;

    public SiteBasedSlidePanel()
    {
    }

    public SI.Data.Site Site
    {
        get
        {
            return (SI.Data.Site)GetValue(SiteProperty);
        }
        set
        {
            SetValue(SiteProperty, value);
        }
    }

    /// <summary>
    /// Runs when a different value is stored in Site, with old and new values in e; empty here, so
    /// subclasses supply the reaction.
    /// </summary>
    protected virtual void OnSiteChanged(DependencyPropertyChangedEventArgs e)
    {
    }

    public SiteVolumeBin SiteVolumeBin
    {
        get
        {
            return (SiteVolumeBin)GetValue(SiteVolumeBinProperty);
        }
        set
        {
            SetValue(SiteVolumeBinProperty, value);
        }
    }

    protected virtual void OnSiteVolumeBinChanged(DependencyPropertyChangedEventArgs e)
    {
    }

    /// <summary>
    /// Registers both properties once, before any instance exists; each callback casts the sender
    /// to this type and forwards e to the matching virtual hook.
    /// </summary>
    static SiteBasedSlidePanel()
    {
        SiteProperty = DependencyProperty.Register("Site", typeof(SI.Data.Site), typeof(SiteBasedSlidePanel), new PropertyMetadata((DependencyObject s, DependencyPropertyChangedEventArgs e) => ((SiteBasedSlidePanel)s).OnSiteChanged(e)));
        SiteVolumeBinProperty = DependencyProperty.Register("SiteVolumeBin", typeof(SiteVolumeBin), typeof(SiteBasedSlidePanel), new PropertyMetadata((DependencyObject s, DependencyPropertyChangedEventArgs e) => ((SiteBasedSlidePanel)s).OnSiteVolumeBinChanged(e)));
    }
}

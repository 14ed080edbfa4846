using System;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout.Site;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.ReportFragments.SiteReportFragments;

/// <summary>
/// Interaction logic for SiteLayoutFlowDoc.xaml
/// </summary>
public partial class SiteLayoutFlowDoc : BaseSiteFlowDocument
{

    private SiteLayout layout;

    public SiteLayoutFlowDoc()
    {
        InitializeComponent();
    }

    protected override void SitePropertyChanged(DependencyPropertyChangedEventArgs args)
    {
        base.SitePropertyChanged(args);

        if (Site != null)
        {
            // Create site layout diagram for the given site
            CreateDocumentContent();
        }
    }

    private void DisposeLayout()
    {
        try
        {
            layout?.Dispose();
        }
        catch
        {
            // Called through the Disconnect() method, so don't throw an exception
        }
        finally
        {
            layout = null;
        }
    }

    private void CreateDocumentContentInBackground()
    {
        var thread = new Thread(new ThreadStart(() =>
            {
                // The thread only hands the work back to the UI dispatcher, because the layout
                // builds WPF elements that must be created there.
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Render, new Action(() =>
                {
                    try
                    {
                        Mouse.OverrideCursor = Cursors.Wait;

                        CreateDocumentContent();
                    }
                    finally
                    {
                        Mouse.OverrideCursor = null;
                    }
                }));
            }))
        { Priority = ThreadPriority.Normal };
        thread.Start();
    }

    protected override void CreateDocumentContent()
    {
        PopulateLayoutDisplay();
    }

    public SiteLayout SiteLayout => layout;

    public void PopulateLayoutDisplay()
    {
        Size maxSize;
        double scale, layoutContentWidth;
        Paragraph paragContainer;

        // Create document layout
        paragContainer = FindName("paragraphContainer") as Paragraph;
        paragContainer.Inlines.Clear();

        // Create layout
        DisposeLayout();

        if (Site == null)
        {
            return;
        }

        layout = SiteLayout.Create(Site, default(enumSILayoutDisplayMode), null, 6, true, true, true, true, 1, null, null, 0, 0, 0, true, true, null, false);
        maxSize = new Size(810, 630);

        // Scale diagram to fit based on aspect ratio
        if ((maxSize.Width / layout.Bounds.Width) < (maxSize.Height / layout.Bounds.Height))
        {
            scale = maxSize.Width / layout.Bounds.Width;
        }
        else
        {
            scale = maxSize.Height / layout.Bounds.Height;
        }

        layoutContentWidth = layout.Bounds.Width * scale;
        // When width is the limiting side the diagram would fill 810, so it is narrowed to 648
        // instead; the height keeps the full scaled value, and the Viewbox fits the content inside
        // that box.
        if (Math.Round(layoutContentWidth, 0) == maxSize.Width)
        {
            layoutContentWidth = 648;
        }

        var size = new Size(layoutContentWidth, layout.Bounds.Height * scale);

        // Add layout to view
        var viewBox = new Viewbox { Width = size.Width, Height = size.Height, Child = layout };

        // Measure, arrange and update are run here because the Viewbox is placed in a document and
        // not laid out by a parent window before being shown or copied.
        viewBox.Measure(size);
        viewBox.Arrange(new Rect(size));
        viewBox.UpdateLayout();

        paragContainer.Inlines.Add(new BitmappableInlineUIContainer(viewBox)
        {
            PreferredCopySourceWidth = layout.Bounds.Width * 2,
            PreferredCopySourceHeight = layout.Bounds.Height * 2,
            PreferredCopyWidth = layout.Bounds.Width,
            PreferredCopyHeight = layout.Bounds.Height
        });

        generateSpecialFootnotes();
    }

    private void generateSpecialFootnotes()
    {
        paragSpecialFootnote.Inlines.Clear();

        if (!Site.IsRoundabout)
        {
            return;
        }

        Leg max_leg;

        // Optimal size Roundabout is one where the diameter of its inscribed circle is the circle of greatest
        // diameter between all the Roundabout on the site
        max_leg = Site.Legs.FirstOrDefault(l => l.LegRoundabout.Island_diameter == Site.Legs.Max(i => i.LegRoundabout.Island_diameter));

        // When every leg shares the largest island diameter the island is circular, so no footnote
        // is added.
        if (!Site.Legs.Any(l => l.LegRoundabout.Island_diameter != max_leg.LegRoundabout.Island_diameter))
        {
            return;
        }

        // With 3 or 4 legs, "Elliptical shape restrictions apply to this Roundabout" is not displayed when some legs
        // are at 90° to the "maximum leg" and all legs are in 90° steps from it
        if (Site.Legs.Count == 3 || Site.Legs.Count == 4)
        {
            // Orientation is compared in steps where a difference of 2 or 6 counts as 90° and 4 as
            // 180°, so 2 and 6 are the two perpendicular directions with wraparound.
            var adjacent_legs = Site.Legs.Where(l => Math.Abs(l.Orientation - max_leg.Orientation) == 2 || Math.Abs(l.Orientation - max_leg.Orientation) == 6);
            // Legs at any step other than 0, 2, 4 or 6 from the maximum leg are off the 90° grid;
            // a single one of them keeps the footnote.
            var other_legs = Site.Legs.Where(l => Math.Abs(l.Orientation - max_leg.Orientation) != 0 && Math.Abs(l.Orientation - max_leg.Orientation) != 4 && Math.Abs(l.Orientation - max_leg.Orientation) != 2 && Math.Abs(l.Orientation - max_leg.Orientation) != 6);

            if (adjacent_legs.Count() != 0 && other_legs.Count() <= 0)
            {
                return;
            }
        }

        paragSpecialFootnote.Inlines.Add(new Run("Elliptical shape restrictions apply to this Roundabout."));
    }

    /// <summary>
    /// Recreate the document
    /// </summary>
    internal void RefreshLayout()
    {
        PopulateLayoutDisplay();
    }
}

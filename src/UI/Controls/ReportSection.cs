using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// A section of a report page that can be hidden: while IsVisible is false it keeps its blocks
    /// aside, so the page neither shows nor prints them, and puts them back when shown again.
    /// </summary>
    public class ReportSection : Section
    {
        public static readonly DependencyProperty IsVisibleProperty =
            DependencyProperty.Register("IsVisible", typeof(bool), typeof(ReportSection), new PropertyMetadata(true, OnIsVisibleChanged));

        private readonly List<Block> _hiddenBlocks = new List<Block>();

        public bool IsVisible
        {
            get { return (bool)GetValue(IsVisibleProperty); }
            set { SetValue(IsVisibleProperty, value); }
        }

        private static void OnIsVisibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ReportSection section = (ReportSection)d;
            if ((bool)e.NewValue)
            {
                foreach (Block block in section._hiddenBlocks)
                    section.Blocks.Add(block);
                section._hiddenBlocks.Clear();
            }
            else
            {
                section._hiddenBlocks.AddRange(section.Blocks);
                section.Blocks.Clear();
            }
        }
    }
}

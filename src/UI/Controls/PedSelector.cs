using System.Linq;
using System.Windows;
using System.Windows.Input;
using AlroVex.SI.Data;

namespace AlroVex.SI.UI.Controls;

/// <summary>
///     An extension of SiteBasedSelector, created to facilitate ease of use for selecting/deselecting pedestrian items
/// </summary>
public class PedSelector : SiteBasedSelector
{
    static PedSelector(){
        FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(PedSelector), new FrameworkPropertyMetadata(typeof(PedSelector)));
    }

    /// <inheritdoc />
    protected override void OnSelectorElementClicked(RoutedEventArgs e)
    {
        base.OnSelectorElementClicked(e);
        var mov = (e.OriginalSource as SelectorElement)!.DataContext as Movement_ped;
        // Stage 1 movements with no existing sibling are not made current by a click. The base
        // handler has already run, so only the move in the default view is skipped.
        if (mov.Stage_no == 1 && !mov.SiblingMovement.Exists)
            return;
        System.Windows.Data.CollectionViewSource.GetDefaultView(SelectableItems).MoveCurrentTo((e.OriginalSource as SelectorElement)!.DataContext);
    }

    /// <inheritdoc />
    protected override void OnPreviewMouseWheel(MouseWheelEventArgs e)
    {
        base.OnPreviewMouseWheel(e);
        var collectionViewSource = System.Windows.Data.CollectionViewSource.GetDefaultView(SelectableItems);

        if (collectionViewSource == null) return;
        var mov = collectionViewSource.CurrentItem as Movement_ped;
        // The wheel only acts while the current item is a stage 1 movement. A null view item,
        // another type or any other stage leaves the selection unchanged.
        if (mov == null || mov.Stage_no != 1) return;
        if (mov.SiblingMovement.Exists) return;
        // A positive Delta (wheel turned away from the user) is passed as true.
        DoSelectionChange(collectionViewSource, SelectableItems.OfType<object>().Count(), e.Delta > 0);
    }
}

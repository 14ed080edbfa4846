/*
 * A canvas info popup loaded from XAML, whose close control reuses the base popup's close
 * handling.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;

namespace AlroVex.SI.UI.Controls;

public partial class CanvasInfoPopupInOutFlows : CanvasInfoPopup
{
    private SimpleDisplayLinkCanvas link;

    public CanvasInfoPopupInOutFlows(PopupCreatorCanvas popupCreator, Point pLinkCanvasOffset, SimpleDisplay pHostCanvas)
        : base(popupCreator, pLinkCanvasOffset, pHostCanvas, popupCreator.popupButton)
    {
        InitializeComponent();
    }

    private void CloseIOF_Click(object sender, RoutedEventArgs e)
    {
        // Closing goes through the inherited handler, so this popup shares the base close
        // behaviour.
        closeButton_Click(sender, e);
    }
}

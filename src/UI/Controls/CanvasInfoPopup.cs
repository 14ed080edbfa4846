/*
 * A draggable information panel that sits on a SimpleDisplay canvas and is tied to a launching
 * button by an orange connector line. Its on-canvas position is bound to DynMoveX and DynMoveY,
 * which clamp a committed base point plus an in-progress drag offset to the host's size. Mouse
 * handlers drive that offset, and property-change notifications make the bindings read the clamped
 * values again. Bring-to-front and send-to-back commands reorder sibling popups by comparing the
 * z-index stored on each popup's creator, starting from 10000. Closing saves the position on the
 * creator, removes the line and the panel, and restores the button.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using static AlroVex.SI.UI.Extension.ExtensionMethods;

namespace AlroVex.SI.UI.Controls;

public abstract class CanvasInfoPopup : UserControl, System.ComponentModel.INotifyPropertyChanged {
    /// <summary>
    /// Connector from the popup's centre to the button's centre; created on first load, moved by
    /// the DynMove getters, and removed and nulled on close.
    /// </summary>
    protected Line buttonLine;
    /// <summary>
    /// Committed top-left position on the host canvas; a drag adds to it only on mouse-up.
    /// </summary>
    protected Point BasePoint = new Point(0, 0);
    /// <summary>
    /// Drag offset from BasePoint that is not yet committed; reset to zero on mouse-up.
    /// </summary>
    private double DeltaX;
    private double DeltaY;
    /// <summary>
    /// Non-null only between a mouse-down on the popup and the matching mouse-up; the move handler
    /// ignores events while it is null.
    /// </summary>
    private CanvasInfoPopup movingObj;
    /// <summary>
    /// Point inside the popup where the drag started, so the popup keeps that grab point under the
    /// cursor.
    /// </summary>
    private Point PositionInLabel;
    protected SimpleDisplay cHostCanvas;
    private Button popupButton;
    public PopupCreatorCanvas popupCreator;
    /// <summary>
    /// Written by SavePersistLocation as the host origin translated into this popup's coordinates.
    /// </summary>
    private Point persistButtonLocation = new Point(0d, 0d);

    protected SI.Data.NetworkSite fromSite;
    protected SI.Resources.enumSILegOrientations fromOrientation;
    protected SI.Data.NetworkSite toSite;
    protected SI.Resources.enumSILegOrientations toOrientation;
    /// <summary>
    /// Copied from the host's MovementDisplayInfo in the constructor for derived classes to use.
    /// </summary>
    protected int Movementdisplay_id;
    protected int Movementdisplay_group_id;

    /// <summary>
    /// Default 0; a creator whose value is still 0 has no stacking slot yet, and the constructor
    /// then assigns one.
    /// </summary>
    public static DependencyProperty CanvasInfoPopUpZIndexProperty = DependencyProperty.Register("CanvasInfoPopUpZIndex", typeof(int), typeof(CanvasInfoPopup), new PropertyMetadata(0));

    public int CanvasInfoPopUpZIndex {
        get {
            return (int)base.GetValue(CanvasInfoPopUpZIndexProperty);
        }
        set {
            base.SetValue(CanvasInfoPopUpZIndexProperty, value);
        }
    }

    /// <summary>
    /// Hooks both routed commands to this control so that its menus or key gestures can invoke
    /// them.
    /// </summary>
    private void CreateCommandBindings()
    {
        this.CommandBindings.Add(new CommandBinding(BringToFrontCommand, commandBringToFront_Executed, commandBringToFront_CanExecute));
        this.CommandBindings.Add(new CommandBinding(SendToBackCommand, commandSendToBack_Executed, commandSendToBack_CanExecute));
    }
    public static readonly RoutedUICommand BringToFrontCommand = new RoutedUICommand("Bring To Front", "BringToFront", typeof(CanvasInfoPopup));
    public static readonly RoutedUICommand SendToBackCommand = new RoutedUICommand("Send To Back", "SendToBack", typeof(CanvasInfoPopup));

    /// <summary>
    /// Raises the sender one above the highest creator z-index among popups with a different
    /// creator, e.g. others at 10000 and 10002 give 10003; with no others it gets 10001. The value
    /// goes to the creator, the dependency property and the panel's ZIndex so that all three agree.
    /// </summary>
    private void commandBringToFront_Executed(object sender, ExecutedRoutedEventArgs e)
    {
       
            var CanvasAncestor = (sender as CanvasInfoPopup).FindAncestor<SimpleDisplay>();
            if (CanvasAncestor != null)
            {
                var ChildCanvasInfoPopups = CanvasAncestor.Children.OfType<CanvasInfoPopup>().Where(p => p.popupCreator != (sender as CanvasInfoPopup).popupCreator).ToList();
                if (ChildCanvasInfoPopups.Count > 0)
                {
                    int LastPopupZIndex = ChildCanvasInfoPopups.Max(c => c.popupCreator.CanvasInfoPopUpZIndex);
                    (sender as CanvasInfoPopup).popupCreator.CanvasInfoPopUpZIndex = LastPopupZIndex + 1;
                    (sender as CanvasInfoPopup).CanvasInfoPopUpZIndex = LastPopupZIndex + 1;
                    Panel.SetZIndex((sender as CanvasInfoPopup), LastPopupZIndex + 1);
                }
                else
                {
                    //this needs to be in line with the globals.us of currentmaxzindexcanvasinfopopup in the SimpleDisplay.cs
                    int LastPopupZIndex = 10000;
                    (sender as CanvasInfoPopup).popupCreator.CanvasInfoPopUpZIndex = LastPopupZIndex + 1;
                    (sender as CanvasInfoPopup).CanvasInfoPopUpZIndex = LastPopupZIndex + 1;
                    Panel.SetZIndex((sender as CanvasInfoPopup), LastPopupZIndex + 1);
                }

            }
    }


    /// <summary>
    /// Enabled only when z-indices on the host differ and this popup's creator is below the highest
    /// one and not below the lowest one. The list includes the sender itself, so a lone popup gives
    /// max equal to min and the command is disabled.
    /// </summary>
    private void commandBringToFront_CanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
        var CanvasAncestor = (sender as CanvasInfoPopup).FindAncestor<SimpleDisplay>();
        if (CanvasAncestor != null)
        {
            var ChildCanvasInfoPopups = CanvasAncestor.Children.OfType<CanvasInfoPopup>().ToList();
            if (ChildCanvasInfoPopups.Count > 0)
            {
                int LastPopupZIndex = ChildCanvasInfoPopups.Max(c => c.popupCreator.CanvasInfoPopUpZIndex);
                int FirstPopupZIndex = ChildCanvasInfoPopups.Min(c => c.popupCreator.CanvasInfoPopUpZIndex);
                e.CanExecute = LastPopupZIndex > FirstPopupZIndex && (sender as CanvasInfoPopup).popupCreator.CanvasInfoPopUpZIndex < LastPopupZIndex && !((sender as CanvasInfoPopup).popupCreator.CanvasInfoPopUpZIndex < FirstPopupZIndex);
            }
            else
            {
                //this needs to be in line with the globals.us of currentmaxzindexcanvasinfopopup in the SimpleDisplay.cs
                int LastPopupZIndex = 10000;
                int FirstPopupZIndex = 10000;
                e.CanExecute = LastPopupZIndex > FirstPopupZIndex && (sender as CanvasInfoPopup).popupCreator.CanvasInfoPopUpZIndex < LastPopupZIndex && !((sender as CanvasInfoPopup).popupCreator.CanvasInfoPopUpZIndex < FirstPopupZIndex);
            }
        }
        else
        {
            e.CanExecute = false;
        }
    }

    /// <summary>
    /// Places the sender one below the lowest creator z-index among the other popups, e.g. others
    /// at 10003 and 10005 give 10002.
    /// </summary>
    private void commandSendToBack_Executed(object sender, ExecutedRoutedEventArgs e)
    {
        //reassign z positions
        //If this control is not at the minimum z then move it down one (to smaller)

        var CanvasAncestor = (sender as CanvasInfoPopup).FindAncestor<SimpleDisplay>();
        if (CanvasAncestor != null)
        {
            var ChildCanvasInfoPopups = CanvasAncestor.Children.OfType<CanvasInfoPopup>().Where(p => p.popupCreator != (sender as CanvasInfoPopup).popupCreator).ToList();
            int FirstPopupZIndex = 10000;
            if (ChildCanvasInfoPopups.Count > 0)
            {
                FirstPopupZIndex = ChildCanvasInfoPopups.Min(c => c.popupCreator.CanvasInfoPopUpZIndex);
            }

            // When another popup already holds the floor of 10000, every other popup is shifted up
            // by one so that the sender can take 10000 without a tie, e.g. 10000 and 10001 become
            // 10001 and 10002.
            if (FirstPopupZIndex == 10000 && ChildCanvasInfoPopups.Count > 0)
            {
                foreach (var ChildPopup in ChildCanvasInfoPopups)
                {
                    ChildPopup.popupCreator.CanvasInfoPopUpZIndex++;
                    ChildPopup.CanvasInfoPopUpZIndex++;
                    Panel.SetZIndex(ChildPopup, ChildPopup.CanvasInfoPopUpZIndex);
                }
            }

            (sender as CanvasInfoPopup).popupCreator.CanvasInfoPopUpZIndex = (FirstPopupZIndex > 10000) ? FirstPopupZIndex - 1 : 10000;
            (sender as CanvasInfoPopup).CanvasInfoPopUpZIndex = (FirstPopupZIndex > 10000) ? FirstPopupZIndex - 1 : 10000;
            Panel.SetZIndex((sender as CanvasInfoPopup), (sender as CanvasInfoPopup).CanvasInfoPopUpZIndex);
        }
    }

    /// <summary>
    /// Mirror of the bring-to-front test: enabled only when z-indices differ and this popup's
    /// creator is above the lowest one and not above the highest one.
    /// </summary>
    private void commandSendToBack_CanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
        var CanvasAncestor = (sender as CanvasInfoPopup).FindAncestor<SimpleDisplay>();
        if (CanvasAncestor != null)
        {
            var ChildCanvasInfoPopups = CanvasAncestor.Children.OfType<CanvasInfoPopup>().ToList();
            if (ChildCanvasInfoPopups.Count > 0)
            {
                int FirstPopupZIndex = ChildCanvasInfoPopups.Min(c => c.popupCreator.CanvasInfoPopUpZIndex);
                int LastPopupZIndex = 10000;
                // Always true inside the enclosing branch, so LastPopupZIndex is always the real
                // maximum here.
                if (ChildCanvasInfoPopups.Count > 0)
                {
                    LastPopupZIndex = ChildCanvasInfoPopups.Max(c => c.popupCreator.CanvasInfoPopUpZIndex);
                }

                e.CanExecute = LastPopupZIndex > FirstPopupZIndex && (sender as CanvasInfoPopup).popupCreator.CanvasInfoPopUpZIndex > FirstPopupZIndex && !((sender as CanvasInfoPopup).popupCreator.CanvasInfoPopUpZIndex > LastPopupZIndex);
            }
            else
            {
                //this needs to be in line with the globals.us of currentmaxzindexcanvasinfopopup in the SimpleDisplay.cs
                int LastPopupZIndex = 10000;
                int FirstPopupZIndex = 10000;
                e.CanExecute = LastPopupZIndex > FirstPopupZIndex && (sender as CanvasInfoPopup).popupCreator.CanvasInfoPopUpZIndex > FirstPopupZIndex && !((sender as CanvasInfoPopup).popupCreator.CanvasInfoPopUpZIndex > LastPopupZIndex);
            }
        }
        else
        {
            e.CanExecute = false;
        }
    }

    /// <summary>
    /// Called once, on the first Loaded event after the connector line is added, for derived
    /// classes to fill their content.
    /// </summary>
    public abstract void Popup_Populate();

    /// <summary>
    /// Wires the mouse, load and command handlers, records the host, button and creator, and binds
    /// Canvas.Left and Canvas.Top to this object's DynMoveX and DynMoveY. It then picks a stacking
    /// value.
    /// </summary>
    public CanvasInfoPopup(PopupCreatorCanvas popupCreator, Point pLinkCanvasOffset, SimpleDisplay pHostCanvas, Button popupButton)
    {
        CreateCommandBindings();
        this.MouseDown += CanvasInfoPopup_MouseDown;
        this.MouseUp += CanvasInfoPopup_MouseUp;
        this.MouseMove += CanvasInfoPopup_MouseMove;
        this.Loaded += CanvasInfoPopup_Loaded;
        this.popupCreator = popupCreator;
        this.popupButton = popupButton;
        this.cHostCanvas = pHostCanvas;
        this.Movementdisplay_id = cHostCanvas.MovementDisplayInfo.Movementdisplay_id;
        this.Movementdisplay_group_id = cHostCanvas.MovementDisplayInfo.Movementdisplay_group_id;

        DeltaX = 0;
        DeltaY = 0;
        BasePoint = pLinkCanvasOffset;

        System.Diagnostics.PresentationTraceSources.SetTraceLevel(this, System.Diagnostics.PresentationTraceLevel.High);

        var MoveXBind = new Binding("DynMoveX");
        var MoveYBind = new Binding("DynMoveY");
        MoveXBind.Source = this;
        MoveYBind.Source = this;
        this.SetBinding(Canvas.LeftProperty, MoveXBind);
        this.SetBinding(Canvas.TopProperty, MoveYBind);

        // A creator that already has a z-index keeps it across reopening. Otherwise the host
        // counter either starts at 10000 or is incremented, e.g. a counter of 10004 gives this
        // popup and its creator 10005.
        if (popupCreator.CanvasInfoPopUpZIndex == 0)
        {
            if (pHostCanvas.CurrentMaxZIndexCanvasInfoPopUp == 0)
            {
                //we have to start somewhere and only one saving popup will be up at any one time, so why not start at 10k.
                this.CanvasInfoPopUpZIndex = 10000;
                popupCreator.CanvasInfoPopUpZIndex = 10000;
                //set the host level global for checking to be the same.
                pHostCanvas.CurrentMaxZIndexCanvasInfoPopUp = 10000;
            }
            else
            {
                pHostCanvas.CurrentMaxZIndexCanvasInfoPopUp += 1;
                this.CanvasInfoPopUpZIndex = pHostCanvas.CurrentMaxZIndexCanvasInfoPopUp;
                popupCreator.CanvasInfoPopUpZIndex = pHostCanvas.CurrentMaxZIndexCanvasInfoPopUp;

            }
        }
        else
        {
            CanvasInfoPopUpZIndex = popupCreator.CanvasInfoPopUpZIndex;
        }

    }

    public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Notifies the Left and Top bindings, which then call the DynMove getters again.
    /// </summary>
    void RaisePropertyChanged(string prop)
    {
        if (PropertyChanged != null) { PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(prop)); }
    }

    /// <summary>
    /// Re-evaluates the position so that the clamping applies to the host's current size.
    /// </summary>
    public void CanvasResized()
    {
        RaisePropertyChanged("DynMoveX");
        RaisePropertyChanged("DynMoveY");
    }

    /// <summary>
    /// Clamps BasePoint.X + DeltaX to between 0 and host width minus popup width. For example, with
    /// a host of 800, a width of 200, a base of 500 and a delta of 150, 650 becomes 600. As a side
    /// effect it moves the line start to the popup's centre, here 700.
    /// </summary>
    public double DynMoveX {
        get {
            double x = 0;
            double offset = 0;

            x = this.BasePoint.X + DeltaX;
            if (x < 0)
            {
                x = 0;

            }
            if (x > this.cHostCanvas.ActualWidth - this.Width + offset)
            {
                x = this.cHostCanvas.ActualWidth - this.Width + offset;

            }
            if (buttonLine != null)
            {
                buttonLine.X1 = x + this.Width / 2;
            }
            return x;
        }
    }

    /// <summary>
    /// Same clamp as DynMoveX, but the 10 offset keeps the bottom edge 10 units inside the host,
    /// e.g. a host of 600 and a height of 150 cap y at 440. The line's Y1 follows the popup's
    /// centre.
    /// </summary>
    public double DynMoveY {
        get {
            double y = 0;
            double offset = 10;


            y = this.BasePoint.Y + DeltaY;
            if (y < 0)
            {
                y = 0;
            }
            if (y > this.cHostCanvas.ActualHeight - this.Height - offset)
            {
                y = this.cHostCanvas.ActualHeight - this.Height - offset;
            }
            if (buttonLine != null)
            {
                buttonLine.Y1 = y + this.Height / 2;
            }
            return y;
        }
    }

    /// <summary>
    /// The type pattern matches only a non-null CanvasInfoPopup source. Events whose source is some
    /// other element fall through unhandled and start no drag.
    /// </summary>
    private void CanvasInfoPopup_MouseDown(object sender, MouseButtonEventArgs e)
    {
        var obj = (e.Source) as CanvasInfoPopup;
        switch (obj)
        {
            case CanvasInfoPopup _ when obj != null:
            case CanvasInfoPopup _ when obj == null || obj != null:
                // Capturing the mouse keeps move and up events arriving at this popup even when
                // the pointer leaves it during a fast drag.
                obj.CaptureMouse();
                movingObj = (CanvasInfoPopup)sender;
                PositionInLabel = e.GetPosition(obj);
                e.Handled = true;
                break;
        }
    }

    /// <summary>
    /// Sets the offset so that the popup's top-left equals the pointer minus the grab point. For
    /// example, a base of (100,50), a pointer at (180,90) and a grab point of (30,20) give a delta
    /// of (50,20) and a position of (150,70) before clamping.
    /// </summary>
    private void CanvasInfoPopup_MouseMove(object sender, MouseEventArgs e)
    {
        if (movingObj == null)
        {
            return;
        }
        if ((CanvasInfoPopup)sender != movingObj)
        {
            return;
        }

        Point p = e.GetPosition(cHostCanvas);
        this.DeltaX = p.X - this.BasePoint.X - PositionInLabel.X;
        this.DeltaY = p.Y - this.BasePoint.Y - PositionInLabel.Y;
        RaisePropertyChanged("DynMoveX");
        RaisePropertyChanged("DynMoveY");
        e.Handled = true;
    }

    /// <summary>
    /// Commits the unclamped offset into BasePoint and clears it, so later moves start from the
    /// dropped position. Events whose source is not the dragging popup are ignored.
    /// </summary>
    private void CanvasInfoPopup_MouseUp(object sender, MouseButtonEventArgs e)
    {
        var obj = (e.Source) as CanvasInfoPopup;
        if (obj == null || obj != movingObj)
        {
            return;
        }
        obj.ReleaseMouseCapture();
        BasePoint.X += DeltaX;
        BasePoint.Y += DeltaY;
        DeltaX = 0;
        DeltaY = 0;
        movingObj = null;
    }


    /// <summary>
    /// Only the first load builds the line and calls Popup_Populate, because buttonLine is null
    /// until then. Every load refreshes the position and the host's open-popups button state.
    /// </summary>
    public void CanvasInfoPopup_Loaded(object sender, EventArgs e)
    {
        if (buttonLine == null)
        {
            buttonLine = new Line();
            buttonLine.X1 = BasePoint.X + this.ActualWidth / 2;
            buttonLine.Y1 = BasePoint.Y + this.ActualHeight / 2;
            buttonLine.X2 = Canvas.GetLeft(popupButton) + popupButton.ActualWidth / 2;
            buttonLine.Y2 = Canvas.GetTop(popupButton) + popupButton.ActualHeight / 2;
            buttonLine.Stroke = System.Windows.Media.Brushes.DarkOrange;
            buttonLine.StrokeThickness = 2;
            // A ZIndex of -1 puts the line beneath the host's other children.
            Panel.SetZIndex(buttonLine, -1); //ensures that it is underneath any map diagram

            //do some clipping
            RectangleGeometry canvasRectGeometry = new RectangleGeometry();
            canvasRectGeometry.Rect = new Rect(0, 0, cHostCanvas.Width, cHostCanvas.Height);

            RectangleGeometry popupButtonGeometry = new RectangleGeometry();
            popupButtonGeometry.Rect = new Rect(Canvas.GetLeft(popupButton), Canvas.GetTop(popupButton), popupButton.ActualWidth, popupButton.ActualHeight);


            // The clip is the canvas rectangle minus the button's rectangle, so the line stops at
            // the button's edge instead of crossing over it.
            var clippingGeometry = new CombinedGeometry(GeometryCombineMode.Exclude, canvasRectGeometry, popupButtonGeometry);
            buttonLine.Clip = clippingGeometry;


            cHostCanvas.Children.Add(buttonLine);
            Popup_Populate();
            // Forces the getters to run now that buttonLine exists, which snaps its start to the
            // clamped centre.
            RaisePropertyChanged("DynMoveX");
            RaisePropertyChanged("DynMoveY");
        }
        CanvasResized();
        cHostCanvas.SetOpenPopupsButtonState();
    }

    /// <summary>
    /// Stores the popup's Left and Top, relative to the host origin, on the creator as
    /// persistCanvasLocation.
    /// </summary>
    private void SavePersistLocation()
    {
        if (cHostCanvas != null)
        {
            cHostCanvas.Children.Remove(this);

            Point popupPos = cHostCanvas.TranslatePoint(new Point(Canvas.GetLeft(this), Canvas.GetTop(this)), cHostCanvas);
            Point canvasPos = cHostCanvas.TranslatePoint(new Point(0, 0), cHostCanvas);

            popupCreator.persistCanvasLocation = new Point(popupPos.X - canvasPos.X, popupPos.Y - canvasPos.Y);
        }

        persistButtonLocation = cHostCanvas.TranslatePoint(new Point(0, 0), this);
    }

    /// <summary>
    /// Removes the line first, then, if a creator exists, saves the position, detaches the panel,
    /// clears the creator's popup reference and restores the button's LinkTextButton style and
    /// focus.
    /// </summary>
    public void closePopup()
    {
        if (buttonLine != null)
        {
            cHostCanvas.Children.Remove(buttonLine);
            buttonLine = null;
        }
        if (popupCreator != null)
        {
            SavePersistLocation();
            if (cHostCanvas != null)
            {
                cHostCanvas.Children.Remove(this);
            }
            popupCreator.popup = null;
            popupButton.Style = Application.Current.Resources["LinkTextButton"] as Style;
            popupButton.Focus();
        }

    }

    /// <summary>
    /// Refreshes the host's open-popups state after closePopup has removed this panel.
    /// </summary>
    public void closeButton_Click(object sender, RoutedEventArgs e)
    {
        closePopup();
        cHostCanvas.SetOpenPopupsButtonState();
    }

    /// <summary>
    /// Keeps the first descmaxlength-11 characters, an ellipsis and the last 10 characters, giving
    /// exactly descmaxlength characters. For example, a 40-character text with a limit of 30 keeps
    /// 19 characters, the ellipsis and 10 more.
    /// </summary>
    protected string TrimToLength(string Descr, int descmaxlength)
    {
        if(Descr.Length > descmaxlength)
        {
            return string.Format("{0}…{1}", Descr.Substring(0, descmaxlength-11), Descr.Substring(Descr.Length - 10));
        }
        return Descr;
    }


    /// <summary>
    /// Builds "prompt: intersection [site name]" plus a trailing space, uses NA for an empty name,
    /// appends the orientation when one is given and trims the result to the limit. For example,
    /// "From", 12 and an unnamed site give "From: 12 [NA] ".
    /// </summary>
    protected void FormatSiteText(Label destLabel, string sPrompt, SimpleDisplayNode node, SI.Resources.enumSIOrientationShort? orient, int descmaxlength)
    {
        string sSiteIDText;
        sSiteIDText = sPrompt + ": " + node.IntersectionId + " [" + ((node.Site.Name == "") ? "NA" : node.Site.Name) + "] ";
        if (orient is not null)
        {
            sSiteIDText = sSiteIDText + orient.ToString();
        }
        destLabel.Content = TrimToLength(sSiteIDText,descmaxlength);
    }

}

namespace AlroVex.SI.UI.Windows.NetworkWindows
{
    using AlroVex.GUIResources.Classes;
    using AlroVex.SI.UI.Classes;
    using AlroVex.SI.UI.Controls;
    using AlroVex.SI.UI.Reports;
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Imaging;

    /// <summary>
    /// Interaction logic for RouteInteractiveOffsetsDialog.xaml
    /// This dialog is used to set the offsets for the route.
    /// It is a subclass of the MasterRouteBasedDialog class.
    /// </summary>
    public partial class RouteInteractiveOffsetsDialog : MasterRouteBasedDialog
    {
        /// <summary>
        /// This is the interactive offset canvas for this dialog.
        /// </summary>
        public InteractiveOffsetCanvas ioCanvas;

        /// <summary>
        /// Dependency property for the selected movement class.
        /// </summary>
        public static readonly DependencyProperty SelectedMovementClassProperty;

        /// <summary>
        /// Constructor for the RouteInteractiveOffsetsDialog class.
        /// Initialises the static parts of the window.
        /// </summary>
        public RouteInteractiveOffsetsDialog()
        {
            // The warning is shown modally from the constructor, before InitializeComponent, so it
            // appears before this dialog's own XAML is built and is never shown again once the
            // user opts out.
            ShowWarning();

            InitializeComponent();  // Needed to initialise the static parts of the window (defined in the .xaml file)
        }

        /// <summary>
        /// Sets up the display of the route including labels and the interactive offsets canvas
        /// Essentially sets things up for the user
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dialog_Loaded(object sender, RoutedEventArgs e)
        {
            // The canvas is built on Loaded rather than in the constructor because it needs Route,
            // which must therefore be assigned before the dialog is shown.
            ioCanvas = InteractiveOffsetCanvas.CreateInteractiveOffsetCanvas(Route);

            // A new IOCanvas was created so add it to the child canvas
            canvas.Children.Add(ioCanvas);

            ioCanvas.Route = Route;

            // Set up the movement class combobox
            comboboxMovementClass.SelectedIndex = 0;

            // Add labels
            AddMovementLabels(ioCanvas.Route, true);

            // The reverse route is optional; without one, only the main route gets labels.
            if (ioCanvas.ReverseRoute != null)
            {
                AddMovementLabels(ioCanvas.ReverseRoute, false);
            }

            // Add legend
            AddLegend();

            // Add the SignalTiming symbol to the legend
            ReportCommon.CreateSignalTimingLegend(tableLegend, UserSettingsManager.UserOptions.Movement_signal_timing_display_option == 1, true, true, false);
        }

        /// <summary>
        /// Labels the movement the route takes through each site beside the site's timing bar: the
        /// main route's (with the site name) on its own canvas, the reverse route's on the other,
        /// at the bar of the same site moved by the reverse route offset.
        /// </summary>
        private void AddMovementLabels(AlroVex.SI.Data.Route route, bool isMainRoute)
        {
            Canvas labels = isMainRoute ? mainRouteLabels : reverseRouteLabels;
            labels.Children.Clear();

            var mainSites = System.Linq.Enumerable.ToList(ioCanvas.GetRouteSitesInDrawOrder(ioCanvas.Route));

            foreach (AlroVex.SI.Data.RouteNwSite routeSite in ioCanvas.GetRouteSitesInDrawOrder(route))
            {
                int index = mainSites.FindIndex(s => s.NetworkSite == routeSite.NetworkSite);
                if (index < 0 || index >= ioCanvas.MainBarYPositions.Count)
                    continue;

                TextBlock label = new TextBlock
                {
                    FontSize = 12,
                    Text = isMainRoute ? routeSite.NetworkSite.Site.Name + " - " + routeSite.TurnName : routeSite.TurnName
                };
                Canvas.SetTop(label, ioCanvas.MainBarYPositions[index] + (isMainRoute ? 0 : InteractiveOffsetCanvas.REVERSE_ROUTE_OFFSET));
                labels.Children.Add(label);
            }
        }

        /// <summary>
        /// Used to add a legend to the legend canvas
        /// </summary>
        private void AddLegend()
        {
            double height = 108;

            double left = 200d;
            double between = 45;
            double labelY = 30;
            double arrowY = 50;
            double arrowReverseY = 70;
            double top = 0;
            string directionImageString;
            TextBlock directionMessage;

            // Only 1 means "down". Every other value, including 2 and 3, which also get the
            // warning below, shows the "up" image and text.
            if (Route.Time_distance_direction == 1)
            {
                directionImageString = "pack://application:,,,/Images/TD_Down_reverse.png";
                directionMessage = new TextBlock
                {
                    FontSize = 12,
                    Text = "Main Route Direction: Down (Vertical)",
                };
            }
            else
            {
                directionImageString = "pack://application:,,,/Images/TD_Up_reverse.png";
                directionMessage = new TextBlock
                {
                    FontSize = 12,
                    Text = "Main Route Direction: Up (Vertical)",
                };
            }

            // The image is added with no Canvas.SetLeft/SetTop, so it sits at the canvas origin.
            // At 180 high, it is cut off by the 108 clip height set at the end.
            Image flowDirectionImage = new Image
            {
                Source = new BitmapImage(new Uri(directionImageString)),
                Width = 180,
                Height = 180
            };
            this.legendCanvas.Children.Add(flowDirectionImage);

            this.legendCanvas.Children.Add(directionMessage);
            Canvas.SetLeft(directionMessage, left);
            Canvas.SetTop(directionMessage, labelY);

            Image arrowLegendMain = new Image
            {
                Source = new BitmapImage(new Uri("pack://application:,,,/Images/TD_main_arrow.png")),
                Width = 30,
                Height = 13
            };
            this.legendCanvas.Children.Add(arrowLegendMain);
            Canvas.SetLeft(arrowLegendMain, left);
            Canvas.SetTop(arrowLegendMain, arrowY);

            TextBlock routeLegendLabelMain = new TextBlock
            {
                FontSize = 12,
                Text = "Main Route",
            };
            this.legendCanvas.Children.Add(routeLegendLabelMain);
            Canvas.SetLeft(routeLegendLabelMain, left + between);
            Canvas.SetTop(routeLegendLabelMain, arrowY);

            Image arrowLegendReverse = new Image
            {
                Source = new BitmapImage(new Uri("pack://application:,,,/Images/TD_reverse_arrow.png")),
                Width = 30,
                Height = 9
            };
            this.legendCanvas.Children.Add(arrowLegendReverse);
            Canvas.SetLeft(arrowLegendReverse, left);
            Canvas.SetTop(arrowLegendReverse, arrowReverseY);

            TextBlock routeLegendLabelReverse = new TextBlock
            {
                FontSize = 12,
                Text = "Reverse Route",
            };
            this.legendCanvas.Children.Add(routeLegendLabelReverse);
            Canvas.SetLeft(routeLegendLabelReverse, left + between);
            Canvas.SetTop(routeLegendLabelReverse, arrowReverseY);

            // For these directions, show the direction warning
            if (Route.Time_distance_direction == 2 || Route.Time_distance_direction == 3)
            {
                // The warning is placed at top 0 with no left, so it shares the top-left corner
                // with the direction image.
                TextBlock wawnig = new TextBlock
                {
                    Style = TryFindResource("styleSITextBlockNote") as Style,
                    Text = TryFindResource("dialogtextInteractiveOffsetsDirectionWarning") as String
                };
                this.legendCanvas.Children.Add(wawnig);
                Canvas.SetTop(wawnig, top);
            }

            // The fixed height together with ClipToBounds keeps the 180-high image and any long
            // warning text from spilling into the rows below.
            legendCanvas.Height = height;
            legendCanvas.ClipToBounds = true;
        }

        /// <summary>
        /// DoAcceptChanges: every window needs at least one of these.
        /// </summary>
        protected override void DoAcceptChanges()
        {
            // Offsets must be applied before CleanUp, which tears down the canvas state they are
            // read from.
            ioCanvas.ApplyOffsets();

            // Clean up the IOCanva and remove any output
            ioCanvas.CleanUp();

            // Any existing results were computed with the old offsets, so they are removed whether
            // or not the network is reprocessed.
            Route.Network.RemoveOutput(true, true);

            if (_isProcessButtonClicked)
            {
                // Recalculate the network

                MainWindow main = Owner as MainWindow;

                // If the owner is not a MainWindow, the offsets are still applied, but no
                // recalculation starts.
                if (main != null)
                {
                    main.ApplicationStatus = 1;    // Processing
                    main.ProcessingEngine.ProcessNetwork(main, Route.Network);
                }
            }

            // Always do this so that we can add the IO Assignments to the output report
            Route.Network.OffsetsFromInteractiveOffsets = true;
            // The flag is set even when no processing was requested, so a later run still reports
            // the interactive offset assignments.
            base.DoAcceptChanges();
        }

        /// <summary>
        /// Clean up method for IOCanvas
        /// </summary>
        protected override void DoRejectChanges()
        {
            // Rejecting cleans up the canvas without calling ApplyOffsets, so the route keeps its
            // previous offsets.
            ioCanvas.CleanUp();

            base.DoRejectChanges();
        }

        /// <summary>
        /// Show the user the warning about interactive offsets.
        /// </summary>
        private void ShowWarning()
        {
            if (UserSettingsManager.UserOptions.Show_interactive_offsets_warning)
            {
                DoNotShowAgainMsgDialog msg = new(TryFindResource("msgboxtextInteractiveOffsetsWarning") as String)
                {
                    Owner = Application.Current?.MainWindow,
                    ShowCancelButton = false,
                    ShowApplyButton = false,
                    ShowOKButton = true,
                    ShowYesButton = false,
                    ShowNoButton = false,
                    Title = TryFindResource("msgboxtitleInteractiveOffsetsWarning") as String,
                    iconConfirm = { Source = SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Common/COMMON_Info 32.svg") }
                };

                msg.Height += 10;  // Ths is a hack because we always seem to need more height ...

                msg.ShowDialog();

                // The dialog's checkbox state becomes the stored option, so unticking it stops the
                // warning from appearing on later openings.
                UserSettingsManager.UserOptions.Show_interactive_offsets_warning = msg.ShowConfirmationMsg;
            }
        }

        /// <summary>
        /// Called when a new item in the MC combo box is selected, which sets the SelectedMovementClass dependency property.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comboboxMovementClass_selectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (comboboxMovementClass.SelectedItem != null)
            {
                // This cast assumes that every combobox item is a boxed int. A null selection, as
                // happens when the items are cleared, is ignored.
                SelectedMovementClass = (int)comboboxMovementClass.SelectedItem;
            }
        }

        /// <summary>
        /// Handles the ValueChanged event for the SelectedMovementClass dependency property
        /// </summary>
        /// <param name="e"></param>
        private void OnSelectedMovementClassChanged(DependencyPropertyChangedEventArgs e)
        {
            // This callback is reached only after dialog_Loaded has created ioCanvas. An earlier
            // change of SelectedMovementClass would find ioCanvas null.
            ioCanvas.MCClass = (int)e.NewValue;
        }

        /// <summary>
        /// Dependency property for the selected movement class.
        /// </summary>
        public int SelectedMovementClass
        {
            get { return (int)GetValue(SelectedMovementClassProperty); }
            set { SetValue(SelectedMovementClassProperty, value); }
        }

        static RouteInteractiveOffsetsDialog()
        {
            // The callback casts the sender to this dialog type, which holds because the property
            // is registered with this class as its owner.
            SelectedMovementClassProperty = DependencyProperty.Register(
                "SelectedMovementClass",
                typeof(int),
                typeof(RouteInteractiveOffsetsDialog),
                new PropertyMetadata((s, e) => ((RouteInteractiveOffsetsDialog)s).OnSelectedMovementClassChanged(e)));
        }
    }
}

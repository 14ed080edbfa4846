/*
 * Builds a printable WPF flow-document report of the phases in a network CCG's selected sequences,
 * with one picture grid per phase. Refresh, a change to MovementClass and the changes-submitted
 * handler all start a background thread, which runs CreateDocumentContent on the UI dispatcher
 * under a wait cursor. CreateDocumentContent takes the selected sequences from the first network
 * site and adds two paragraphs for each one: an input message, then the phase pictures from
 * AddPhasesParagraph. AddPhasesParagraph groups the sites into rows with ClusterSitesHorizontally
 * and records every PhaseDisplay it creates in currentPhaseDisplays, whose bindings it clears on
 * its next call. The footnotes and legend cells are rebuilt on every pass.
 */
using System;
using System.Windows;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Threading;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Reports;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteCCGReportFragments
{
    public partial class AssignNetworkSiteCCGPhaseSequenceFlowDoc : BaseNetworkCCGFlowDocument
    {
        /// <summary>
        /// PhaseDisplays created by the latest AddPhasesParagraph call; each call clears their
        /// bindings and empties the list first, so after a full build it holds only the last
        /// sequence's displays.
        /// </summary>
        private List<PhaseDisplay> currentPhaseDisplays = new List<PhaseDisplay>();

        //--------------------------------------------------------------------------------
        public static DependencyProperty MovementClassProperty = DependencyProperty.Register("MovementClass", typeof(int), typeof(AssignNetworkSiteCCGPhaseSequenceFlowDoc), new PropertyMetadata((s, e) => ((AssignNetworkSiteCCGPhaseSequenceFlowDoc)s).OnMovementClassChanged(e)));

        /// <summary>
        /// Movement class code matched against each site's MC_class when a phase display is built;
        /// setting it triggers a rebuild through OnMovementClassChanged.
        /// </summary>
        public int MovementClass
        {
            get { return (int)GetValue(MovementClassProperty); }
            set { SetValue(MovementClassProperty, value); }
        }

        public AssignNetworkSiteCCGPhaseSequenceFlowDoc()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns at once: the build runs later on the UI thread, queued from a new background
        /// thread.
        /// </summary>
        public void Refresh()
        {
            CreateDocumentContentInBackground();
        }

        /// <summary>
        /// Adds nothing to the base handler and does not call Refresh.
        /// </summary>
        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.AssignSchemePropertyChanged(args);
        }

        private void OnMovementClassChanged(DependencyPropertyChangedEventArgs e)
        {
            Refresh();
        }

        /// <summary>
        /// Makes concurrent background builders take turns, so two rebuilds requested close
        /// together dispatch their builds one after the other.
        /// </summary>
        private object createDocumentContent_Lock = new object();
        /// <summary>
        /// Each call starts a new thread whose loop body runs once, ending at the break; the thread
        /// itself touches no UI objects.
        /// </summary>
        private void CreateDocumentContentInBackground()
        {
            new Thread(() =>
            {
                while (true)
                {
                    lock (createDocumentContent_Lock)
                    {
                        // The flow document elements belong to the UI thread, so the build is
                        // marshalled there with a synchronous Invoke at Render priority; the
                        // background thread blocks until the build finishes, and the lock is held
                        // all that time.
                        Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Render, () =>
                        {
                            try
                            {
                                // The finally block resets the cursor even when the build throws,
                                // so a failed build never leaves the wait cursor stuck.
                                Mouse.OverrideCursor = Cursors.Wait;
                                CreateDocumentContent();
                            }
                            finally
                            {
                                Mouse.OverrideCursor = null;
                            }
                        });
                    }

                    break;
                }
            })
            { Priority = ThreadPriority.Normal }.Start();
        }

        /// <summary>
        /// Rebuilds through the same background path as Refresh.
        /// </summary>
        private void NetworkCCG_ChangesSubmitted(object sender, EventArgs e)
        {
            CreateDocumentContentInBackground();
        }

        /// <summary>
        /// This version of the Create... routine assumes that all sites & arms have the same sequences
        /// </summary>
        protected override void CreateDocumentContent()
        {
            // With no network CCG or assign scheme the earlier content is left in place, but the
            // footnotes and legend below are still filled in.
            if (NetworkCCG != null && AssignScheme != null)
            {
                foreach (var networkSite in NetworkCCG.SortedNetworkSites)
                {
                    // Sites whose movement-control data is not yet initiated are reset before
                    // drawing, and initiated sites are left untouched.
                    if (networkSite.Site.IsMovControlDataInitiated == false)
                        networkSite.Site.ResetMovControlData();
                }

                // Removes the previous build's blocks so a rebuild replaces the content instead of
                // appending to it.
                sectionContainer.Blocks.Clear();

                // Sequences are taken from the first site only. With no network sites there are
                // none. Other sites are matched to them by Position.
                var sequences = NetworkCCG.SortedNetworkSites.Take(1).SelectMany(ns => ns.SortedSequences).Where(s => s.Is_selected);

                // For each sequence the message paragraph comes first, then the paragraph of phase
                // grids.
                foreach (var seq in sequences)
                {                  
                    var p1 = new Paragraph();
                    ReportCommon.AddInputSequenceMessageParagraph(seq, p1);
                    sectionContainer.Blocks.Add(p1);
                    
                    var p2 = new Paragraph();
                    AddPhasesParagraph(seq, p2);
                    sectionContainer.Blocks.Add(p2);                    
                }
            }
            populateFootnotes();
            populateLegendImages();
        }

        /// <summary>
        /// Adds one bordered grid to para for each phase index of seq; a sequence with 3 phases
        /// gives 3 grids. In every grid, row 0 holds the labels and each site cluster gets its own
        /// row beneath. Each site contributes the phase at the same index from its own sequence
        /// that has seq's Position.
        /// </summary>
        private void AddPhasesParagraph(Sequence seq, Paragraph para)
        {
            // Caps the Viewbox around each PhaseDisplay at 200 units inside a 221 by 221 cell,
            // leaving a margin around the picture.
            double iconSize = 200d;
            var visibilityConverter = new BooleanToVisibilityConverter();
            var otherPhases = 0;
            var phasesStringFormat = (string)(TryFindResource("reportPhasingSummaryPhaseNameStringFormat"));

            // Bindings on the previous displays are cleared before the references are dropped.
            currentPhaseDisplays.ForEach(p => BindingOperations.ClearAllBindings(p));
            currentPhaseDisplays.Clear();
            para.Inlines.Clear();

            // Works as a for loop over phase indices; otherPhases is the index, and the phase
            // count is re-read on each pass.
            while (true)
            {
                if (otherPhases < seq.SortedPhases.Count())
                {
                    // The first dictionary is keyed by cluster row; the second is keyed by column
                    // position, which restarts at 0 for each cluster, so column 0 of every row
                    // shares one list.
                    var phaseArmDictionaries = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<PhaseDisplay>>();
                    var phaseArmIncludedDictionaries = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<PhaseDisplay>>();

                    // An empty run and a line break put each phase grid on its own line.
                    para.Inlines.Add(createRun(""));
                    para.Inlines.Add(new LineBreak());
                    var networkGrid = new Grid() { Margin = new Thickness(5, 5, 5, 5) };
                    networkGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
                    
                    var rowBaseIndex = 0;
                    var maxArmCount = 0;
                    var networkSiteIndex = 0;

                    // Clusters are enumerated lazily and recomputed for every phase index. With
                    // fewer than two sites there are none, so the grid gets no rows of pictures
                    // and a width of 0.
                    foreach (var cluster in ClusterSitesHorizontally(NetworkCCG.SortedNetworkSites, 3))
                    {
                        networkSiteIndex = 0;
                        // The keys stay unique because rowBaseIndex advances once per cluster.
                        phaseArmDictionaries.Add(rowBaseIndex, new System.Collections.Generic.List<PhaseDisplay>());
                        // Adds one row per cluster, so the grid ends with the cluster count plus
                        // one rows.
                        networkGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });

                        var clusterRowGrid = new Grid() { Margin = new Thickness(0d, 0d, 0d, 0d) };
                        clusterRowGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });
                        foreach (var networkSite in cluster)
                        {
                            // A site with no sequence at this Position for this network CCG gets
                            // no column and does not advance networkSiteIndex, so the sites after
                            // it move left.
                            if (!networkSite.Site.Sequences.Any(s => s.Position == seq.Position && s.NetworkCCG == NetworkCCG))
                                continue;

                            // One column per network site
                            clusterRowGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Auto });

                            // FirstOrDefault cannot return null here because of the check above.
                            // ElementAt throws if this site's sequence has fewer phases than seq.
                            Phase phase = networkSite.Site.Sequences.FirstOrDefault(s => s.Position == seq.Position && s.NetworkCCG == NetworkCCG).SortedPhases.ElementAt(otherPhases);

                            // Defaults to All. With MovementClass 2 and included classes with
                            // codes 0 and 2, the class coded 2 is used; if no class matches, All
                            // stays.
                            Movement_class movementClass = Movement_class.All;

                            var inclMoveClsList = networkSite.Site.IncludedMovementClassesWithAllMC.Where(c => c.MC_class == MovementClass);

                            if (inclMoveClsList.Any())
                                movementClass = inclMoveClsList.First();
                            
                            // Assign "PhaseDisplay"
                            var phaseDisplay = new PhaseDisplay { Phase = phase, MovementClass = movementClass, Site = networkSite.Site };
                            phaseArmDictionaries[rowBaseIndex].Add(phaseDisplay);

                            if (!phaseArmIncludedDictionaries.ContainsKey(networkSiteIndex))
                                phaseArmIncludedDictionaries.Add(networkSiteIndex, new System.Collections.Generic.List<PhaseDisplay>());

                            phaseArmIncludedDictionaries[networkSiteIndex].Add(phaseDisplay);
                            phaseDisplay.Site = networkSite.Site;
                            phaseDisplay.MovementClass = movementClass;
                            // Kept so the next call can clear this display's bindings.
                            currentPhaseDisplays.Add(phaseDisplay);

                            // TryFindResource returns null when the format resource is missing,
                            // and string.Format then throws.
                            var phaseName = new TextBlock()
                                            {
                                                Text = string.Format((string)TryFindResource("reportPhaseNameForSequenceDisplayStringFormat"), phase.Name),
                                                FontFamily = new FontFamily("Arial"),
                                                FontSize = 10,
                                                Height = 12,
                                                Foreground = Brushes.Black,
                                                FontWeight = FontWeights.Bold
                                            };

                            // Despite the variable names, the text "VAR" is bound to Is_variable,
                            // and the text "REF" below is bound to IsReferencePhase.
                            var ReferencePhaseIndicator = new TextBlock()
                                                        {
                                                            Text = "VAR",
                                                            FontFamily = new FontFamily("Arial"),
                                                            FontSize = 10,
                                                            Height = 12,
                                                            Foreground = Brushes.Black,
                                                            FontWeight = FontWeights.Bold,
                                                            HorizontalAlignment = HorizontalAlignment.Right,
                                                            Margin = new Thickness(0, 0, 10, 0)
                                                        };

                            // BooleanToVisibilityConverter maps true to Visible and false to
                            // Collapsed, so the tag takes no space when the flag is off.
                            ReferencePhaseIndicator.SetBinding(UIElement.VisibilityProperty, new Binding("Is_variable") { Source = phase, Converter = visibilityConverter });

                            var VariablePhaseIndicator = new TextBlock()
                                                        {
                                                            Text = "REF",
                                                            FontFamily = new FontFamily("Arial"),
                                                            FontSize = 10,
                                                            Height = 12,
                                                            Foreground = Brushes.Black,
                                                            FontWeight = FontWeights.Bold,
                                                            HorizontalAlignment = HorizontalAlignment.Right,
                                                            Margin = new Thickness(0, 0, 10, 0)
                                                        };

                            VariablePhaseIndicator.SetBinding(UIElement.VisibilityProperty, new Binding("IsReferencePhase") { Source = phase, Converter = visibilityConverter });

                            // Only the first site of the first cluster shows the labels
                            if (rowBaseIndex > 0 || networkSiteIndex > 0)
                            {
                                phaseName.Visibility = Visibility.Hidden;
                                ReferencePhaseIndicator.Visibility = Visibility.Hidden;
                                VariablePhaseIndicator.Visibility = Visibility.Hidden;
                            }

                            Border paDisplayWrapper = new Border()
                                                    {
                                                        Child = new Viewbox() { Child = phaseDisplay, MaxHeight = iconSize, MaxWidth = iconSize },
                                                        BorderThickness = new Thickness(0),
                                                        BorderBrush = Brushes.DimGray,
                                                        Background = new SolidColorBrush(Color.FromRgb(245, 246, 251)),
                                                        Width = 221d,
                                                        Height = 221d
                                                    };

                            Grid.SetRow(phaseName, 0);
                            Grid.SetRow(ReferencePhaseIndicator, 0);
                            Grid.SetRow(VariablePhaseIndicator, 0);
                            Grid.SetColumnSpan(phaseName, cluster.Count());
                            Grid.SetColumnSpan(ReferencePhaseIndicator, cluster.Count());
                            Grid.SetColumnSpan(VariablePhaseIndicator, cluster.Count());

                            Grid.SetRow(paDisplayWrapper, rowBaseIndex);
                            // The column counts only the drawn sites in this cluster.
                            Grid.SetColumn(paDisplayWrapper, networkSiteIndex);
                            clusterRowGrid.Children.Add(paDisplayWrapper);

                            networkGrid.Children.Add(phaseName);
                            networkGrid.Children.Add(ReferencePhaseIndicator);
                            networkGrid.Children.Add(VariablePhaseIndicator);

                            networkSiteIndex++;
                            // cluster.Count() also counts sites skipped above, so the width allows
                            // for every site in the widest cluster.
                            maxArmCount = Math.Max(maxArmCount, cluster.Count());
                        }

                        // Offset by one because row 0 of the network grid holds the labels.
                        Grid.SetRow(clusterRowGrid, rowBaseIndex + 1);
                        networkGrid.Children.Add(clusterRowGrid);
                        rowBaseIndex++;
                    }

                    // Size follows the 221-unit cells: clusters of 2 and 3 sites give a width of
                    // 221 × 3 = 663 and a height of 40 + 221 × 2 = 482.
                    Border networkWrapper = new Border()
                                            {
                                                Child = networkGrid,
                                                BorderThickness = new Thickness(0.5),
                                                BorderBrush = Brushes.DimGray,
                                                Background = new SolidColorBrush(Color.FromRgb(245, 246, 251)),
                                                Width = 221 * maxArmCount,
                                                Height = 40 + (221 * rowBaseIndex)
                                            };

                    // The copy size equals the wrapper size, and the copy source is twice the
                    // wrapper in each dimension.
                    var iui = new BitmappableInlineUIContainer(networkWrapper)
                                {
                                    PreferredCopyMaxWidth = networkWrapper.Width,
                                    PreferredCopyMaxHeight = networkWrapper.Height,
                                    PreferredCopySourceWidth = networkWrapper.Width * 2d,
                                    PreferredCopySourceHeight = networkWrapper.Height * 2d,
                                    PreferredCopyWidth = networkWrapper.Width,
                                    PreferredCopyHeight = networkWrapper.Height
                                };

                    para.Inlines.Add(iui);

                    otherPhases++;
                }
                else
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Splits sites into horizontal bands by LayoutY, making at most maxClusters bands when gap
        /// sizes differ, and orders each band by LayoutX. With Y values 0, 100, 500, 600 and 1000
        /// the gaps are 100, 400, 100 and 400, so the bands are {0, 100}, {500, 600} and {1000}.
        /// </summary>
        private IEnumerable<IEnumerable<NetworkSite>> ClusterSitesHorizontally(IEnumerable<NetworkSite> networkSites, int maxClusters)
        {
            double[] largestGaps;

            // Fewer than two sites yield no clusters at all, not a single one.
            if (networkSites.Count() >= 2)
            {
                var msgBars = networkSites.OrderBy(ns => ns.LayoutY)
                                          .ToArray();

                // Build an array of gaps between consecutive sites
                var gaps = new double[msgBars.Length - 1];
                for (int i = 0; i < msgBars.Length - 1; i++)
                {
                    // Gap i lies between sorted sites i and i+1.
                    gaps[i] = msgBars[i + 1].LayoutY - msgBars[i].LayoutY;
                }

                // Identify the sizable ( > 240) gaps, largest first
                largestGaps = gaps.Where(g => g > 240)
                                  .OrderByDescending(g => g)
                                  .Take(maxClusters - 1) // Number of clusters is this plus one, eg 3 clusters has two gaps
                                  .ToArray();

                // Split points are matched by gap value, so a gap equal in size to a chosen one
                // also splits, and ties can give more than maxClusters bands.
                var slices = gaps.Select((g, i) => new { g, i })
                                 .Where(gi => largestGaps.Contains(gi.g))
                                 .Select(gi => gi.i)
                                 .ToArray();

                int sliceStart = 0;
                int sliceIndex = 0;

                while (sliceIndex < slices.Count())
                {
                    // A split at gap i ends the band after site i, so the band holds sites up to
                    // index i.
                    int sliceEnd = slices[sliceIndex] + 1;

                    yield return msgBars.Skip(sliceStart)
                                        .Take(sliceEnd - sliceStart)
                                        .OrderBy(c => c.LayoutX);

                    sliceStart = sliceEnd;
                    sliceIndex++;
                }

                // Sites after the last split form the final band; with no gap over 240, every site
                // falls in this one band.
                yield return msgBars.Skip(sliceStart).OrderBy(c => c.LayoutX);

            }
            else
            {
                yield break;
            }
        }

        /// <summary>
        /// Clears the footnote paragraph first, so repeated builds do not duplicate the REF and VAR
        /// lines.
        /// </summary>
        private void populateFootnotes()
        {
            int numFootnotes = 17;

            footnoteParagraph.Inlines.Clear(); 
            footnoteParagraph.Inlines.Add(new Run("REF: Reference Phase"));
            footnoteParagraph.Inlines.Add(new LineBreak());
            footnoteParagraph.Inlines.Add(new Run("VAR: Variable Phase"));
        }

        /// <summary>
        /// Fills each legend cell with an east-bound through arrow in a resource brush, and uses
        /// the running flag to pick the arrow's running state. Brushes missing from the resources
        /// come back as null, because TryFindResource returns null and the cast passes it through.
        /// </summary>
        public void populateLegendImages()
        {
            int imageCount = 10;

            PopulateLegendCellWithArrow(cellLegendImageNormalMov, (Brush)(TryFindResource("brushPhaseRunning")), true);
            PopulateLegendCellWithArrow(cellLegendImageOpposed, (Brush)(TryFindResource("brushPhaseRunningOpposed")), true);
            PopulateLegendCellWithArrow(cellLegendImageSlipLaneMovement, (Brush)(TryFindResource("brushMovementVehicleSlip")), true);
            PopulateLegendCellWithArrow(cellLegendImageOpposedSlipLane, (Brush)(TryFindResource("brushMovementVehicleSlipOpposed")), true);
            PopulateLegendCellWithArrow(cellLegendImageStoppedMov, (Brush)(TryFindResource("brushPhaseNotRunning")), false);
            PopulateLegendCellWithArrow(cellLegendImageTurnOnRed, (Brush)(TryFindResource("brushPhaseNotRunningTurnOnRed")), false);
            PopulateLegendCellWithArrow(cellLegendImageOtherMovRunning, (Brush)(TryFindResource("brushPhaseOtherMCRunning")), true);
            PopulateLegendCellWithArrow(cellLegendImageOtherMovStopped, (Brush)(TryFindResource("brushPhaseNotEnabled")), false);
            PopulateLegendCellWithArrow(cellLegendImageNotAllMCRunning, (Brush)(TryFindResource("brushPhaseNotAllRunning")), true);
            PopulateLegendCellWithArrow(cellLegendImageContinuousMovement, (Brush)(TryFindResource("brushMovementVehicleContinuous")), true);
            // PopulateLegendCellWithArrow returns the arrow, so the white undetected-movement
            // arrow can be given its drop shadow after it is placed.
            PopulateLegendCellWithArrow(cellLegendImageUndetectedMov, Brushes.White, true)
               .ApplyFakeDropShadow();

            // The phase-transition legend entry is a 10 by 10 red circle outlined with the
            // unselected-element brush.
            var phaseTransCircle = new System.Windows.Shapes.Ellipse()
            {
                Stroke = TryFindResource("brushUnSelectedElement") as Brush,
                Fill = Brushes.Red,
                Width = 10,
                Height = 10
            };

            PopulateLegendCell(cellLegendImagePhaseTransApplied, phaseTransCircle);
        }

        /// <summary>
        /// Builds a non-selectable arrow at scale 0.85, places it in the cell, and returns it for
        /// further styling.
        /// </summary>
        private Arrow PopulateLegendCellWithArrow(TableCell cell, Brush brushFill, bool running)
        {
            var arrow = new Arrow()
            {
                UnselectedBrush = brushFill,
                Orientation = AlroVex.SI.Resources.enumSILegOrientations.EB,
                LocalDestination = AlroVex.SI.Resources.enumSILocalTurns.Through,
                IsSelectable = false,
                IsRunning = running,
                Scale = 0.85d
            };

            PopulateLegendArrowCell(cell, arrow);
            return arrow;
        }

        /// <summary>
        /// Replaces the cell's content with the arrow, right-aligned.
        /// </summary>
        private void PopulateLegendArrowCell(TableCell cell, Arrow element)
        {
            cell.Blocks.Clear();

            // Sized from the arrow's length and head width, plus 2 for the 1-unit padding on each
            // side.
            var wrapper = new Border()
            {
                Width = element.ArrowLength + 2,
                Height = element.ArrowHeadWidth + 2,
                Padding = new Thickness(1), // A bit of spacing so that things don't touch
                Background = Brushes.Transparent,
                Child = element
            };

            // The copy size matches the wrapper, and the copy source is double the wrapper size.
            var item = new Paragraph(new BitmappableInlineUIContainer(wrapper)
            {
                BaselineAlignment = BaselineAlignment.Center,
                PreferredCopyMaxWidth = wrapper.Width,
                PreferredCopyMaxHeight = wrapper.Height,
                PreferredCopyWidth = wrapper.Width,
                PreferredCopyHeight = wrapper.Height,
                PreferredCopySourceWidth = wrapper.Width * 2,
                PreferredCopySourceHeight = wrapper.Height * 2,
            })
            {
                TextAlignment = TextAlignment.Right,
            };

            item.Inlines.Add(new Run(""));

            cell.Blocks.Add(item);
        }

        private void PopulateLegendCell(TableCell cell, FrameworkElement element)
        {
            cell.Blocks.Clear();

            // The border is 2 larger than the element, which fits the padding of 1 on each side.
            var border = new Border()
            {
                Width = element.Width + 2,
                Height = element.Height + 2,
                Padding = new Thickness(1),
                Background = Brushes.Transparent,
                Child = element
            };

            // A 10 by 10 circle gives a 12 by 12 border, a copy size of 12 by 12 and a copy source
            // of 24 by 24.
            var item = new Paragraph(new BitmappableInlineUIContainer(border)
            {
                BaselineAlignment = BaselineAlignment.Center,
                PreferredCopyMaxWidth = border.Width,
                PreferredCopyMaxHeight = border.Height,
                PreferredCopyWidth = border.Width,
                PreferredCopyHeight = border.Height,
                PreferredCopySourceWidth = border.Width * 2,
                PreferredCopySourceHeight = border.Height * 2,
            })
            {
                TextAlignment = TextAlignment.Center,
            };

            item.Inlines.Add(new Run(""));
            cell.Blocks.Add(item);
        }

        private Run createRun(string text)
        {
            return new Run(text);
        }
    }
}

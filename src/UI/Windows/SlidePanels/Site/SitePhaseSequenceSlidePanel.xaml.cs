/*
 * Shows each phase of the site's sequence being edited as a card in `container`, and rebuilds
 * every card whenever the phase list, movement class, edit mode or selection changes. Refresh is
 * the single rebuild path. It clears bindings on the old cards, empties `container`, then builds
 * one bordered grid per phase: a name header, VAR and REF markers, and either an editable
 * PhaseEditor or a read-only PhaseDisplay. Each card's Tag holds its editor or display, so
 * UpdateOpposed and the next Refresh can find them without rebuilding.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Controls;

using ZoomAndPan;

using AlroVex.SI.UI.Controls;

using AlroVex.SI.Data;

namespace AlroVex.SI.UI.Windows.SlidePanels.Site {
    /// <summary>
    /// Interaction logic for SitePhaseSequenceSlidePanel.xaml
    /// </summary>
    public partial class SitePhaseSequenceSlidePanel : SiteBasedSlidePanel {
        /// <summary>
        /// Filled by the binding set in the constructor; every value change, including to null,
        /// goes through OnPhasesPropertyChanged into Refresh.
        /// </summary>
        public static readonly DependencyProperty PhasesProperty = DependencyProperty.Register(
            "Phases",
            typeof(IEnumerable<Phase>),
            typeof(SitePhaseSequenceSlidePanel),
            new PropertyMetadata(null, (s, e) => ((SitePhaseSequenceSlidePanel)s).OnPhasesPropertyChanged(e)));

        public SitePhaseSequenceSlidePanel() {
            // The Phases binding is attached only after InitializeComponent, so a change callback
            // fired by it reaches Refresh after the panel's XAML content has loaded.
            InitializeComponent();
            // The phases drawn are those of the site's sequence being edited.
            SetBinding(PhasesProperty, new Binding("Site.SelectedSequenceForEditing.SortedPhases") { Source = this });
        }

        public IEnumerable<Phase> Phases {
            get => (IEnumerable<Phase>)GetValue(PhasesProperty);
            set => SetValue(PhasesProperty, value);
        }

        protected virtual void OnPhasesPropertyChanged(DependencyPropertyChangedEventArgs e) => Refresh(); 

        /// <summary>
        /// Refresh does nothing while the panel is unselected, so selecting it must rebuild to pick
        /// up changes made meanwhile.
        /// </summary>
        protected override void OnSelected(RoutedEventArgs e) {
            base.OnSelected(e);
            Refresh();
        }

        /// <summary>
        /// Switching edit mode swaps every card between a PhaseEditor and a PhaseDisplay, so a full
        /// rebuild is needed.
        /// </summary>
        protected override void OnIsEditingChanged(DependencyPropertyChangedEventArgs e) => Refresh();

        #region Movement class support

        /// <summary>
        /// No default is given, so the value starts as null; Refresh falls back to
        /// Movement_class.All for editors but passes null as it stands to displays.
        /// </summary>
        public static readonly DependencyProperty MovementClassProperty = DependencyProperty.Register(
            "MovementClass",
            typeof(Movement_class),
            typeof(SitePhaseSequenceSlidePanel),
            new PropertyMetadata((s, e) => ((SitePhaseSequenceSlidePanel)s).OnMovementClassChanged(e)));

        public Movement_class MovementClass {
            get => (Movement_class)GetValue(MovementClassProperty);
            set => SetValue(MovementClassProperty, value);
        }

        private void OnMovementClassChanged(DependencyPropertyChangedEventArgs e) => Refresh();

        #endregion

        /// <summary>
        /// Finds cards through their Tag, which only Refresh sets, and updates each one in place
        /// instead of rebuilding.
        /// </summary>
        public void UpdateOpposed() {
            foreach(var di in container.Children.OfType<FrameworkElement>().Select(fe => fe.Tag).OfType<PhaseDisplay>())
                di.UpdateOpposed();

            foreach(var ed in container.Children.OfType<FrameworkElement>().Select(fe => fe.Tag).OfType<PhaseEditor>())
                ed.UpdateOpposed();
        }

        public override void Refresh() {
            if(!IsSelected) {
                return;
            }

            // Clears bindings on the old children, including their Site binding to this panel,
            // before they are dropped, so discarded cards stop tracking Site.
            foreach(var display in container.Children.OfType<FrameworkElement>().Select(fe => fe.Tag).OfType<PhaseDisplay>())
                BindingOperations.ClearAllBindings(display);

            foreach(var editor in container.Children.OfType<FrameworkElement>().Select(fe => fe.Tag).OfType<PhaseEditor>())
                BindingOperations.ClearAllBindings(editor);

            // Clearing happens before the null checks, so a null Site or Phases leaves an empty
            // panel rather than stale cards.
            container.Children.Clear();

            if(Site == null) {
                return;
            }

            if(Phases == null) {
                return;
            }

            var converter = new BooleanToVisibilityConverter();

            var n = 0;

            foreach(var phase in Phases) {
                n++;

                PhaseEditor phaseEditorToAdd = null;
                PhaseDisplay phaseDisplayToAdd = null;

                // Exactly one of the two locals is set on each pass, and the Viewbox child and
                // border Tag below pick whichever one it is.
                if(IsEditing) {
                    // A null MovementClass uses the MC_class of Movement_class.All.
                    phaseEditorToAdd = new PhaseEditor() {
                        Site = Site,
                        CurrentPhase = phase,
                        MCClass = (MovementClass ?? Movement_class.All).MC_class
                    };

                    // Site is assigned directly and also bound, so the card keeps following the
                    // panel's Site after it is built.
                    phaseEditorToAdd.SetBinding(PhaseEditor.SiteProperty, new Binding() {
                        Path = new PropertyPath("Site"),
                        Source = this
                    });
                }
                else {
                    phaseDisplayToAdd = new PhaseDisplay() {
                        Phase = phase,
                        MovementClass = MovementClass
                    };

                    phaseDisplayToAdd.SetBinding(PhaseDisplay.SiteProperty, new Binding() {
                        Path = new PropertyPath("Site"),
                        Source = this
                    });
                }

                var text = new TextBlock() {
                    FontFamily = new FontFamily("Arial"),
                    FontSize = 12,
                    Height = 12,
                    Foreground = Brushes.Black,
                    FontWeight = FontWeights.Bold,
                };

                // FindResource throws if the format resource cannot be found up the resource tree,
                // which would abort the whole rebuild.
                text.SetBinding(TextBlock.TextProperty, new Binding() {
                    Path = new PropertyPath("Name"),
                    Source = phase,
                    StringFormat = (string)FindResource("reportPhaseNameForSequenceDisplayStringFormat")
                });

                var varText = new TextBlock() {
                    Text = "VAR",
                    FontFamily = new FontFamily("Arial"),
                    FontSize = 12,
                    Height = 12,
                    Foreground = Brushes.Black,
                    FontWeight = FontWeights.Bold,
                    HorizontalAlignment = HorizontalAlignment.Right,
                    Margin = new Thickness(0, 0, 10, 0),
                };

                // BooleanToVisibilityConverter maps false to Collapsed, so VAR takes no space
                // unless Is_variable is true; REF below works the same way with IsReferencePhase.
                varText.SetBinding(TextBlock.VisibilityProperty, new Binding() {
                    Path = new PropertyPath("Is_variable"),
                    Source = phase,
                    Converter = converter
                });

                var refText = new TextBlock() {
                    Text = "REF",
                    FontFamily = new FontFamily("Arial"),
                    FontSize = 12,
                    Height = 12,
                    Foreground = Brushes.Black,
                    FontWeight = FontWeights.Bold,
                    HorizontalAlignment = HorizontalAlignment.Right,
                    Margin = new Thickness(0, 0, 10, 0),
                };

                refText.SetBinding(TextBlock.VisibilityProperty, new Binding() {
                    Path = new PropertyPath("IsReferencePhase"),
                    Source = phase,
                    Converter = converter
                });

                // Scales the editor or display to fit within 200 by 200 inside the fixed-size
                // card.
                var viborTb = new Viewbox() {
                    MaxHeight = 200,
                    MaxWidth = 200,
                    Child = (UIElement)phaseEditorToAdd ?? phaseDisplayToAdd
                };

                var phaseGrid = new Grid() {
                    Margin = new Thickness(5, 5, 5, 5)
                };

                // Row 0 sizes to the header texts and row 1 takes the remaining height for the
                // Viewbox.
                phaseGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                phaseGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

                Grid.SetRow(text, 0);
                Grid.SetRow(varText, 0);
                Grid.SetRow(refText, 0);
                Grid.SetRow(viborTb, 1);

                phaseGrid.Children.Add(text);
                phaseGrid.Children.Add(varText);
                phaseGrid.Children.Add(refText);
                phaseGrid.Children.Add(viborTb);

                var border = new Border() {
                    BorderThickness = new Thickness(.5),
                    BorderBrush = Brushes.DimGray,
                    Child = phaseGrid,
                    Background = new LinearGradientBrush(Color.FromRgb(245, 246, 251), Colors.White, 90),

                    // Arbitrary width because the phase editor doesn't initially expand to the size having the radiobutton or dropdown menus.
                    Width = 211,
                    Height= 221,
                    Tag = phaseEditorToAdd ?? (object)phaseDisplayToAdd
                };

                // Layout is forced before the card joins `container`: Measure against 1000 by
                // 1000, then Arrange at the Viewbox's desired size, which its max values cap at
                // 200 by 200.
                border.Measure(new Size(1000, 1000));

                border.Arrange(new Rect(0, 0, viborTb.DesiredSize.Width, viborTb.DesiredSize.Height));

                border.UpdateLayout();

                // Cards are appended in the order Phases yields them.
                container.Children.Add(border);
            }
        }
    }
}

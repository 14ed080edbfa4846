/*
 * Builds a WPF flow-document report fragment that shows an assign scheme's network drawn only with
 * the routes flagged as possible fixed routes. When a non-null AssignScheme is set,
 * CreateDocumentContent runs PopulateLayoutDisplay, which disposes any previous layout and builds
 * a new NetworkLayout. It then binds the layout's route display options to user settings, attaches
 * site and zone context menus, widens the page to fit, and places the layout in sectionContainer
 * as a bitmappable block. The single _networkLayout field is shared by population and
 * DisposeNetworkLayout, so each rebuild replaces the one before it. The protected helpers build
 * table cells and legend images by laying out an element and rendering it to a bitmap.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout.Network;
using AlroVex.SI.Graphics.Layout.Site;
using AlroVex.SI.Graphics.Layout.Zone;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.ReportFragments.AssignReportFragments
{
   public partial class AssignInputFixedPathsFlowDoc
   {
      #region Fields

      /// <summary>
      /// The one layout currently shown in the document; it is replaced on every population and
      /// cleared by DisposeNetworkLayout.
      /// </summary>
      private
            NetworkLayout
                  _networkLayout;
            
      #endregion
      /// <summary>
      /// Runs once for the type, before first use, so every instance shares the one converter
      /// created here.
      /// </summary>
      static AssignInputFixedPathsFlowDoc ()
         {
         siteImageConverter = new SitetypeToImageSourceConverter();
         }


      /// <summary>
      /// Read-only view of the current layout; it is null before the first population and after
      /// DisposeNetworkLayout.
      /// </summary>
      public
            NetworkLayout
                  NetworkLayout
            {
            get
               {
               return _networkLayout;
               }
            }


      private
            static
            SitetypeToImageSourceConverter
                  siteImageConverter;

      /// <summary>
      /// Registered without metadata, so the default is 0 and no change callback exists; setting
      /// MCClass later does not reach an existing layout until the document is rebuilt.
      /// </summary>
      public
            static
            readonly
            DependencyProperty
                  MCClassProperty
                  =
                  DependencyProperty.Register
                        (
                        nameof(MCClass),typeof(Int32),typeof(AssignInputFixedPathsFlowDoc)
                        );

      /// <summary>
      /// Copied onto the NetworkLayout only at build time in PopulateLayoutDisplay.
      /// </summary>
      public
            Int32
                  MCClass
            {
            get
               {
               return (Int32)GetValue(MCClassProperty);
               }

            set
               {
               SetValue(MCClassProperty,value);
               }
            }
         
      /// <summary>
      /// Registered without metadata, so the value is null until something assigns it.
      /// </summary>
      public
            static
            readonly
            DependencyProperty
                  MCClassesProperty
                  =
                  DependencyProperty.Register
                        (
                        nameof(MCClasses),
                        typeof(IEnumerable<Int32>),
                        typeof(AssignInputFixedPathsFlowDoc)
                        );

      public
            IEnumerable<Int32>
                  MCClasses
            {
            get
               {
               return (IEnumerable<Int32>)GetValue(MCClassesProperty);
               }

            set
               {
               SetValue(MCClassesProperty,value);
               }
            }      
      #region Constructors and initialisation
      public
            AssignInputFixedPathsFlowDoc
                  ()
         {
         InitializeComponent();
         }
      #endregion

      /// <summary>
      /// The base handler runs first; the document is rebuilt only when the new scheme is non-null,
      /// so clearing the scheme leaves the last content in place.
      /// </summary>
      protected
            override
            void
                  AssignSchemePropertyChanged
                        (
                        DependencyPropertyChangedEventArgs
                              args
                        )
         {
         base.AssignSchemePropertyChanged(args);

         if (AssignScheme != null)
            {
            CreateDocumentContent();
            }
         }


      /// <summary>
      /// Can be called repeatedly; a second call finds the field null and does nothing.
      /// </summary>
      public
            void
                  DisposeNetworkLayout
                        (
                        )
         {
         if (_networkLayout != null)
            {
         /* the parentage of networklayout may not have been reset properly
          * the next time this report is rendered it will attempt to add the
          * existing networklayout control to the visual tree which is not 
          * allowed if it already has a parent
          */
            try
               {
               _networkLayout.Dispose();
               }
            catch
               {
               /* safety catch in case the mainwindow has been closed before the last 
                * report has been processed */
               }
            finally
               {            
               // Runs even when Dispose throws, so the next population always starts from a fresh
               // layout rather than the old one.
               _networkLayout = null;
               }
            }
         }
         

      /// <summary>
      /// The new thread only hands the work back to the application dispatcher at Render priority,
      /// so CreateDocumentContent itself still runs on the UI thread. The synchronous Invoke keeps
      /// the helper thread blocked until the build finishes.
      /// </summary>
      private
            void
                  CreateDocumentContentInBackground
                        (
                        )
         {
         Thread
               getNetworkLayoutThread
                     =
                     new Thread
                           (
                           new
                                 ThreadStart
                                 (
                                 delegate
                                       {
                                       Application.Current.
                                             Dispatcher.
                                             Invoke
                                                   (
                                                   DispatcherPriority.Render,
                                                   new
                                                         Action
                                                         (
                                                         delegate
                                                            {
                                                            try
                                                               {
                                                               // The wait cursor covers the whole rebuild, and the
                                                               // finally block restores the default cursor even if
                                                               // the build throws.
                                                               Mouse.OverrideCursor =
                                                                     Cursors.Wait;
                                                               CreateDocumentContent
                                                                     (
                                                                     );
                                                               }
                                                            finally
                                                               {
                                                               Mouse.OverrideCursor =
                                                                     null;
                                                               }
                                                            }
                                                         )
                                                   );
                                       }
                                 )
                           );

         getNetworkLayoutThread.Priority = ThreadPriority.Normal;
         getNetworkLayoutThread.Start
               (
               );
         }
         

      /// <summary>
      /// All content creation for this fragment goes through the layout display; no other sections
      /// are built here.
      /// </summary>
      protected
            override
            void
                  CreateDocumentContent
                        (
                        )
         {
         PopulateLayoutDisplay(
               );
         }

      
      /// <summary>
      /// Needs AssignScheme and its Network to be non-null, since both are used directly below. The
      /// order matters: any previous layout is disposed before the new one is created.
      /// </summary>
      private
            void
                  PopulateLayoutDisplay
                        (
                        )
         {
         AssignSchemeDemandScenario
                  demandScenario =
                        AssignScheme?.SortedSchemeDemandScenarios?.
                              FirstOrDefault
                              (
                              s =>
                                    s.Analyse
                              );

         AssignSchemeVolumeSet
                  volumeSet =
                        demandScenario?.SortedSchemeVolumeSets.
                              FirstOrDefault
                              (
                              );

         // Releases the old layout before a new one is assigned, so the field never holds two
         // layouts at once.
         DisposeNetworkLayout(
               );

         // The style and three flags are fixed for assign reports. The object initializer hands
         // the current scheme to the layout.
         _networkLayout =
               new
                     NetworkLayout
                           (
                           NetworkLayoutStyle.Assign,
                           true,
                           true,
                           false
                           )
               {
               AssignScheme = AssignScheme,
               Background = Brushes.Transparent,
               HorizontalAlignment = HorizontalAlignment.Left,
               
               };

         _networkLayout.IsAssignDisplay = true;
         _networkLayout.MCClass = MCClass;

         List<AssignTripMatrixZoneOD>
               modifiedOBMatrix =
                     new
                           List<AssignTripMatrixZoneOD>(
                           );


         // Only routes whose IsPossbleFixedRoute is true are drawn. ToList takes a snapshot, so
         // routes added to the network later are not picked up until the next rebuild.
         _networkLayout.
               Routes =
                     AssignScheme.
                           Network.
                           Routes.
                           Where
                                 (
                                 r =>
                                       r.IsPossbleFixedRoute
                                 ).
                           ToList(
                                 );

         // The binding has an explicit Source, so it follows the shared user options object rather
         // than the document's DataContext. Toggling the option updates this layout's arrows.
         _networkLayout.
               SetBinding
                     (
                     NetworkLayout.ShowRouteArrowsProperty,
                     new
                           Binding
                           (
                           nameof(UserSettingsManager.UserOptions.Show_route_movements)
                           )
                           {
                           Source =
                              UserSettingsManager.UserOptions
                           }
                     );

         // Same pattern as the arrow binding, tied to the route output options so that routes can
         // be shown together with the network.
         _networkLayout.
               SetBinding
                     (
                     NetworkLayout.ShowRouteAsPartOfNetworkProperty,
                     new
                           Binding
                           (
                           nameof(UserSettingsManager.Options_RouteOutput.IsRouteShownAsPartOfNetwork)
                           )
                           {
                           Source =
                                 UserSettingsManager.Options_RouteOutput
                           }
                     );

         // The network is assigned after the routes and bindings are set up. The children
         // enumerated below are read only after this point.
         _networkLayout.Network = AssignScheme.Network;
                              
         // The legend section is emptied on every rebuild and not refilled in this method.
         sectionLegend.Blocks.Clear(
               );

         // Set the site and zone specific context menus on the layout controls
         foreach (Object element in _networkLayout.Children)
            {
            // Network site controls get a menu only when they carry a NetworkSite. Zone controls
            // get one only when their layout has a Zone. Any other child is left without a context
            // menu.
            if (element is FullNetworkLayoutControl networkLayoutControl)
               {
               SiteLayout layoutControl =
                     networkLayoutControl.Layout;

               if (networkLayoutControl.NetworkSite != null)
                  {
                  NetworkSite
                        node =
                              networkLayoutControl.NetworkSite;

                  layoutControl.ContextMenu =
                        new
                              NetworkSiteLayoutContextMenu
                              (
                              node
                              );
                  }
               }
            else
            if (element is FullZoneLayoutControl zoneLayoutControl)
               {
               ZoneLayout
                     layout =
                           zoneLayoutControl.Layout;

               AssignSchemeZone
                     analysisObject =
                           layout.Zone;

               if (analysisObject != null)
                  {
                  layout.ContextMenu =
                        new
                              ZoneLayoutContextMenu
                              (
                              analysisObject
                              );
                  }
               }
            } // next element

         // The page must be at least 50 units wider than the layout. For example, a NaN minimum
         // with a layout 800 wide becomes 850. An existing minimum of 900 with an 800-wide layout
         // stays max(900, 850) = 900.
         if (double.IsNaN(MinPageWidth))
            {
            MinPageWidth = _networkLayout.Width + 50;
            }
         else
         if (!double.IsNaN(_networkLayout.Width))
            {
            MinPageWidth = Math.Max(MinPageWidth,_networkLayout.Width + 50);
            }

         // Copy sizes are four times the on-screen size. A 600 by 400 layout gives a 2400 by 1600
         // copy source and copy.
         BitmappableBlockUIContainer
               bitmappableBlockUIContainer =
                     new
                           BitmappableBlockUIContainer
                                 (
                                 _networkLayout
                                 )
                     {
                     PreferredCopySourceWidth = (_networkLayout.Width) * 4,
                     PreferredCopySourceHeight = (_networkLayout.Height) * 4,
                     PreferredCopyWidth = (_networkLayout.Width) * 4,
                     PreferredCopyHeight = (_networkLayout.Height) * 4,
                     };

         // The container holds only the current layout, so old blocks are removed before the new
         // one is added.
         sectionContainer.Blocks.Clear(
               );

         sectionContainer.Blocks.Add
               (
               bitmappableBlockUIContainer
               );

         // Removing the break-symbol paragraph first and reinserting it only when needed keeps it
         // at most once in the section, and absent when no break symbols exist.
         if (sectionBlueText.Blocks.Contains(paraBreakSymbolText))
            {
            // The break paragraph should only ever be in the blocks once...
            sectionBlueText.Blocks.Remove(paraBreakSymbolText);
            }

         // Looks at every connection of every leg of every site in the network. A single
         // HasBreakSymbol anywhere is enough to show the paragraph.
         if (AssignScheme.
               Network.
               NetworkSites.
               SelectMany
                     (
                     s => s.NetworkLegs.SelectMany(l => l.NetworkLegConnection1s)
                     ).
               Any
                     (
                     i => i.HasBreakSymbol
                     )
            )
            {
            // The paragraph is placed directly after paragraphBlueText.
            if (!sectionBlueText.Blocks.Contains(paraBreakSymbolText))
               {
               sectionBlueText.Blocks.InsertAfter
                     (
                     paragraphBlueText,
                     paraBreakSymbolText
                     );
               }
            }
         }


      /// <summary>
      /// Creates a centred single-text cell in the footnote colour. If the resource is missing or
      /// is not a Brush, the `as` cast gives a null Foreground.
      /// </summary>
      protected
            TableCell
                  createSpecialValueCell
                        (
                        String
                              text
                        )
         {
         Paragraph
               paragraph =
                     new
                           Paragraph(
                                 new
                                       Run
                                       (
                                       text
                                       )
                                 )
                           {
                           TextAlignment = TextAlignment.Center,
                           Foreground = TryFindResource("outputReportBrushSuperscriptFootNoteForeground") as Brush
                           };

         return createCell(paragraph);
         }

      /// <summary>
      /// Wraps the given paragraph in a cell with a 0.5 border. The border brush is null if the
      /// resource cannot be found.
      /// </summary>
      protected
            TableCell
                  createCell
                        (
                        Paragraph
                              parag
                        )
         {
         TableCell
               cell =
                     new
                           TableCell
                           {
                           BorderThickness = new Thickness(0.5),
                           BorderBrush = TryFindResource("brushDialogGroupBoxBorder") as Brush
                           };

         cell.Blocks.Add(parag);

         return cell;
         }

      /// <summary>
      /// Draws a filled rectangle in a legend cell. PopulateLegendCell sizes its border from Width
      /// and Height, so the rectangle's size comes from the resource style.
      /// </summary>
      protected
            void
                  PopulateLegendCellWithRectangle
                        (
                        TableCell
                              cell,
                        Brush
                              brushFill
                        )
         {
         Rectangle
               rectangle =
                     new
                           Rectangle
                           {
                           Style =
                              TryFindResource("stylePhasingSummaryLegendColourRectangle") as Style,
                           Fill =
                              brushFill
                           };

         PopulateLegendCell(cell,rectangle);
         }

      /// <summary>
      /// Lays out the element and returns an Image of it. The bitmap is rendered at imageSourceSize
      /// and shown at imageSize, with Uniform stretch scaling between the two.
      /// </summary>
      protected
            Image
                  GenerateLegendImage
                        (
                        FrameworkElement
                              element,
                        Size
                              imageSize,
                        Size
                              imageSourceSize
                        )
         {
         double
               imageHeight =
                     Math.Ceiling
                           (
                           imageSourceSize.Height
                           ),
               imageWidth =
                     Math.Ceiling
                           (
                           imageSourceSize.Width
                           );

         // Makes the element the viewbox's child, so it must not already have a visual parent.
         // PopulateLegendCell passes a freshly made Border to meet this.
         Viewbox
               viewbox =
                     new
                           Viewbox
                           {
                           Width =
                              element.Width,
                           Height =
                              element.Height,
                           Child =
                              element                           
                           };

         // Measure, Arrange and UpdateLayout give the detached element a real size and position
         // before it is rendered to a bitmap. Without them the element would have no completed
         // layout.
         viewbox.Measure
               (
               new
                     Size
                           (
                           viewbox.Width,
                           viewbox.Height
                           )
               );

         viewbox.Arrange
               (
               new
                     Rect
                           (
                           0,
                           0,
                           viewbox.Width,
                           viewbox.Height
                           )
               );

         viewbox.UpdateLayout();

         // Populate image
         Image
               image =
                     new
                           Image
                           {
                           Width = imageSize.Width,
                           Height = imageSize.Height,
                           Stretch = Stretch.Uniform,
                           Source =
                                 element.GetRenderTargetBitmap(imageSourceSize),
                           };

         return image;
         }

      /// <summary>
      /// Replaces the cell's content with an image of the element. For example, a 12 by 8 rectangle
      /// gives a 14 by 10 border (1 unit of padding each side), shown at 14 by 10 from a 28 by 20
      /// render.
      /// </summary>
      protected
            void
                  PopulateLegendCell
                        (
                        TableCell
                              cell,
                        FrameworkElement
                              element
                        )
         {
         // Clearing first means repeated calls replace the legend entry rather than stacking
         // images.
         cell.Blocks.Clear(
               );

         Border
               border =
                     new
                           Border
                           {
                           Width =
                              element.Width + 2,
                           Height =
                              element.Height + 2,
                           Padding =
                              new
                                    Thickness
                                    (
                                    1
                                    ),
                           Background =
                              Brushes.Transparent
                           };
            
         // The element becomes the border's child, so it must not already have another parent.
         border.Child = element;
            
         // The source size is twice the display size, giving a double-resolution bitmap for the
         // legend image.
         Image
               image =
                     GenerateLegendImage
                           (
                           border,
                           new
                                 Size
                                 (
                                 border.Width,
                                 border.Height
                                 ),
                           new
                                 Size
                                 (
                                 border.Width * 2,
                                 border.Height * 2
                                 )
                           );

         // Centering on the baseline keeps the image vertically aligned with the text in the row.
         InlineUIContainer
               inlineContainer =
                     new
                           InlineUIContainer
                           (
                           image
                           )
                           {
                           BaselineAlignment =
                              BaselineAlignment.Center
                           };

         Paragraph
               paragraph =
                     new
                           Paragraph
                           (
                           inlineContainer
                           )
                           {
                           TextAlignment =
                              TextAlignment.Center
                           };

         paragraph.Inlines.Add(
               new
                     Run(
                     ""
                     )
               ); // prevent convert back replacing object with string

         // The left padding of 7 shifts the centred image slightly to the right inside the cell.
         paragraph.Padding = new Thickness(7,0,0,0);
         cell.Blocks.Add(paragraph);
         }
      }
   }

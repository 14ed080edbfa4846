/*
 * Builds parts of report flow documents: legend cells that hold a scaled arrow, and volume
 * sections for sites and for O-D assignments. Each volume section is built in its own
 * FlowDocument, and its blocks are then moved into the caller's report just ahead of that report's
 * existing last block. The insert methods act only on the fragment ID they recognise and do
 * nothing for any other ID. The builder documents go onto the caller's disposal list instead of
 * being disposed here, so the caller decides when to release them.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;
using Serilog;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Data;
using AlroVex.SI.UI.ReportFragments.VolumeStoreReportFragments;


namespace AlroVex.SI.UI.Reports {
   internal static partial class ReportCommon {
      #region Report Generation

      /// <summary>
      /// Puts a running or idle arrow, pointing north-east and turning right, into a legend cell.
      /// Values of dScaleY below one shrink the arrow vertically.
      /// </summary>
      public static void PopulateLegendCellWithArrow(TableCell cell, System.Windows.Media.Brush brushFill, bool isRunning, double dScaleY = 1.0) {
         var arrow = new Arrow {
            UnselectedBrush = brushFill,
            Orientation = enumSILegOrientations.NorthEast,
            LocalDestination = enumSILocalTurns.Right,
            IsSelectable = false,
            IsRunning = isRunning,
            Scale = 0.85
         };

         // Widens the arrow head to make up for the vertical squash. For example, dScaleY 0.5
         // gives a factor of 0.8 + 0.2 × 2 = 1.2, and dScaleY 1.0 or more leaves the width as it
         // is.
         if (dScaleY < 1.0) {
            arrow.ArrowHeadWidth *= 0.8 + 0.2 * (1.0 / dScaleY);
         }

         // Scales the height only, so the arrow keeps its full width at the smaller height.
         arrow.LayoutTransform = new System.Windows.Media.ScaleTransform(1.0, dScaleY);

         PopulateLegendArrowCell(cell, arrow);
      }

      /// <summary>
      /// Clears the cell first, so repopulating it replaces the old legend content instead of
      /// adding to it.
      /// </summary>
      private static void PopulateLegendArrowCell(TableCell cell, Arrow element) {
         cell.Blocks.Clear();

         var border = new System.Windows.Controls.Border {
            Width = 48,
            Height = 18,
            Background = System.Windows.Media.Brushes.Transparent,
            Child = element
         };

         // The copy source size is twice the display size, 96 by 36, while the preferred copy size
         // matches the 48 by 18 border.
         var p = new Paragraph(new BitmappableInlineUIContainer(border) {
            BaselineAlignment = BaselineAlignment.Center,
            PreferredCopyWidth = border.Width,
            PreferredCopyHeight = border.Height,
            PreferredCopySourceWidth = border.Width * 2.0,
            PreferredCopySourceHeight = border.Height * 2.0
         }) {
            TextAlignment = TextAlignment.Right
         };

         // It needs to include at least one inline object for UI alignment purposes
         p.Inlines.Add(new Run(""));

         cell.Blocks.Add(p);
      }

      /// <summary>
      /// Takes a snapshot of the blocks, because the loop removes blocks from the same collection
      /// it walks over. A block can belong to only one document, so each one is detached from the
      /// source before it is inserted. Every block goes before the same last block, which keeps the
      /// source order.
      /// </summary>
      private static void CopyAllSectionsToReport(FlowDocument flowdoc, ref FlowDocument document) {
         var allBlocksInFlowDoc = System.Linq.Enumerable.ToArray(flowdoc.Blocks);

         foreach (var block in allBlocksInFlowDoc) {
            flowdoc.Blocks.Remove(block);
            document.Blocks.InsertBefore(document.Blocks.LastBlock, block);
         }
      }

      /// <summary>
      /// Adds the input-volumes section for fragment 50101. When isUserReport is set, a named
      /// heading goes in first, so it appears above the section.
      /// </summary>
      public static void InsertSiteVolumeStoreFragment(int fragmentID, SiteVolumeBin bin, ref FlowDocument document, ref List<object> _objectToDisposeList, int mClass = 0, bool isUserReport = false, UserReportTemplateReportFragment userReportTemplateReportFragment = null) {
         switch (fragmentID) {
            case 50101: {
               Paragraph p = new Paragraph();

               if (isUserReport) {
                  document.Blocks.InsertBefore(document.Blocks.LastBlock, AddSiteReportFragmentName("Input Volumes", p));
               }

               SiteVolumeStoreInputVolumesFlowDoc siteVolumesFlowDoc = new SiteVolumeStoreInputVolumesFlowDoc();

               siteVolumesFlowDoc.SiteVolumeBin = bin;

               CopyAllSectionsToReport(siteVolumesFlowDoc, ref document);

               _objectToDisposeList.Add(siteVolumesFlowDoc);

               break;
            }
         }
      }

      /// <summary>
      /// Overload for a single class. Options are set on the O-D volume document before its blocks
      /// are moved.
      /// </summary>
      public static void InsertAssignVolumeStoreFragment(int fragmentID, AssignVolumeSet set, ref FlowDocument document, ref List<object> _objectToDisposeList, int mClass = 0, bool isUserReport = false, UserReportTemplateReportFragment userReportTemplateReportFragment = null, enumSITripMatrixDialogTypes tripMatrixType = enumSITripMatrixDialogTypes.eGenerateODRates, bool ShowAssignTrips = true, bool ShowFixedTrips = false) {
         switch (fragmentID) {
            case 60101: {
               Paragraph p = new Paragraph();

               if (isUserReport) {
                  document.Blocks.InsertBefore(document.Blocks.LastBlock, AddNetworkReportFragmentName("O-D Volumes", p));
               }

               AssignVolumeStoreODVolumeFlowDoc assignVolumesFlowDoc = new AssignVolumeStoreODVolumeFlowDoc();
               assignVolumesFlowDoc.ShowAssignTrips = ShowAssignTrips;
               assignVolumesFlowDoc.ShowFixedTrips = ShowFixedTrips;
               assignVolumesFlowDoc.TripMatrixType = tripMatrixType;
               assignVolumesFlowDoc.MCClass = mClass;
               assignVolumesFlowDoc.AssignVolumeSet = set;

               CopyAllSectionsToReport(assignVolumesFlowDoc, ref document);
               // Widens the report's minimum page width to the larger of the two values, so the
               // wider of the two still fits.
               document.MinPageWidth = System.Math.Max(assignVolumesFlowDoc.MinPageWidth, document.MinPageWidth);

               _objectToDisposeList.Add(assignVolumesFlowDoc);

               break;
            }
         }
      }


      /// <summary>
      /// Overload for several classes; it passes MCClasses on for the column matrix. Unlike the
      /// single-class overload, it leaves the report's MinPageWidth as it is.
      /// </summary>
      public static void InsertAssignVolumeStoreFragment(int fragmentID, AssignVolumeSet set, ref FlowDocument document, ref List<object> _objectToDisposeList, IEnumerable<int> MCClasses, bool isUserReport = false, UserReportTemplateReportFragment userReportTemplateReportFragment = null, enumSITripMatrixDialogTypes tripMatrixType = enumSITripMatrixDialogTypes.eGenerateODRates, bool ShowAssignTrips = true, bool ShowFixedTrips = false) {
         switch (fragmentID) {
            case 60101: {
               Paragraph p = new Paragraph();

               if (isUserReport) {
                  document.Blocks.InsertBefore(document.Blocks.LastBlock, AddNetworkReportFragmentName("O-D Volumes", p));
               }

               AssignVolumeStoreODVolumeFlowDoc assignVolumesFlowDoc = new AssignVolumeStoreODVolumeFlowDoc();
               assignVolumesFlowDoc.ShowAssignTrips = ShowAssignTrips;
               assignVolumesFlowDoc.ShowFixedTrips = ShowFixedTrips;
               assignVolumesFlowDoc.TripMatrixType = tripMatrixType;
               assignVolumesFlowDoc.MCClassesForColumnMatrix = MCClasses;
               assignVolumesFlowDoc.AssignVolumeSet = set;

               CopyAllSectionsToReport(assignVolumesFlowDoc, ref document);

               _objectToDisposeList.Add(assignVolumesFlowDoc);

               break;
            }
         }
      }
      #endregion
   }
}

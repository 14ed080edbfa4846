namespace AlroVex.SI.UI.ReportFragments.NetworkReportFragments
{
    using System;
    using System.CodeDom.Compiler;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Text.Json;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Media;
    using System.Windows.Shapes;
    using AlroVex.SI.Data;
    using AlroVex.SI.Resources;
    using AlroVex.SI.UI.Classes;
    using AlroVex.SI.UI.Controls;
    
    public partial class NetworkDisplayFlowDoc : BaseNetworkOutputFlowDocument
    {
        private const int LevelOfServiceMovementDisplayId = 1;

        private const int LaneBlockageCapacityMovementDisplayId = 27;

        private const int UserDefinedCapacityAdjustmentMovementDisplayId = 28;

        private const int LaneBlockageLaneChangesMovementDisplayId = 31;

        private static readonly int[] N9MovementDisplayIds = { 24, 25, 26 };

        private void CreateLegend()
        {
            bool removeLegend;

            if (this.display.MovementDisplayInfo.Property_arrowcolor_vehicle != null && this.display.MovementDisplayInfo.Property_arrowcolor_vehicle != "NoColorCode")
            {
                removeLegend = this.MovementDisplayInfo.Movementdisplay_id == LevelOfServiceMovementDisplayId && !Network.isLOSMethodDelayBased;
            }
            else
            {
                removeLegend = true;
            }

            var sectionLegendPlaceholder = FindName("sectionLegend") as Section;

            if (this.sectionContainer.Parent != null)
            {
                var flowDocument = (FlowDocument)this.sectionContainer.Parent;

                if (!flowDocument.Blocks.Contains(sectionLegendPlaceholder))
                {
                    if (flowDocument.Blocks.Contains(this.sectionDiagnosticNotes))
                    {
                        flowDocument.Blocks.InsertAfter(this.FindName("sectionDiagnosticNotes") as Block, sectionLegendPlaceholder);
                    }
                    else
                    {
                        flowDocument.Blocks.InsertAfter(this.FindName("sectionContainer") as Block, sectionLegendPlaceholder);
                    }
                }
            }

            if (this.MovementDisplayInfo.Movementdisplay_id == LaneBlockageLaneChangesMovementDisplayId)
            {
                this.CreateLegendLaneChanges(sectionLegendPlaceholder);
                return;
            }

            this.runMovDisplayArrowColorDescription.Text = MovementDisplayHelper.GetMovementDisplayArrowColorDescription(Network.isLOSMethodDelayBased, (enumSIResourcesMovementDisplays)this.MovementDisplayInfo.Movementdisplay_id);

            if (removeLegend)
            {
                if (this.sectionContainer.Parent != null)
                {
                    var flowDocument = (FlowDocument)this.sectionContainer.Parent;
                    if (flowDocument.Blocks.Contains(sectionLegendPlaceholder))
                    {
                        flowDocument.Blocks.Remove(sectionLegendPlaceholder);
                    }
                }

                return;
            }

            if (this.MovementDisplayInfo.Movementdisplay_id == LaneBlockageCapacityMovementDisplayId
                || this.MovementDisplayInfo.Movementdisplay_id == UserDefinedCapacityAdjustmentMovementDisplayId)
            {
                this.PopulateLegendCellWithRectangle(this.cellLegendExcellent, "brushLaneBlockageCapacityReductionDisplayColorClass_None");
                this.PopulateLegendCellWithRectangle(this.cellLegendVeryGood, "brushLaneBlockageCapacityReductionDisplayColorClass_Low");
                this.PopulateLegendCellWithRectangle(this.cellLegendGood, "brushLaneBlockageCapacityReductionDisplayColorClass_High");
                this.PopulateLegendCellWithRectangle(this.cellLegendFair, "brushLaneBlockageCapacityReductionDisplayColorClass_VeryHigh");

                this.RunLegendRatingText_Excellent.Text = MovementDisplayHelper.GetLaneBlockageCapacityReductionDisplayLegendRatingText((enumSIResourcesMovementDisplays)this.MovementDisplayInfo.Movementdisplay_id, enumSILaneBlockageCapacityReductionDisplayRatings.None);
                this.RunLegendRatingText_VeryGood.Text = MovementDisplayHelper.GetLaneBlockageCapacityReductionDisplayLegendRatingText((enumSIResourcesMovementDisplays)this.MovementDisplayInfo.Movementdisplay_id, enumSILaneBlockageCapacityReductionDisplayRatings.Low);
                this.RunLegendRatingText_Good.Text = MovementDisplayHelper.GetLaneBlockageCapacityReductionDisplayLegendRatingText((enumSIResourcesMovementDisplays)this.MovementDisplayInfo.Movementdisplay_id, enumSILaneBlockageCapacityReductionDisplayRatings.High);
                this.RunLegendRatingText_Fair.Text = MovementDisplayHelper.GetLaneBlockageCapacityReductionDisplayLegendRatingText((enumSIResourcesMovementDisplays)this.MovementDisplayInfo.Movementdisplay_id, enumSILaneBlockageCapacityReductionDisplayRatings.Very_High);

                if (this.MovementDisplayInfo.Movementdisplay_id == UserDefinedCapacityAdjustmentMovementDisplayId)
                {
                    this.PopulateLegendCellWithRectangle(this.cellLegendPoor, "brushLaneBlockageCapacityReductionDisplayColorClass_UserCapAdj");
                    this.RunLegendRatingText_Poor.Text = this.TryFindResource("movementDisplayRatingText_CapacityReduction_UserAdj") as string;
                }

                return;
            }

            this.PopulateLegendCellWithRectangle(this.cellLegendExcellent, "brushMovementDisplayColorClass_Excellent");
            this.PopulateLegendCellWithRectangle(this.cellLegendVeryGood, "brushMovementDisplayColorClass_VeryGood");
            this.PopulateLegendCellWithRectangle(this.cellLegendGood, "brushMovementDisplayColorClass_Good");
            this.PopulateLegendCellWithRectangle(this.cellLegendFair, "brushMovementDisplayColorClass_Fair");
            this.PopulateLegendCellWithRectangle(this.cellLegendPoor, "brushMovementDisplayColorClass_Poor");
            this.PopulateLegendCellWithRectangle(this.cellLegendVeryPoor, "brushMovementDisplayColorClass_VeryPoor");

            this.RunLegendRatingText_Excellent.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText((enumSIResourcesMovementDisplays)this.MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.Excellent);
            this.RunLegendRatingText_VeryGood.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText((enumSIResourcesMovementDisplays)this.MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.Very_Good);
            this.RunLegendRatingText_Good.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText((enumSIResourcesMovementDisplays)this.MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.Good);
            this.RunLegendRatingText_Fair.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText((enumSIResourcesMovementDisplays)this.MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.Fair);
            this.RunLegendRatingText_Poor.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText((enumSIResourcesMovementDisplays)this.MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.Poor);
            this.RunLegendRatingText_VeryPoor.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText((enumSIResourcesMovementDisplays)this.MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.Very_Poor);

            if (this.isMovementDisplay)
            {
                this.PopulateLegendCellWithRectangle(this.cellLegendContinuous, "brushMovementDisplayColorClass_NA");

                this.RunLegendRatingText_ContinuousMov.Text = this.TryFindResource("movementDisplayRatingText_Zero_Volume") as string;
            }
            else
            {
                this.tableColumnLegendContinuous.Width = new GridLength(0);
            }

            this.tableColumnLegendZeroVolume.Width = new GridLength(0);

            if (N9MovementDisplayIds.Contains(this.MovementDisplayInfo.Movementdisplay_id) && this.display.fnDict.ContainsKey("N9"))
            {
                this.PopulateLegendCellWithRectangle(this.cellLegendNA_N9, "brushMovementDisplayColorClass_Other");

                this.RunLegendRatingText_NA_N9.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText((enumSIResourcesMovementDisplays)this.MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.NA_N9);
            }
        }

        private void PopulateLegendCellWithRectangle(TableCell cell, string brushResKey)
        {
            cell.Blocks.Clear();

            var rectangle = new Rectangle();

            rectangle.Style = this.TryFindResource("styleMovementDisplayLegendColourRectangle") as Style;

            rectangle.Fill = this.TryFindResource(brushResKey) as Brush;

            this.PopulateLegendCell(cell, rectangle);
        }

        private void PopulateLegendCell(TableCell cell, FrameworkElement element)
        {
            cell.Blocks.Clear();

            var border = new Border();

            border.Width = element.Width + 2;
            border.Height = element.Height + 2;
            border.Padding = new Thickness(1);
            border.Background = System.Windows.Media.Brushes.Transparent;

            border.Child = element;

            var paragraph = new Paragraph(new BitmappableInlineUIContainer(this.GenerateLegendImage(border, new Size(border.Width, border.Height), new Size(border.Width * 2, border.Height * 2)))
            {
                BaselineAlignment = BaselineAlignment.Center,
                PreferredCopyMaxHeight = border.Height,
                PreferredCopyMaxWidth = border.Width,
            });

            paragraph.TextAlignment = TextAlignment.Center;
            paragraph.Inlines.Add(new Run(string.Empty));

            cell.Blocks.Add(paragraph);
        }

        private Image GenerateLegendImage(FrameworkElement element, Size imageSize, Size imageSourceSize)
        {
            var viewBox = new Viewbox() { Width = element.Width, Height = element.Height };
            viewBox.Child = element;

            viewBox.Measure(new Size(viewBox.Width, viewBox.Height));
            viewBox.Arrange(new Rect(0, 0, viewBox.Width, viewBox.Height));
            viewBox.UpdateLayout();

            return new Image()
            {
                Width = imageSize.Width,
                Height = imageSize.Height,
                Stretch = Stretch.Fill,
                Source = element.GetRenderTargetBitmap(imageSourceSize)
            };
        }

        public Res_movementdisplay MovementDisplayInfo
        {
            get => (Res_movementdisplay)GetValue(MovementDisplayInfoProperty);

            set => SetValue(MovementDisplayInfoProperty, value);
        }

        public int MCClass
        {
            get => (int)GetValue(MCClassProperty);

            set => SetValue(MCClassProperty, value);
        }

        public bool ShowArrivalValues
        {
            get => (bool)GetValue(ShowArrivalValuesProperty);

            set => SetValue(ShowArrivalValuesProperty, value);
        }

        public bool ShowInputValues
        {
            get => (bool)GetValue(ShowInputValuesProperty);

            set => SetValue(ShowInputValuesProperty, value);
        }

        public bool IsMovementDisplay
        {
            get => this.isMovementDisplay;

            set => this.isMovementDisplay = value;
        }

        public string ReportTitle => this.MovementDisplayInfo.Name_Approach;

        public string ReportSubtitle
        {
            get
            {
                if (this.Network == null || this.MovementDisplayInfo == null)
                {
                    return string.Empty;
                }

                return MovementDisplayHelper.GetMovementDisplayFormattedSubtitle(this.Network, this.MovementDisplayInfo);
            }
        }

        public NetworkSite SelectedNetworkSite
        {
            get => _selectedNetworkSite;

            set => _selectedNetworkSite = value;
        }
    }
}

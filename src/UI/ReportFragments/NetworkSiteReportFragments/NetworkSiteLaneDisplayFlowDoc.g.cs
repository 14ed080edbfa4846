#pragma warning disable 1591

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteReportFragments {
    
    
    /// <summary>
    /// NetworkSiteLaneDisplayFlowDoc
    /// </summary>
    public partial class NetworkSiteLaneDisplayFlowDoc : global::AlroVex.SI.UI.Controls.BaseNetworkSiteOutputFlowDocument, global::System.Windows.Markup.IComponentConnector {

        static NetworkSiteLaneDisplayFlowDoc() {
            if (MovementDisplayInfoProperty == null)
            MovementDisplayInfoProperty =
                    global::System.Windows.DependencyProperty.Register(
                            "MovementDisplayInfo",
                            typeof(global::AlroVex.SI.Resources.Res_movementdisplay),
                            typeof(NetworkSiteLaneDisplayFlowDoc),
                            new global::System.Windows.UIPropertyMetadata(null, new global::System.Windows.PropertyChangedCallback((s,e) => ((NetworkSiteLaneDisplayFlowDoc) s).MovementDisplayInfoPropertyChanged(e))));
        }


        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "10.0.1.0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        void global::System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            this.sectionCCGInfo = ((global::System.Windows.Documents.Section)(target));
            return;
            case 2:
            this.sectionCCGParagraph = ((global::System.Windows.Documents.Paragraph)(target));
            return;
            case 3:
            this.CCGMessage = ((global::System.Windows.Documents.Run)(target));
            return;
            case 4:
            this.sectionLOS = ((global::System.Windows.Documents.Section)(target));
            return;
            case 5:
            this.tableLOS = ((global::System.Windows.Documents.Table)(target));
            return;
            case 6:
            this.sectionNormalFootnotes = ((global::System.Windows.Documents.Section)(target));
            return;
            case 7:
            this.tableFootNote = ((global::System.Windows.Documents.Table)(target));
            return;
            case 8:
            this.tablerowgroupFootNote = ((global::System.Windows.Documents.TableRowGroup)(target));
            return;
            case 9:
            this.paragraphFootnote = ((global::System.Windows.Documents.Paragraph)(target));
            return;
            case 10:
            this.paragShortLaneIncludedInDeterminingApproachQueueStorageRatioNote = ((global::System.Windows.Documents.Paragraph)(target));
            return;
            case 11:
            this.runShortLaneIncludedInDeterminingApproachQueueStorageRatioNote = ((global::System.Windows.Documents.Run)(target));
            return;
            case 12:
            this.sectionDisplay = ((global::System.Windows.Documents.Section)(target));
            return;
            case 13:
            this.paragDisplay = ((global::System.Windows.Documents.Paragraph)(target));
            return;
            case 14:
            this.sectionLegend = ((global::System.Windows.Documents.Section)(target));
            return;
            case 15:
            this.runMovDisplayArrowColorDescription = ((global::System.Windows.Documents.Run)(target));
            return;
            case 16:
            this.cellLegendExcellent = ((global::System.Windows.Documents.TableCell)(target));
            return;
            case 17:
            this.cellLegendVeryGood = ((global::System.Windows.Documents.TableCell)(target));
            return;
            case 18:
            this.cellLegendGood = ((global::System.Windows.Documents.TableCell)(target));
            return;
            case 19:
            this.cellLegendFair = ((global::System.Windows.Documents.TableCell)(target));
            return;
            case 20:
            this.cellLegendPoor = ((global::System.Windows.Documents.TableCell)(target));
            return;
            case 21:
            this.cellLegendVeryPoor = ((global::System.Windows.Documents.TableCell)(target));
            return;
            case 22:
            this.cellLegendContinuous = ((global::System.Windows.Documents.TableCell)(target));
            return;
            case 23:
            this.RunLegendRatingText_Excellent = ((global::System.Windows.Documents.Run)(target));
            return;
            case 24:
            this.RunLegendRatingText_VeryGood = ((global::System.Windows.Documents.Run)(target));
            return;
            case 25:
            this.RunLegendRatingText_Good = ((global::System.Windows.Documents.Run)(target));
            return;
            case 26:
            this.RunLegendRatingText_Fair = ((global::System.Windows.Documents.Run)(target));
            return;
            case 27:
            this.RunLegendRatingText_Poor = ((global::System.Windows.Documents.Run)(target));
            return;
            case 28:
            this.RunLegendRatingText_VeryPoor = ((global::System.Windows.Documents.Run)(target));
            return;
            case 29:
            this.RunLegendRatingText_ContinuousMov = ((global::System.Windows.Documents.Run)(target));
            return;
            case 30:
            this.sectionLegendFootnotes = ((global::System.Windows.Documents.Section)(target));
            return;
            case 31:
            this.paragLegendComment = ((global::System.Windows.Documents.Paragraph)(target));
            return;
            case 32:
            this.sectionLOSSignal = ((global::System.Windows.Documents.Section)(target));
            return;
            case 33:
            this.tableLOSSignalCoord = ((global::System.Windows.Documents.Table)(target));
            return;
            case 34:
            this.sectionSpecialNotes = ((global::System.Windows.Documents.Section)(target));
            return;
            case 35:
            this.paragExcludeGeometricDelaynote = ((global::System.Windows.Documents.Paragraph)(target));
            return;
            case 36:
            this.runExcludeGeometricDelaynote = ((global::System.Windows.Documents.Run)(target));
            return;
            case 37:
            this.tableDiagnosticMessages = ((global::System.Windows.Documents.Table)(target));
            return;
            case 38:
            this.rowgroupDiagnosticMessages = ((global::System.Windows.Documents.TableRowGroup)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591

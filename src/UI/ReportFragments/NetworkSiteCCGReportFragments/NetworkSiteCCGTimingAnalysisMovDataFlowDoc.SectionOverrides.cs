/*
 * Builds the titled paragraphs and tables for the movement-group status sections of a flow
 * document. Each override takes the next number from the shared section_no counter by
 * post-increment, so the numbers depend on the order these methods are called.
 */
using GongSolutions.Wpf.DragDrop.Utilities;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Localisation = AlroVex.SI.Resources.Strings;

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteCCGReportFragments
{
    public partial class NetworkSiteCCGTimingAnalysisMovDataFlowDoc : BaseNetworkCCGOutputFlowDocument
    {
        #region create sections

        protected override List<Paragraph> MainTitle()
        {
            return [AbstractFlowDoc.CreateSectionTitleParagraph(Localisation.Text_MovementGroupsStatus, section_no++)];

        }

        protected override List<Paragraph> SubTitle()
        {
            return [AbstractFlowDoc.CreateSectionTitleParagraph($"{Localisation.Text_VehicleMovementGroups_Actuated}*", section_no++)];
        }

        protected override List<Paragraph> Main()
        {
                // List order sets the numbers: if section_no is 3, the vehicle timing table gets 3
                // and the pedestrian table gets 4.
                return [CreateTable_MovGpTimingData(section_no++),

                CreateTable_PedestrianMovGpData(section_no++)];
            
        }

        protected override List<Paragraph> SubParagraphs()
        {
            // The table is built before its title, so if section_no is 5 the table takes 5 and the
            // title takes 6, even though the title comes first in the returned list.
            Paragraph tblSmear = CreateTable_ActuatedTimingData(section_no++);
            List<Paragraph> lstTblVehsData = [AbstractFlowDoc.CreateSectionTitleParagraph(Localisation.Text_ActuatedTimingData, section_no++), tblSmear];
            return lstTblVehsData;
        }
        #endregion
    }
}

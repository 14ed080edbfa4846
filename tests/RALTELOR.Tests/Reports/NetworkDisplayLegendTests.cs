using System.Globalization;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using Xunit;

namespace RALTELOR.Tests.Reports
{
    public class NetworkDisplayLegendTests
    {
        [Theory]
        [InlineData(enumSIResourcesMovementDisplays.DegreeOfSaturation, enumSIMovementDisplayRatings.Excellent, "< 0.60")]
        [InlineData(enumSIResourcesMovementDisplays.DegreeOfSaturation, enumSIMovementDisplayRatings.Good, "0.70 - 0.80")]
        [InlineData(enumSIResourcesMovementDisplays.DegreeOfSaturation, enumSIMovementDisplayRatings.VeryPoor, ">= 1.00")]
        [InlineData(enumSIResourcesMovementDisplays.ControlDelay, enumSIMovementDisplayRatings.FairLOS_35_0_HCM, "35 - 55")]
        [InlineData(enumSIResourcesMovementDisplays.TravelSpeed, enumSIMovementDisplayRatings.Excellent, ">= 0.9")]
        [InlineData(enumSIResourcesMovementDisplays.TravelSpeed, enumSIMovementDisplayRatings.Fair, "0.6 - 0.7")]
        [InlineData(enumSIResourcesMovementDisplays.TravelSpeed, enumSIMovementDisplayRatings.VeryPoor, "< 0.5")]
        [InlineData(enumSIResourcesMovementDisplays.LevelOfService, enumSIMovementDisplayRatings.Fair, "D")]
        [InlineData(enumSIResourcesMovementDisplays.Queue, enumSIMovementDisplayRatings.Good, "")]
        [InlineData(enumSIResourcesMovementDisplays.DegreeOfSaturation, enumSIMovementDisplayRatings.NA, "NA")]
        public void LegendTextIsTheBandOfTheRating(enumSIResourcesMovementDisplays display, enumSIMovementDisplayRatings rating, string text)
        {
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            Assert.Equal(text, MovementDisplayHelper.GetMovementDisplayLegendRatingText(display, rating));
        }

        [Fact]
        public void LevelOfServiceNotesFollowTheMethodAndTheSites()
        {
            string notes = MovementDisplayHelper.GetNetworkMovementDisplayLOSComments(2, false, enumSIResourcesMovementDisplays.LevelOfService, true);
            Assert.Equal(new[]
            {
                Strings.GetString("enumSILOSMethods_2"),
                Strings.GetString("reportLOSMethodDescrip_Worst"),
                Strings.GetString("reportTWSCLOSNA"),
                Strings.GetString("reportMovementSummaryLOSFMessage"),
            }, notes.Split(System.Environment.NewLine));

            Assert.Equal(Strings.GetString("enumSILOSMethods_4") + System.Environment.NewLine + Strings.GetString("reportLOSMethodDescrip_Avg"),
                MovementDisplayHelper.GetNetworkMovementDisplayLOSComments(4, true, enumSIResourcesMovementDisplays.LevelOfService, false));
            Assert.Equal("", MovementDisplayHelper.GetNetworkMovementDisplayLOSComments(2, true, enumSIResourcesMovementDisplays.DegreeOfSaturation, true));
        }
    }
}

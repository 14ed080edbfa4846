using AlroVex.SI.Graphics.Layout.Site;
using AlroVex.SI.Resources;
using Xunit;

namespace RALTELOR.Tests.Graphics
{
    /// <summary>
    /// AngleVector's vectors and ArrowLine are WPF types, which these tests cannot load; what runs
    /// here is the leg angle the displays give them.
    /// </summary>
    public class ArrowAngleTests
    {
        [Fact]
        public void EachLegsAngleIsTheDirectionTheDisplaysPlaceItsExternalArrowIn()
        {
            // The network and site approach displays place a leg's external arrow at
            // AngleVector(180 + orientation * -45) and give a link's ends the legs' Angle(): the
            // two must name the same direction out of the site (north 180, east 90, south 0).
            for (int o = 0; o < 8; o++)
                Assert.Equal(180 + o * -45, ((enumSILegOrientations)o).Angle());
        }
    }
}

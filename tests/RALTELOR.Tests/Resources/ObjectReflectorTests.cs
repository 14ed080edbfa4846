using System.Collections.Generic;
using AlroVex.SI.Resources;
using Xunit;

namespace RALTELOR.Tests.Resources
{
    public class ObjectReflectorTests
    {
        private class OldRecord
        {
            public int Record_id { get; set; } = 7;
            public string Name { get; set; } = "old";
            public int Sitetype { get; set; } = 2;
            public double? Width { get; set; } = 3.5;
            public List<int> Items { get; set; } = new List<int> { 1 };
        }

        private class NewRecord
        {
            public int Record_id { get; set; } = 1;
            public string Name { get; set; }
            public enumSIIntersectionTypes Sitetype { get; set; }
            public double Width { get; set; }
            public List<int> Items { get; set; } = new List<int>();
            public int Extra { get; set; } = 5;
        }

        [Fact]
        public void CopiesSameNamedValuesExceptTheExcludedOnes()
        {
            var target = new NewRecord();
            ObjectReflector.CopySIDataClassToClass(new OldRecord(), target, false, "Record_id");

            Assert.Equal(1, target.Record_id);
            Assert.Equal("old", target.Name);
            // Stored integers of the old file fill the new enum properties.
            Assert.Equal(enumSIIntersectionTypes.GivewayYield, target.Sitetype);
            Assert.Equal(3.5, target.Width);
            Assert.Empty(target.Items);
            Assert.Equal(5, target.Extra);
        }
    }
}

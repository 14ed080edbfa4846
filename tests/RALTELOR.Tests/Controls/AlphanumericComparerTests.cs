using System.Collections;
using System.Linq;
using AlroVex.SI.UI.Classes;
using Xunit;

namespace RALTELOR.Tests.Controls
{
    /// <summary>
    /// The multi-key sort an OD list column header click sets on its view.
    /// </summary>
    public class AlphanumericComparerTests
    {
        private class Zone
        {
            public int Number { get; set; }
        }

        private class Row
        {
            public string Id { get; set; }
            public Zone Zone { get; set; }
            public int? Volume { get; set; }
        }

        private static string[] Sort(string path, params Row[] rows)
        {
            var list = new ArrayList(rows);
            list.Sort(new AlphanumericComparer([path], [true]));
            return list.Cast<Row>().Select(r => r.Id).ToArray();
        }

        [Fact]
        public void ANestedPathSortsARowWhoseIntermediateValueIsNullFirst()
        {
            Row two = new Row { Id = "two", Zone = new Zone { Number = 2 } };
            Row none = new Row { Id = "none" };
            Row one = new Row { Id = "one", Zone = new Zone { Number = 1 } };

            Assert.Equal(new[] { "none", "one", "two" }, Sort("Zone.Number", none, two, one));
        }

        [Fact]
        public void ANullValueSortsBeforeEveryValueWhicheverSideItIsOn()
        {
            Row one = new Row { Id = "one", Volume = 1 };
            Row three = new Row { Id = "three", Volume = 3 };
            Row none = new Row { Id = "none" };
            Row two = new Row { Id = "two", Volume = 2 };

            Assert.Equal(new[] { "none", "one", "two", "three" }, Sort("Volume", one, three, none, two));
        }
    }
}

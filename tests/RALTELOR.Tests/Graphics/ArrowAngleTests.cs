using System;
using System.IO;
using System.Linq;
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout.Site;
using AlroVex.SI.Resources;
using Microsoft.Data.Sqlite;
using Xunit;

namespace RALTELOR.Tests.Graphics
{
    /// <summary>
    /// AngleVector's vectors and ArrowLine are WPF types, which these tests cannot load; what runs
    /// here is the leg angle the displays give them, and the layout angle stored with a leg.
    /// </summary>
    public class ArrowAngleTests
    {
        [Fact]
        public void EachLegsAngleIsTheDirectionTheDisplaysPlaceItsExternalArrowIn()
        {
            // The network and site approach displays place a leg's external arrow at
            // AngleVector(180 + orientation * -45) and give a link's ends the legs' Angle(): the
            // two must name the same direction out of the site (north 180, east 90, south 0). The
            // network layouts' links leave and enter a leg at its data model Angle plus 180.
            for (int o = 0; o < 8; o++)
            {
                Assert.Equal(180 + o * -45, ((enumSILegOrientations)o).Angle());
                Assert.Equal(0.0, Math.IEEERemainder(new Leg { Orientation = (enumSILegOrientations)o }.Angle + 180.0 - ((enumSILegOrientations)o).Angle(), 360.0));
            }
        }

        [Fact]
        public void LayoutAnglesSavedBeforeOpenWhereTheyShowedAndTheRotateStoresThemAsBefore()
        {
            string folder = Path.Combine(Path.GetTempPath(), "raltelor-arrow-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, "working.sip");
            try
            {
                using (SIProjectDB db = SIProjectDB.CreateAndOpenSIProjectDB(file))
                {
                    db.CreateSIProject("Town centre");
                    db.CurrentProject.AddNewSite(enumSIIntersectionTypes.Signalised, SIResourceManager.StandardLeftModel, null, db.CurrentProject.SortedSiteFolders.First(), 4);
                    db.SaveChanges();
                }

                // As saved before: from the leg to the centre, east 0 and north 90 (the rotate's
                // north, east and south; the west leg dragged on the picker to lie 20 degrees
                // south of west), and 0, not set, on the south leg.
                using (var connection = new SqliteConnection("Data Source=" + file + ";Pooling=False"))
                {
                    connection.Open();
                    using var command = connection.CreateCommand();
                    command.CommandText = "UPDATE Leg SET LayoutAngle = CASE Orientation WHEN 0 THEN 270 WHEN 2 THEN 180 WHEN 4 THEN 0 ELSE 20 END";
                    command.ExecuteNonQuery();
                }

                using (SIProjectDB db = SIProjectDB.OpenSIProjectDB(file))
                {
                    Leg[] legs = db.CurrentProject.AllSites.Single().SortedLegs.ToArray();
                    // The site layout and the picker draw a leg at its layout angle as AngleVector
                    // takes it (0 south, 90 east): the rotate's legs at their orientations.
                    Assert.Equal(new[] { 180.0, 90.0, 0.0, -70.0 }, legs.Select(l => Math.IEEERemainder(l.LayoutAngle, 360.0)));
                    foreach (Leg leg in legs)
                        leg.LayoutAngle = leg.Angle + 180.0;
                    db.SaveChanges();
                }

                using (var connection = new SqliteConnection("Data Source=" + file + ";Pooling=False"))
                {
                    connection.Open();
                    using var command = connection.CreateCommand();
                    command.CommandText = "SELECT LayoutAngle FROM Leg ORDER BY Orientation";
                    using var reader = command.ExecuteReader();
                    var stored = new System.Collections.Generic.List<double>();
                    while (reader.Read())
                        stored.Add(reader.GetDouble(0));
                    Assert.Equal(new[] { 270.0, 180.0, 90.0, 360.0 }, stored);
                }
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}

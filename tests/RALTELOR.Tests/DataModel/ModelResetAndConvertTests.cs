using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using Xunit;

namespace RALTELOR.Tests.DataModel
{
    /// <summary>
    /// The model defaults' Reset to Default Model and discard of an edit, and the site tab's Convert
    /// to a give-way or two-way stop site, run on the data as their handlers run it.
    /// </summary>
    public partial class SiteTests
    {
        [Fact]
        public void AResetUserModelStaysAUserModelAndAConvertedSiteHasItsMajorRoad()
        {
            // Reset to Default Model, as ResetDefaultButton_Click: a copy of the chosen standard
            // model with the user model's name and a signature of its own replaces the stored model,
            // whose signature the user options then hold; an edit is saved as the dialog's OK saves,
            // and a later one discarded as its No to the save question does (RejectChanges).
            Model standard = SIResourceManager.StandardLeftModel;
            Model user = SIResourceManager.Models.First(m => m.Usermodel && m.Base_model_id == standard.Model_id);
            int position = user.Position;
            string costUnit = user.ModelSite.Costunit;
            Model copy = SIResourceManager.CloneModel(standard, false);
            copy.Name = user.Name;
            copy.RenewSignature();
            SIResourceManager.ReplaceModel(user, copy);
            Assert.Equal(copy.Signature, user.Signature);
            try
            {
                user.ModelSite.Costunit = "EUR";
                user.RenewSignature();
                user.UpdateModifiedInfo();
                SIResourceManager.Context.SaveChanges();
                string current = user.Signature;
                user.ModelSite.Costunit = "GBP";
                SIResourceManager.Context.RejectChanges();
                Assert.Equal("EUR", user.ModelSite.Costunit);

                // After a restart the current model's signature names the user model, in its place.
                using (var restarted = new SIResourcesDB(SIResourceManager.Context.DatabaseFileName))
                {
                    Model reopened = restarted.Models.Single(m => m.Signature == current);
                    Assert.True(reopened.Usermodel);
                    Assert.Equal(position, reopened.Position);
                    Assert.Equal("EUR", reopened.ModelSite.Costunit);
                    Assert.Equal(restarted.Models.Count(), restarted.Models.Select(m => m.Signature).Distinct().Count());
                    Assert.Equal(restarted.Models.Count(m => !m.Usermodel), restarted.Models.Count(m => m.Usermodel));
                }
            }
            finally
            {
                user.ModelSite.Costunit = costUnit;
                SIResourceManager.Context.SaveChanges();
            }
            using (var restarted = new SIResourcesDB(SIResourceManager.Context.DatabaseFileName))
                Assert.Equal(costUnit, restarted.Models.Single(m => m.Signature == user.Signature).ModelSite.Costunit);

            // Convert, as commandSiteConvert_Executed with no orientation: a give-way site whose
            // major road is east-west to a two-way stop and that one back to give-way; each keeps
            // the east-west major road. The main window's message after each reads the type the
            // event passes and lists the uncontrolled legs as the major road and the stop (or
            // give-way) legs as the minor road.
            Project project = _db.CurrentProject;
            project.AddNewSite(enumSIIntersectionTypes.GivewayYield, standard, null, project.SortedSiteFolders.First(), 4);
            Site site = project.AllSites.Last();
            foreach (Leg leg in site.Legs)
                leg.Approach_control = (int)(leg.Orientation == enumSILegOrientations.East || leg.Orientation == enumSILegOrientations.West ? enumSIApproachControl.Uncontrolled : enumSIApproachControl.GiveWay);
            site.SortedExistingMovVehODs.First().ExistingMovVehODMCs.Single(m => m.MC_class == 1).Volume = 400;
            ProjectEventArgs message = null;
            project.ProjectEvent += (s, e) => { if (e.eventtype == enumSIProjectEventType.SiteConvert) message = e; };
            foreach ((enumSIIntersectionTypes type, enumSIApproachControl minor) in new[] { (enumSIIntersectionTypes.TwoWayStop, enumSIApproachControl.Stop), (enumSIIntersectionTypes.GivewayYield, enumSIApproachControl.GiveWay) })
            {
                project.ConvertSites(new List<Site> { site }, type, null, 1, 0, 1, enumSIIDSeparatorOptions.None);
                site = (Site)message.eventdata2;
                var intersectionType = (enumSIIntersectionTypes)(int)message.eventdata1;
                Assert.True(intersectionType == (minor == enumSIApproachControl.Stop ? enumSIIntersectionTypes.TwoWayStop : enumSIIntersectionTypes.TwoWayGiveWay));
                string majorLegs = string.Join(", ", site.SortedLegs.Where(l => (enumSIApproachControl)l.Approach_control == enumSIApproachControl.Uncontrolled).Select(l => Strings.GetString("enumLegOrientationsShort_" + l.Orientation)));
                string minorLegs = string.Join(", ", site.SortedLegs.Where(l => (enumSIApproachControl)l.Approach_control == minor).Select(l => Strings.GetString("enumLegOrientationsShort_" + l.Orientation)));
                string template = Strings.GetString(minor == enumSIApproachControl.Stop ? "stringSiteConversionTwoWayStop" : "stringSiteConversionTwoWayGiveWay");
                Assert.EndsWith("major road E, W, minor road N, S", string.Format(template, majorLegs, minorLegs));
                AsyncCompletedEventArgs completion = null;
                site.SIDRUNSiteProcessingComplete += (s, e) => completion = e;
                site.Process();
                Assert.Null(completion.Error);
            }
            // An all-way stop site made from it stops on every leg.
            project.ConvertSites(new List<Site> { site }, enumSIIntersectionTypes.AllWayStop, null, 1, 0, 1, enumSIIDSeparatorOptions.None);
            Assert.All(((Site)message.eventdata2).Legs, l => Assert.Equal((int)enumSIApproachControl.Stop, l.Approach_control));
        }
    }
}

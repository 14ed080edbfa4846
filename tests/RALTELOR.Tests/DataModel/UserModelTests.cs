using System.Collections.Generic;
using System.IO;
using System.Linq;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using Xunit;

namespace RALTELOR.Tests.DataModel
{
    /// <summary>
    /// A user model through the Manage tab's models box, Model Defaults, Import Model and Reset to
    /// Default Model, and a site made with New on it, run on the data as their handlers run it.
    /// </summary>
    public partial class SiteTests
    {
        [Fact]
        public void ANewSiteKeepsItsUserModelAndTheModelCommandsAfterADiscardChangeTheListedModel()
        {
            // The models box lists the model list it read at start; Model Defaults edits its item.
            IEnumerable<Model> modelsBox = SIResourceManager.Models;
            Model standard = SIResourceManager.StandardRightModel;
            Model user = modelsBox.First(m => m.Usermodel && m.Base_model_id == standard.Model_id);
            Model original = SIResourceManager.CloneModel(user, false);
            // The main window saves the project on the events.
            _db.CurrentProject.ProjectEvent += (s, e) => _db.SaveChanges();
            try
            {
                // New on the user model, then Model Defaults' OK (a new signature), saved and reopened:
                // the site has its model, and Site Input Comparison builds its core and external defaults.
                Project project = _db.CurrentProject;
                project.AddNewSite(enumSIIntersectionTypes.Signalised, SIResourceManager.GetModel(user.Signature), null, null, 4);
                Site site = project.AllSites.Last();
                ModelDefaultsOK(user, "EUR");
                Assert.NotNull(site.Model);
                SaveAndReopen();
                site = _db.CurrentProject.AllSites.Single();
                Assert.Equal(user.Name, site.Model.Name);
                Model core = SIResourceManager.Context.Models.FirstOrDefault(i => i.Base_model_id == site.Model.Base_model_id);
                foreach (Model model in new[] { core, site.Model })
                    Assert.Same(model, new Site("Defaults - " + model.DisplayName, site.Sitetype, model, site).Model);

                // Import Model after a discard in Model Defaults: the import dialog lists the user
                // models, the chosen one takes the file's model; Model Defaults then shows it from the
                // models box, and its saved edit is there after a restart.
                user.ModelSite.Costunit = "GBP";
                SIResourceManager.Context.RejectChanges();
                Model file = SIResourceManager.CloneModel(standard, false);
                file.RenewSignature();
                file.ModelSite.Costunit = "JPY";
                string modelFile = Path.Combine(_folder, "imported.model");
                SIResourceManager.WriteModelToFile(file, modelFile);
                Model imported = SIResourceManager.LoadModelFromFile(modelFile);
                imported.InitialiseCreatedModifiedInfo();
                SIResourceManager.ReplaceModel(SIResourceManager.Models.Where(m => m.Usermodel).Single(m => m.Model_id == user.Model_id), imported);
                Assert.Equal("JPY", user.ModelSite.Costunit);
                string current = ModelDefaultsOK(user, "CHF");
                using (var restarted = new SIResourcesDB(SIResourceManager.Context.DatabaseFileName))
                    Assert.Equal("CHF", restarted.Models.Single(m => m.Signature == current).ModelSite.Costunit);

                // Reset to Default Model after a discard, with a site made by New in between: the
                // next New takes the reset model's values.
                user.ModelSite.Costunit = "GBP";
                SIResourceManager.Context.RejectChanges();
                _db.CurrentProject.AddNewSite(enumSIIntersectionTypes.Signalised, SIResourceManager.GetModel(user.Signature), null, null, 4);
                Model reset = SIResourceManager.CloneModel(standard, false);
                reset.Name = user.Name;
                reset.RenewSignature();
                SIResourceManager.ReplaceModel(user, reset);
                _db.CurrentProject.AddNewSite(enumSIIntersectionTypes.Signalised, SIResourceManager.GetModel(user.Signature), null, null, 4);
                Assert.Equal(standard.ModelSite.Costunit, _db.CurrentProject.AllSites.Last().Costunit);
            }
            finally
            {
                SIResourceManager.ReplaceModel(user, original);
            }
        }

        /// <summary>
        /// Model Defaults' OK after an edit, as AcceptChanges saves it; the new signature is the one
        /// the user options then hold.
        /// </summary>
        private static string ModelDefaultsOK(Model model, string costUnit)
        {
            model.ModelSite.Costunit = costUnit;
            model.RenewSignature();
            model.UpdateModifiedInfo();
            SIResourceManager.Context.SaveChanges();
            return model.Signature;
        }
    }
}

using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using AlroVex.SI.Convert.ResModel;
using AlroVex.SI.Resources;
using Xunit;
using ModelV9 = AlroVex.SI.Convert.ResModel.ModelV9;
using ResourceRecords = AlroVex.SI.Entities.ResourcesDB;

namespace RALTELOR.Tests.Database
{
    public class ConversionTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "raltelor-conv-" + Guid.NewGuid().ToString("N"));

        public ConversionTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        [Fact]
        public void AnOldModelFileBecomesAUserModelOnItsBaseModel()
        {
            Model baseModel = SIResourceManager.StandardRightModel;
            string modelFile = Path.Combine(_folder, "base.srm");
            SIResourceManager.WriteModelToFile(baseModel, modelFile);

            var stream = new MemoryStream();
            using (var db = new SIResourcesDB(modelFile))
            {
                // The old file: the base model's records as a user model with its own values.
                ResourceRecords.Model record = db.Set<ResourceRecords.Model>().Local.Single();
                record.Signature = "old-user-model";
                record.Name = "Old model";
                record.Base_model_id = baseModel.Model_id;
                record.Model_sites.Single().Peakflowperiod = 30;
                new DataContractSerializer(typeof(ModelV9.Model)).WriteObject(stream, new ModelV9.Model(record));
            }
            stream.Position = 0;

            Model converted = Model9Importer.ConvertFromStream(stream, false);

            Assert.True(converted.Usermodel);
            Assert.Equal("old-user-model", converted.Signature);
            Assert.Equal("Old model", converted.Name);
            Assert.Equal(baseModel.Base_model_id, converted.Base_model_id);
            Assert.Equal(30, converted.ModelSite.Peakflowperiod);
            Assert.Equal(baseModel.ModelSite.Driveonleft, converted.ModelSite.Driveonleft);
        }
    }
}

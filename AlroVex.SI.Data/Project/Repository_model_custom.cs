using System;
using System.IO;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    /// <summary>
    /// A user model kept with the project, so sites made with it open on another computer: the model
    /// as the model file holds it.
    /// </summary>
    public partial class Repository_model_custom : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Repository_model_custom>
    {
        public Repository_model_custom()
            : this((AlroVex.SI.Entities.ProjectDB.Repository_model_custom)null)
        {
        }

        public Repository_model_custom(AlroVex.SI.Entities.ProjectDB.Repository_model_custom entity)
            : base(entity)
        {
        }

        /// <summary>
        /// Keeps the model: its signature and name, and its model file.
        /// </summary>
        internal Repository_model_custom(Model model)
            : this((AlroVex.SI.Entities.ProjectDB.Repository_model_custom)null)
        {
            Entity.Modelsignature = model.Signature;
            Entity.Displayname = model.Name;
            Entity.Base_model_id = model.Base_model_id;
            string file = Path.GetTempFileName();
            try
            {
                SIResourceManager.WriteModelToFile(model, file);
                Entity.Model_stream = File.ReadAllBytes(file);
            }
            finally
            {
                File.Delete(file);
            }
            _Model = model;
        }

        public string Modelsignature
        {
            get { return Entity.Modelsignature; }
        }

        private Model _Model;

        /// <summary>
        /// The model, read from the kept model file the first time it is asked for.
        /// </summary>
        public Model Model
        {
            get
            {
                if (_Model == null && Entity.Model_stream != null)
                {
                    string file = Path.GetTempFileName();
                    try
                    {
                        File.WriteAllBytes(file, Entity.Model_stream);
                        _Model = SIResourceManager.LoadModelFromFile(file);
                    }
                    finally
                    {
                        File.Delete(file);
                    }
                }
                return _Model;
            }
        }
        public int Base_model_id { get => Entity.Base_model_id; set => Set(Entity.Base_model_id, value, v => Entity.Base_model_id = v, nameof(Base_model_id)); }
    }
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace AlroVex.SI.Resources
{
    /// <summary>
    /// The program's resources: the models of the resource database, the template repository and
    /// the string lookups.
    /// </summary>
    public static partial class SIResourceManager
    {
        /// <summary>
        /// The name of the resource database file in ResourceDatabaseFolder.
        /// </summary>
        private const string ResourceDatabaseFileName = "Resources.db";

        private static SIResourcesDB _context;

        private static readonly object ContextLock = new object();

        #region Licence information

        public static string COMPANYNAME { get; set; }

        public static int LicenseAuthorID { get; set; }

        public static string LicenseProductName { get; set; }

        public static int LicensingMethod { get; set; }

        public static string LicenseCustomerID { get; set; }

        public static string LicenseID { get; set; }

        public static int SoloLicenseCustomerID { get; set; }

        public static int SoloLicenseID { get; set; }

        public static int LicenseCategory { get; set; }

        public static int LicenseType { get; set; }

        public static int LicenseExpiryType { get; set; }

        public static int LicenseLevel { get; set; }

        #endregion

        #region Models

        /// <summary>
        /// The folder of the resource databases (the models and the template repository).
        /// </summary>
        public static string ResourceDatabaseFolder
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
        }

        /// <summary>
        /// The resource database, opened on first use; a new one gets the standard models.
        /// </summary>
        public static SIResourcesDB Context
        {
            get
            {
                // Opened once even when threads (background file operations) ask at the same time.
                lock (ContextLock)
                {
                    if (_context == null)
                    {
                        Directory.CreateDirectory(ResourceDatabaseFolder);
                        var context = new SIResourcesDB(Path.Combine(ResourceDatabaseFolder, ResourceDatabaseFileName));
                        AddStandardModels(context);
                        _context = context;
                    }
                }
                return _context;
            }
        }

        public static IEnumerable<Model> Models
        {
            get { return Context.Models; }
        }

        /// <summary>
        /// The model with the signature, or null.
        /// </summary>
        public static Model GetModel(string signature)
        {
            return Models.FirstOrDefault(m => m.Signature == signature);
        }

        /// <summary>
        /// The model with the id (a model's Base_model_id names the model it was made from), or null.
        /// </summary>
        public static Model GetBaseModel(int modelId)
        {
            return Models.FirstOrDefault(m => m.Model_id == modelId);
        }

        /// <summary>
        /// True when the two models, followed back through the models they were made from, meet in
        /// a common model (a model is its own ancestor).
        /// </summary>
        public static bool HasCommonAncestorModel(string signature1, string signature2)
        {
            var ancestors = new HashSet<int>(Lineage(GetModel(signature1)).Select(m => m.Model_id));
            return Lineage(GetModel(signature2)).Any(m => ancestors.Contains(m.Model_id));
        }

        private static IEnumerable<Model> Lineage(Model model)
        {
            var seen = new HashSet<int>();
            while (model != null && seen.Add(model.Model_id))
            {
                yield return model;
                model = model.Base_model_id == model.Model_id ? null : GetBaseModel(model.Base_model_id);
            }
        }

        public static Model StandardLeftModel
        {
            get { return StandardModel(nameof(StandardLeftModel)); }
        }

        public static Model StandardRightModel
        {
            get { return StandardModel(nameof(StandardRightModel)); }
        }

        public static Model NewSouthWalesModel
        {
            get { return StandardModel(nameof(NewSouthWalesModel)); }
        }

        public static Model NewZealandModel
        {
            get { return StandardModel(nameof(NewZealandModel)); }
        }

        public static Model USHCMMetricModel
        {
            get { return StandardModel(nameof(USHCMMetricModel)); }
        }

        public static Model USHCMUSUnitsModel
        {
            get { return StandardModel(nameof(USHCMUSUnitsModel)); }
        }

        /// <summary>
        /// A standard model of the program: a model that is not a user model, known by its resource
        /// name.
        /// </summary>
        private static Model StandardModel(string resourceName)
        {
            return Models.FirstOrDefault(m => !m.Usermodel && m.Resource_name == resourceName);
        }

        /// <summary>
        /// A copy of the model with every stored value and record; with addToResources the copy is
        /// added to the resource database (saved with its next SaveChanges).
        /// </summary>
        public static Model CloneModel(Model model, bool addToResources)
        {
            if (model == null)
                return null;

            var copy = new Model((AlroVex.SI.Entities.ResourcesDB.Model)CopyRecord(model.Entity));
            if (addToResources)
                Context.AddModel(copy);
            return copy;
        }

        /// <summary>
        /// Gives the target model the values and records of the source model and saves the resource
        /// database; the target keeps its id, its place and whether it is a user model.
        /// </summary>
        public static void ReplaceModel(Model target, Model source)
        {
            var copy = (AlroVex.SI.Entities.ResourcesDB.Model)CopyRecord(source.Entity);
            var record = target.Entity;
            foreach (PropertyInfo property in RecordProperties(record.GetType()))
            {
                if (property.Name == "Model_id" || property.Name == "Position" || property.Name == "Usermodel")
                    continue;
                if (IsCollection(property))
                {
                    object children = property.GetValue(record);
                    property.PropertyType.GetMethod("Clear").Invoke(children, null);
                    foreach (object child in (IEnumerable)property.GetValue(copy))
                    {
                        child.GetType().GetProperty("Model").SetValue(child, record);
                        property.PropertyType.GetMethod("Add").Invoke(children, new[] { child });
                    }
                }
                else
                {
                    property.SetValue(record, property.GetValue(copy));
                }
            }
            target.Reload();
            Context.SaveChanges();
        }

        /// <summary>
        /// Writes the model to a model file: a resource database holding that one model.
        /// </summary>
        public static void WriteModelToFile(Model model, string filename)
        {
            if (File.Exists(filename))
                File.Delete(filename);
            using (var db = new SIResourcesDB(filename))
            {
                db.AddModel(new Model((AlroVex.SI.Entities.ResourcesDB.Model)CopyRecord(model.Entity)));
                db.SaveChanges();
            }
        }

        /// <summary>
        /// Reads the model of a model file written by WriteModelToFile; the model is not part of the
        /// resource database.
        /// </summary>
        public static Model LoadModelFromFile(string filename)
        {
            if (!File.Exists(filename))
                throw new FileNotFoundException(null, filename);
            using (var db = new SIResourcesDB(filename))
            {
                Model model = db.Models.FirstOrDefault();
                if (model == null)
                    throw new InvalidDataException(string.Format("The file \"{0}\" holds no model.", filename));
                return new Model((AlroVex.SI.Entities.ResourcesDB.Model)CopyRecord(model.Entity));
            }
        }

        #endregion

        #region Record copies

        private static IEnumerable<PropertyInfo> RecordProperties(Type type)
        {
            return type.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.CanRead && p.CanWrite);
        }

        private static bool IsCollection(PropertyInfo property)
        {
            return property.PropertyType.IsGenericType && property.PropertyType.GetGenericTypeDefinition() == typeof(ICollection<>);
        }

        /// <summary>
        /// A new record with the stored values of the record and copies of its child records; keys
        /// are left for the database to give.
        /// </summary>
        private static object CopyRecord(object record)
        {
            Type type = record.GetType();
            object copy = Activator.CreateInstance(type);
            foreach (PropertyInfo property in RecordProperties(type))
            {
                if (property.Name == type.Name + "_id" || property.Name == "Model_id" || property.PropertyType == typeof(AlroVex.SI.Entities.ResourcesDB.Model))
                    continue;
                if (IsCollection(property))
                {
                    object children = property.GetValue(copy);
                    foreach (object child in (IEnumerable)property.GetValue(record))
                    {
                        object childCopy = CopyRecord(child);
                        childCopy.GetType().GetProperty("Model")?.SetValue(childCopy, copy);
                        property.PropertyType.GetMethod("Add").Invoke(children, new[] { childCopy });
                    }
                }
                else
                {
                    property.SetValue(copy, property.GetValue(record));
                }
            }
            return copy;
        }

        #endregion
    }
}

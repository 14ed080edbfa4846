using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace AlroVex.SI.Data
{
    /// <summary>
    /// Maps every stored record of a record namespace (AlroVex.SI.Entities.ProjectDB for the project
    /// database, AlroVex.SI.Entities.ResourcesDB for the resource database) by its naming rules:
    /// the key of record X is X_id; a parent reference N of record type P is held by the column its
    /// [ForeignKey] names, else N_id (or P_id), and pairs with the parent's child collection that
    /// names N as its inverse property,
    /// else its one child collection of this record type (with several, the one whose name ends with
    /// "_as_" + N); a child collection that no reference pairs with is
    /// held by the column P_id of the child.
    /// </summary>
    internal static class ProjectDBModel
    {
        internal const string ProjectNamespace = "AlroVex.SI.Entities.ProjectDB";

        internal const string ResourcesNamespace = "AlroVex.SI.Entities.ResourcesDB";

        /// <summary>
        /// The record types of a database: the classes of its record namespace that carry their key
        /// property.
        /// </summary>
        internal static List<Type> RecordTypes(string recordNamespace)
        {
            return typeof(ProjectDBModel).Assembly.GetTypes()
                .Where(t => t.IsClass && !t.IsAbstract && t.Namespace == recordNamespace && KeyProperty(t) != null)
                .OrderBy(t => t.Name, StringComparer.Ordinal)
                .ToList();
        }

        internal static PropertyInfo KeyProperty(Type recordType)
        {
            return recordType.GetProperty(recordType.Name + "_id", BindingFlags.Public | BindingFlags.Instance);
        }

        private static IEnumerable<PropertyInfo> MappedProperties(Type recordType)
        {
            return recordType.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0
                            && p.GetCustomAttribute<System.ComponentModel.DataAnnotations.Schema.NotMappedAttribute>() == null);
        }

        private static Type CollectionElement(PropertyInfo property)
        {
            Type type = property.PropertyType;
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(ICollection<>))
                return type.GetGenericArguments()[0];
            return null;
        }

        internal static void Configure(ModelBuilder modelBuilder, string recordNamespace)
        {
            List<Type> recordTypes = RecordTypes(recordNamespace);
            HashSet<Type> records = new HashSet<Type>(recordTypes);

            foreach (Type record in recordTypes)
            {
                EntityTypeBuilder builder = modelBuilder.Entity(record);
                builder.ToTable(record.Name);
                builder.HasKey(KeyProperty(record).Name);
            }

            // The child collections already paired with a parent reference.
            HashSet<PropertyInfo> pairedCollections = new HashSet<PropertyInfo>();

            foreach (Type record in recordTypes)
            {
                List<PropertyInfo> references = MappedProperties(record).Where(p => records.Contains(p.PropertyType)).ToList();
                foreach (PropertyInfo reference in references)
                {
                    Type parent = reference.PropertyType;
                    string foreignKey = reference.GetCustomAttribute<System.ComponentModel.DataAnnotations.Schema.ForeignKeyAttribute>()?.Name
                        ?? (record.GetProperty(reference.Name + "_id") != null ? reference.Name + "_id"
                        : references.Count(r => r.PropertyType == parent) == 1 && record.GetProperty(parent.Name + "_id") != null ? parent.Name + "_id"
                        : null);
                    // A reference without a column of its own is the other side of a one-to-one
                    // link whose column the parent holds; that side configures it.
                    if (foreignKey == null)
                    {
                        PropertyInfo back = MappedProperties(parent).FirstOrDefault(p => p.PropertyType == record && parent.GetProperty(p.Name + "_id") != null);
                        if (back != null)
                            continue;
                        foreignKey = reference.Name + "_id";
                    }

                    List<PropertyInfo> collections = MappedProperties(parent).Where(p => CollectionElement(p) == record && !pairedCollections.Contains(p)).ToList();
                    PropertyInfo inverse = collections.FirstOrDefault(c => c.GetCustomAttribute<System.ComponentModel.DataAnnotations.Schema.InversePropertyAttribute>()?.Property == reference.Name)
                        ?? (collections.Count == 1 && references.Count(r => r.PropertyType == parent) == 1
                            ? collections[0]
                            : collections.FirstOrDefault(c => c.Name.EndsWith("_as_" + reference.Name, StringComparison.Ordinal)));
                    PropertyInfo oneToOne = inverse == null
                        ? MappedProperties(parent).FirstOrDefault(p => p.PropertyType == record && parent.GetProperty(p.Name + "_id") == null)
                        : null;

                    if (inverse != null)
                    {
                        pairedCollections.Add(inverse);
                        modelBuilder.Entity(record).HasOne(parent, reference.Name).WithMany(inverse.Name).HasForeignKey(foreignKey);
                    }
                    else if (oneToOne != null)
                    {
                        modelBuilder.Entity(record).HasOne(parent, reference.Name).WithOne(oneToOne.Name).HasForeignKey(record, foreignKey);
                    }
                    else
                    {
                        modelBuilder.Entity(record).HasOne(parent, reference.Name).WithMany().HasForeignKey(foreignKey);
                    }
                }
            }

            foreach (Type parent in recordTypes)
            {
                foreach (PropertyInfo collection in MappedProperties(parent).Where(p => CollectionElement(p) != null && records.Contains(CollectionElement(p)) && !pairedCollections.Contains(p)))
                {
                    modelBuilder.Entity(parent).HasMany(CollectionElement(collection), collection.Name).WithOne().HasForeignKey(parent.Name + "_id");
                }
            }
        }
    }
}

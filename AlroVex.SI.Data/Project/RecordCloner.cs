using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace AlroVex.SI.Data
{
    /// <summary>
    /// Deep copies of stored records: a record with the records of its child collections, as new
    /// records (key 0) that are saved when the copy joins the project. References between records
    /// of the copied tree point to the copies; references out of the tree stay, except those of the
    /// root, which the caller links anew. Network, route, assignment and output records are not
    /// copied.
    /// </summary>
    internal static class RecordCloner
    {
        private const string RecordNamespace = "AlroVex.SI.Entities.ProjectDB";

        private static bool IsRecord(Type type)
        {
            return type != null && type.IsClass && type.Namespace == RecordNamespace;
        }

        private static bool IsCopiedWithParent(Type recordType)
        {
            string name = recordType.Name;
            return !(name.StartsWith("Network", StringComparison.Ordinal) || name.StartsWith("Route", StringComparison.Ordinal)
                || name.StartsWith("Assign", StringComparison.Ordinal) || name.StartsWith("Effected", StringComparison.Ordinal)
                || name.StartsWith("Output", StringComparison.Ordinal));
        }

        /// <summary>
        /// References the copy owns rather than shares: map locations.
        /// </summary>
        private static bool IsOwnedReference(Type type)
        {
            return type.Name == "MapCoordinate";
        }

        private static Type CollectionElement(Type type)
        {
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(ICollection<>))
                return type.GetGenericArguments()[0];
            return null;
        }

        public static T Clone<T>(T record, IEnumerable<string> skippedCollections = null) where T : class
        {
            var skipped = new HashSet<string>(skippedCollections ?? Enumerable.Empty<string>());
            var copies = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            T copy = (T)CopyTree(record, skipped, copies);
            foreach (var pair in copies.ToList())
                LinkReferences(pair.Key, pair.Value, pair.Key == record, copies);
            return copy;
        }

        private static object CopyTree(object record, HashSet<string> skipped, Dictionary<object, object> copies)
        {
            Type type = record.GetType();
            object copy = Activator.CreateInstance(type);
            copies.Add(record, copy);
            foreach (PropertyInfo property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0))
            {
                Type propertyType = property.PropertyType;
                Type element = CollectionElement(propertyType);
                if (element != null)
                {
                    if (!IsRecord(element) || !IsCopiedWithParent(element) || skipped.Contains(property.Name))
                        continue;
                    var source = (IEnumerable)property.GetValue(record);
                    var target = property.GetValue(copy);
                    MethodInfo add = typeof(ICollection<>).MakeGenericType(element).GetMethod("Add");
                    // A child that another collection of the tree holds as well (a movement's
                    // class records under their class) is copied once and listed in both.
                    foreach (object child in source.Cast<object>().ToList())
                    {
                        add.Invoke(target, new[] { copies.TryGetValue(child, out object childCopy) ? childCopy : CopyTree(child, skipped, copies) });
                    }
                }
                else if (IsRecord(propertyType))
                {
                    object referenced = property.GetValue(record);
                    if (referenced != null && IsOwnedReference(propertyType) && !copies.ContainsKey(referenced))
                        CopyTree(referenced, skipped, copies);
                }
                else if (property.Name == type.Name + "_id")
                {
                    // The copy is a new record: its key comes when it is saved.
                }
                else
                {
                    object value = property.GetValue(record);
                    property.SetValue(copy, value is byte[] bytes ? bytes.Clone() : value);
                }
            }
            return copy;
        }

        private static void LinkReferences(object record, object copy, bool isRoot, Dictionary<object, object> copies)
        {
            foreach (PropertyInfo property in record.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.CanRead && p.CanWrite && IsRecord(p.PropertyType)))
            {
                object referenced = property.GetValue(record);
                if (referenced == null)
                    continue;
                if (copies.TryGetValue(referenced, out object referencedCopy))
                    property.SetValue(copy, referencedCopy);
                else if (!isRoot)
                    property.SetValue(copy, referenced);
            }
        }
    }
}

/*
 * Turns a sequence of objects into CSV text by reflection. ToCsv reads the public instance
 * properties of the type argument T, and Sort drops those marked IgnoreDataMember and orders the
 * rest. GetNameOrDescription picks each header, and ToCsvFields writes one row per object from the
 * same ordered property array, so header and row columns line up.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;

namespace BRILERO.Core.Helper
{

    public static class CSVHelper
    {

        public static string ToCsv<T>(string separator, IEnumerable<T> objectlist)
        {
            // Properties come from the compile-time T, not from each object's runtime type, so
            // members that only a subclass adds never become columns.
            PropertyInfo[] properties = typeof (T).GetProperties( BindingFlags.Public | BindingFlags.Instance );
            PropertyInfo[] pr = Sort(properties).ToArray();

            var headerNames = new string[ pr.Count() ];

            for (int i = 0; i < pr.Count(); i++)
            {
                headerNames[i] = GetNameOrDescription(pr[i]);
            }

            var header = string.Join(separator, headerNames);
            var csvdata = new StringBuilder();
            csvdata.AppendLine(header);

            foreach (var o in objectlist)
                csvdata.AppendLine(ToCsvFields(separator, pr, o));

            return csvdata.ToString();
        }

        private static PropertyInfo[] Sort(PropertyInfo[] properties)
        {
            var sortedItems = new List<System.Tuple<PropertyShortInfo, PropertyInfo>>();
            foreach (var item in properties)
            {
                if (!Ignore(item))
                {
                    var tuple = new System.Tuple<PropertyShortInfo, PropertyInfo>(GetShortInfo(item), item);
                    sortedItems.Add(tuple);
                }
            }
            // PropertyShortInfo has no equality override, so each lookup key is a distinct
            // instance and every group holds a single property; the grouping only carries the key
            // for sorting. Order is compared first: a DataMember without an explicit Order has the
            // attribute's default of -1 and sorts before plain properties, which get 0.
            return sortedItems
                .ToLookup(i => i.Item1, j => j.Item2)
                .OrderBy(lk => lk.Key.Order)
                .ThenBy(i => i.Key.Name).SelectMany(x => x.ToList()).ToArray();
        } 

        private static bool Ignore(PropertyInfo prop)
        {
            var attributes = prop.GetCustomAttributes(true);
            if (attributes != null)
            {
                return attributes.Any(a => a is IgnoreDataMemberAttribute);
            }
            return false;
        }

        private static PropertyShortInfo GetShortInfo(PropertyInfo prop)
        {
            object[] attributes = prop.GetCustomAttributes(true);
            var result = new PropertyShortInfo();
            var dataMember =
                attributes.Where(a => a is DataMemberAttribute).FirstOrDefault();
            if (dataMember != null)
            {
                DataMemberAttribute attr = (DataMemberAttribute) dataMember;
                result.Order = attr.Order;
                result.Name = attr.Name;
            }
            else
            {
                result.Order = 0;
                result.Name = prop.Name;
            }
            return result;
        }

        private static string GetNameOrDescription(PropertyInfo prop)
        {
            var attributes = prop.GetCustomAttributes(true);
            // Only the first attribute is checked, so the DataMember Name becomes the header only
            // when that attribute comes first and has a Name.
            if (attributes.Any())
            {
                var attr = attributes[0] as DataMemberAttribute;
                if (attr != null && attr.Name != null)
                {
                    return attr.Name;
                }
            }
            return prop.Name;
        }

        public static string ToCsvFields(string separator, PropertyInfo[] properties, object o)
        {
            var fields = new StringBuilder();

            foreach (var pi in properties)
            {
                if (fields.Length > 0)
                    fields.Append(separator);
                var val = pi.GetValue(o);
                if (val != null)
                {
                    var s = val.ToString();
                    // A value containing the separator, a double quote, CR or LF is wrapped in
                    // quotes with its inner quotes doubled. For example, with separator "," the
                    // text a"b,c becomes "a""b,c".
                    if (s != null && ((!string.IsNullOrEmpty(separator) && s.Contains(separator)) || s.IndexOfAny(new[] { '"', '\r', '\n' }) >= 0))
                        s = "\"" + s.Replace("\"", "\"\"") + "\"";
                    fields.Append(s);
                }    
            }

            return fields.ToString();
        }
    }

    class PropertyShortInfo
    {
        internal int Order { get; set; }
        internal string Name { get; set; }
    }
}

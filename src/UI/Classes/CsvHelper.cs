using System.Collections.Generic;
using System.IO;
using AlroVex.Tools;

namespace AlroVex.SI.UI.Classes
{
    /// <summary>
    /// Splits pasted table text into fields: a comma-separated record (quoted fields allowed), or
    /// plain text with one row a line and tabs between the fields, as spreadsheets copy it.
    /// </summary>
    public static class CsvHelper
    {
        /// <summary>
        /// The fields of one comma-separated record; null for an empty record.
        /// </summary>
        public static string[] ParseLineCommaSeparated(string line)
        {
            return new CsvReader(new StringReader(line ?? string.Empty)).ReadHeaderLine();
        }

        /// <summary>
        /// The rows of tab-separated text; the empty line after a final line break is no row.
        /// </summary>
        public static List<string[]> ParseText(string text)
        {
            var rows = new List<string[]>();
            using (var reader = new StringReader(text ?? string.Empty))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    rows.Add(line.Split('\t'));
                }
            }

            return rows;
        }
    }
}

using System.Collections.Generic;
using System.IO;
using System.Text;

namespace AlroVex.Tools
{
    /// <summary>
    /// Reads a comma-separated table: a header line naming the columns, then one record a line.
    /// Fields may be quoted ("a, b"), with "" standing for a quote inside a quoted field.
    /// </summary>
    public class CsvReader
    {
        private readonly TextReader _reader;

        private string[] _header;

        public CsvReader(TextReader reader)
        {
            _reader = reader;
        }

        /// <summary>
        /// Reads the column names; null at the end of the text.
        /// </summary>
        public string[] ReadHeaderLine()
        {
            string line = _reader.ReadLine();
            _header = line == null ? null : ParseLine(line);
            return _header;
        }

        /// <summary>
        /// The next record, its fields named by the header; null at the end of the table (the end
        /// of the text or an empty line).
        /// </summary>
        public CsvRecord ReadRecordLine()
        {
            string line = _reader.ReadLine();
            if (string.IsNullOrEmpty(line))
                return null;
            return new CsvRecord(_header ?? new string[0], ParseLine(line));
        }

        private static string[] ParseLine(string line)
        {
            var fields = new List<string>();
            var field = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < line.Length; i++)
            {
                char c = line[i];
                if (quoted)
                {
                    if (c == '"' && i + 1 < line.Length && line[i + 1] == '"')
                    {
                        field.Append('"');
                        i++;
                    }
                    else if (c == '"')
                        quoted = false;
                    else
                        field.Append(c);
                }
                else if (c == '"')
                    quoted = true;
                else if (c == ',')
                {
                    fields.Add(field.ToString());
                    field.Clear();
                }
                else
                    field.Append(c);
            }
            fields.Add(field.ToString());
            return fields.ToArray();
        }
    }
}

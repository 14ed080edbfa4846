/*
 * Reads the clipboard into rows of fields, preferring CSV data and falling back to plain text,
 * with both parsed by CsvHelper.
 */
namespace AlroVex.SI.UI.Classes
{
    using System.Windows;
    using System.Collections.Generic;
    using System.Linq;

    public static class ClipboardHelper
    {
        public delegate string[] ParseFormat(string value);

        public static List<string[]> ParseClipboardData()
        {
            var compromise = new List<string[]>();
            string[] words;

            var data = Clipboard.GetDataObject();

            if (data != null)
            {
                var formats = data.GetFormats();

                if (formats.Contains(DataFormats.CommaSeparatedValue))
                {
                    var csvObject = data.GetData(DataFormats.CommaSeparatedValue);
                    // CSV data can arrive as a string or as a stream; a stream is read to the end
                    // and trailing NUL characters are trimmed from it.
                    var csvText = csvObject as string ?? (csvObject is System.IO.Stream csvStream ? new System.IO.StreamReader(csvStream).ReadToEnd().TrimEnd('\0') : string.Empty);
                    // Records are split on CRLF only, so a trailing CRLF yields a final empty
                    // record that is still handed to the parser.
                    var CSVRecords = csvText.Split(["\r\n"], System.StringSplitOptions.None);

                    for (var i = 0; i < CSVRecords.Length; i++)
                    {
                        words = CsvHelper.ParseLineCommaSeparated(CSVRecords[i]);

                        if (words != null)
                        {
                            compromise.Add(words);
                        }
                    }
                }
                else if (formats.Contains(DataFormats.Text))
                {
                    compromise = CsvHelper.ParseText((string)data.GetData(DataFormats.Text));
                }
            }
            else
            {
                // A missing data object gives an empty list, as does one that holds neither CSV
                // nor text.
                compromise = [];
            }

            return compromise;
        }
    }
}

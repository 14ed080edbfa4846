using System.Text.Json;

namespace AlroVex.SI.UI.Classes
{
    /// <summary>
    /// The options the program's JSON files are written with: indented, and read back with the
    /// serializer's defaults.
    /// </summary>
    public static class JsonHelper
    {
        public static readonly JsonSerializerOptions JsonSerializerOptions = new JsonSerializerOptions { WriteIndented = true };
    }
}

using System;
using System.Globalization;

namespace AlroVex.SI.Data
{
    /// <summary>
    /// A message of a run of the analysis: its type (1 warning, 3 error), its source (0 the
    /// processing) and its text.
    /// </summary>
    public partial class SIDiagnostic : EntityWrapper<AlroVex.SI.Entities.ProjectDB.SIDiagnostic>
    {
        internal const int TypeWarning = 1, TypeError = 3, SourceProcessing = 0;

        public SIDiagnostic()
            : this(null)
        {
        }

        public SIDiagnostic(AlroVex.SI.Entities.ProjectDB.SIDiagnostic entity)
            : base(entity)
        {
            if (string.IsNullOrEmpty(Entity.Log_time_string))
                Entity.Log_time_string = DateTime.UtcNow.ToString("o", CultureInfo.InvariantCulture);
        }

        public string Message { get => Entity.Message; set => Set(Entity.Message, value, v => Entity.Message = v, nameof(Message)); }
        public int Message_source { get => Entity.Message_source; set => Set(Entity.Message_source, value, v => Entity.Message_source = v, nameof(Message_source)); }
        public int Message_type { get => Entity.Message_type; set => Set(Entity.Message_type, value, v => Entity.Message_type = v, nameof(Message_type)); }

        internal Site _Site;
    }
}

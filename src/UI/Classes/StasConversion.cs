using System;

namespace AlroVex.SI.Convert.STAS
{
    /// <summary>
    /// A STAS project conversion as the main window reads it when one completes: the file the
    /// converted project was written to.
    /// </summary>
    public class StasConverter
    {
        public string ConvertedFilename;
    }

    /// <summary>
    /// Reports a completed STAS conversion; Message holds the diagnostics for the user, null when
    /// there are none.
    /// </summary>
    public class StasConversionCompleteEventArgs : EventArgs
    {
        public string Message { get; set; }
    }
}

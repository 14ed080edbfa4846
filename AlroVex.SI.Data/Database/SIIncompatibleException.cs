using System;

namespace AlroVex.SI.Data
{
    /// <summary>
    /// Raised when a file is not a project file this version of the program can open.
    /// </summary>
    public class SIIncompatibleException : Exception
    {
        public SIIncompatibleException(string message)
            : base(message)
        {
        }
    }
}

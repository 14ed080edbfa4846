/*
 * Carries a background file operation's kind, the file name involved and the exception (null on
 * success) to OperationStarted and OperationCompleted handlers.
 */
using System;

namespace AlroVex.SI.UI.Classes
{
    public class BackgroundProjectFileOperationEventArgs : EventArgs
    {
        public enumSIBackgroundProjectFileOperations operation;
        public string filename;
        public Exception exception;

        public BackgroundProjectFileOperationEventArgs(enumSIBackgroundProjectFileOperations operation, string filename, Exception exception)
        {
            this.operation = operation;
            this.filename = filename;
            this.exception = exception;
        }
    }
}

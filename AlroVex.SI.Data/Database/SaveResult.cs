namespace AlroVex.SI.Data
{
    /// <summary>
    /// The outcome of writing a project file.
    /// </summary>
    public enum SaveStatus
    {
        Success,
        Error,
        ReadOnlyError
    }

    /// <summary>
    /// The outcome of writing a project file, with the error text when it failed.
    /// </summary>
    public class SaveResult
    {
        public SaveResult(SaveStatus status, string message)
        {
            Status = status;
            Message = message;
        }

        public SaveStatus Status { get; }

        public string Message { get; }
    }
}

using System;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data.SIDRUN
{
    /// <summary>
    /// How a run of the analysis engine ended, when it did not end normally: the class of the
    /// completion and its message.
    /// </summary>
    public class ESIDRUNProcessingCompletion : Exception
    {
        public ESIDRUNProcessingCompletion(enumSIResourcesSIDRUNCompletionClass completionClass, string message)
            : base(message)
        {
            CompletionClass = completionClass;
        }

        public enumSIResourcesSIDRUNCompletionClass CompletionClass { get; }
    }
}

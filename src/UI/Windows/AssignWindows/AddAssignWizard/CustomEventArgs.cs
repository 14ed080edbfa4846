using System;

namespace AlroVex.SI.UI.Classes
{
    /// <summary>
    /// The step of the add assignment wizard an ActionTriggered event reports: Message holds the
    /// name of the AssignNetworkEvents member, which the pages and the dialog switch on.
    /// </summary>
    public class CustomEventArgs : EventArgs
    {
        /// <summary>
        /// The wizard passes 0 as the second argument with every message; nothing reads it.
        /// </summary>
        public CustomEventArgs(string message, int value)
        {
            Message = message;
        }

        public string Message { get; }
    }
}

/*
 * Holds one console message: an integer class, its text and a timestamp.
 */
using System;

namespace AlroVex.SI.UI.Classes
{
    /// <summary>
    /// This class contains a standard Intersection Console Message.
    /// </summary>
    public class ConsoleMessage
    {

        /// <summary>
        /// All three values are set only here and are exposed through read-only properties, so a
        /// message cannot change after it is built.
        /// </summary>
        public ConsoleMessage(int messageclass,
                              string message,
                              DateTime messagetime)
        {
            _messageclass = messageclass;
            _message = message;
            _messagetime = messagetime;
        }


        private int _messageclass;
        public int MessageClass
        {
            get
            {
                return _messageclass;
            }
        }


        private string _message;
        public string Message
        {
            get
            {
                return _message;
            }
        }


        private DateTime _messagetime;
        public DateTime MessageTime
        {
            get
            {
                return _messagetime;
            }
        }
    }
}

using System;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    /// <summary>
    /// What happened in the project: a name (eventdata), a position or progress (eventdata1) and the
    /// object concerned (eventdata2), as each event type fills them.
    /// </summary>
    public class ProjectEventArgs : EventArgs
    {
        public ProjectEventArgs(enumSIProjectEventType eventtype, object eventdata, object eventdata1, object eventdata2)
        {
            this.eventtype = eventtype;
            this.eventdata = eventdata;
            this.eventdata1 = eventdata1;
            this.eventdata2 = eventdata2;
        }

        public enumSIProjectEventType eventtype { get; }

        public object eventdata { get; }

        public object eventdata1 { get; }

        public object eventdata2 { get; }
    }
}

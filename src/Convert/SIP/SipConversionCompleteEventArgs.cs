namespace AlroVex.SI.Convert.SIP;

using System;

/// <summary>
/// Event payload raised once a legacy project conversion finishes.
/// </summary>
public class SipConversionCompleteEventArgs : EventArgs
{
    /// <summary>
    /// Text meant for display to the user; it stays null unless set.
    /// </summary>
    public string Message { get; set; }
}

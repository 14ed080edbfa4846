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

    /// <summary>
    /// Whether the converted file was a SIP file.
    /// </summary>
    public bool IsSipFile { get; set; }

    /// <summary>
    /// Whether the SIP file held a user-defined calibration of entry capacities.
    /// </summary>
    public bool UserCalibration { get; set; }

    /// <summary>
    /// Whether an error was met during the conversion.
    /// </summary>
    public bool Error { get; set; }

    /// <summary>
    /// Whether the calibrated entry capacities were transferred to the new site file.
    /// </summary>
    public bool CalibratedCapacitiesTransferred { get; set; }
}

namespace AlroVex.SI.Convert.SIP;

using System;

/// <summary>
/// How many projects a conversion run converts: one, or a batch one after another.
/// </summary>
public enum SipConversionMode
{
    Single,
    Multiple
}

/// <summary>
/// The stage a conversion progress report is about: the sites, or the networks after them.
/// </summary>
public enum SipConversionProgressMsgTypes
{
    Site,
    Network
}

/// <summary>
/// Event payload of a conversion's progress: the share done and the item being converted.
/// </summary>
public class SipConversionProgressEventArgs : EventArgs
{
    public SipConversionProgressEventArgs(double progressPercent, int numCurrentSite, int numTotalSites, string nameCurrentSite, SipConversionProgressMsgTypes msgType)
    {
        this.progressPercent = progressPercent;
        this.numCurrentSite = numCurrentSite;
        this.numTotalSites = numTotalSites;
        this.nameCurrentSite = nameCurrentSite;
        this.msgType = msgType;
    }

    /// <summary>
    /// The share of the conversion done, 0 to 100.
    /// </summary>
    public double progressPercent { get; }

    public int numCurrentSite { get; }

    public int numTotalSites { get; }

    public string nameCurrentSite { get; }

    public SipConversionProgressMsgTypes msgType { get; }
}

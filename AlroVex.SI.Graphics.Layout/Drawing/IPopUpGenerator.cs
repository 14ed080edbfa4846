namespace AlroVex.SI.Graphics.Layout.Drawing
{
    /// <summary>
    /// A drawing element that opens information pop-ups; the report tabs ask the elements of a
    /// layout whether one is open, to offer closing them.
    /// </summary>
    public interface IPopUpGenerator
    {
        bool HasPopUp();
    }
}

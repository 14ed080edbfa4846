namespace AlroVex.SI.UI
{
    /// <summary>
    /// Defines a control that can be printed to a frame.
    /// </summary>
    public interface IPrintableControl
    {
        /// <summary>
        /// Prints the control to a frame.
        /// </summary>
        void Print();
    }

    /// <summary>
    /// Defines a control that can be print previewed.
    /// </summary>
    public interface IPrintPreviewableControl
    {
        /// <summary>
        /// Shows a print preview of the control.
        /// </summary>
        void PrintPreview();
    }

    /// <summary>
    /// Defines a control that can be copied to the Windows Clipboard.
    /// </summary>
    public interface IClipboardCopyableControl
    {
        /// <summary>
        /// Copies the control to the Windows Clipboard.
        /// </summary>
        void CopyToClipboard();
    }
}

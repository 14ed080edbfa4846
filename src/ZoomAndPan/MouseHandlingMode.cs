/*
 * Declares two mouse handling states for zoom and pan: None and Panning.
 */
namespace ZoomAndPan {
    public enum MouseHandlingMode {
        None, Panning
    }
}

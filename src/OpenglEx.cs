/*
 * Declares the choices a rendering test can take (scene, framebuffer API, pixel format) and the
 * callback interface through which it logs, reports errors and progress, and notifies.
 */
namespace openglex
{
    public enum TEST_SCENE : int
    {
        Iron_Fist_Boxing_King, Iron_Fist_Boxing_Kings, Cube, Multiple_Cubes
    }

    public enum TEST_FRAMEBUFFER_API : int
    {
        Simple, PixelBuffer, FrameBufferObject
    }

    public enum TEST_FRAMEBUFFER_FORMAT : int
    {
        RGB, FLOAT
    }

    public interface ViewController
    {
        void LogPrintf(string value);
        void LogError(string value);
        void ReportProgress(int percent, string comment);
        void Notify(string value);
    }
}

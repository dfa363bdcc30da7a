/*
 * Internal contract for showing a text message through a single Display call.
 */
namespace ZWLibrary
{
    interface IZWDisplay
    {
        void Display(string msg);
    }
}

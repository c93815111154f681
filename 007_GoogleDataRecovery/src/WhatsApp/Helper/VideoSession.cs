/*
 * Renders a video file like FileSession, swapping in the video icon.
 */
namespace WhatsApp.Helper
{
    public class VideoSession : FileSession
    {
        public VideoSession(string name, string size, string algin) : base(name, size, algin)
        {
            Icon = System.IO.Path.Combine(baseIconPath, "video@2x.png");
        }
    }
}

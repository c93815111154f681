/*
 * Shows a video attachment with the file bubble's layout, only swapping in a video icon.
 */
using System.IO;

namespace ChatSessionSerializer
{
    public class VideoSession : FileSession
    {
        public VideoSession(string name, string size, string algin) : base(name, size, algin)
        {
            this.Icon = Path.Combine(baseIconPath, "video@2x.png");
        }
    }
}

/*
 * Loads resources embedded in the executing assembly, adding the prefix "HouseResource." to the
 * name; for example, "App.ico" reads "HouseResource.App.ico".
 */
using System.Drawing;
using System.IO;
using System.Reflection;

namespace HouseResource
{
    /// <summary>
    /// 内嵌的图标与图片(空白占位图)
    /// </summary>
    public static class ResourceManager
    {
        public static Icon Icon
        {
            // Each access builds a new Icon from a new stream, and unlike GetImage it does not
            // check for a missing resource.
            get { return new Icon(GetStream("App.ico")); }
        }

        /// <summary>
        /// 按名称取图片, 如 "Images.Toolbar.006.png"
        /// </summary>
        public static Image GetImage(string name)
        {
            Stream stream = GetStream(name);
            // A missing resource gives null. The stream is left open because Image.FromStream
            // needs it for the image's lifetime.
            return stream == null ? null : Image.FromStream(stream);
        }

        private static Stream GetStream(string name)
        {
            return Assembly.GetExecutingAssembly().GetManifestResourceStream("HouseResource." + name);
        }
    }
}

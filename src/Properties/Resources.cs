/*
 * Builds the file paths of the house list page style images in the program's Images folder; each
 * property returns a path string and does not load the file or check that it exists. The parts are
 * joined by plain concatenation, so GetCurrentPath must end with a separator.
 */
namespace HouseClient.WebInfoExtracter.Properties
{
    /// <summary>
    /// 房源列表页样式用到的图片(程序目录下 Images 中的空白占位图)
    /// </summary>
    internal static class Resources
    {
        public static string filter_Path
        {
            get { return Program.GetCurrentPath() + "Images/filter.png"; }
        }

        public static string list_searchbar_bg3_Path
        {
            get { return Program.GetCurrentPath() + "Images/list_searchbar_bg3.png"; }
        }

        public static string filter_bg_5x150_Path
        {
            get { return Program.GetCurrentPath() + "Images/filter_bg_5x150.png"; }
        }
    }
}

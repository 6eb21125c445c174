/*
 * Pairs a viewing form with the WebSiteUrl it belongs to, so the two can be passed around as one
 * object.
 */
namespace HouseClient.WebInfoExtracter.UI
{
    /// <summary>
    /// 查看窗体与其采集入口
    /// </summary>
    public class HouseListStatusObject
    {
        public HouseListForm Form;
        public WebSiteUrl CurrentUrl;

        public HouseListStatusObject(HouseListForm form, WebSiteUrl webSiteUrl)
        {
            Form = form;
            CurrentUrl = webSiteUrl;
        }
    }
}

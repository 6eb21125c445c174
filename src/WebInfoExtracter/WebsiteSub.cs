/*
 * One category of a site, with at most one list-page URL per listing kind. HasType is true only
 * for kinds that had a non-empty URL in the config.
 */
using System.Collections.Generic;

namespace HouseClient.WebInfoExtracter
{
    /// <summary>
    /// 网站下的一个分类, 每个类别一个列表页
    /// </summary>
    public class WebsiteSub
    {
        public string SubKey;
        public HouseDataSubType SubType;
        public Dictionary<SpiderType, string> ListUrls = new Dictionary<SpiderType, string>();

        public bool HasType(SpiderType spiderType)
        {
            return ListUrls.ContainsKey(spiderType);
        }
    }
}

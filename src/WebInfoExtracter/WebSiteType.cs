/*
 * Kinds of collection entry point, named by the Type attribute in WebsiteConfig.xml.
 */
namespace HouseClient.WebInfoExtracter
{
    public enum WebSiteType
    {
        Personal = 0,
        NaturalDisplay = 1,
        ManualExtraction = 2,
        Sell = 3,
        Rent = 4,
    }
}

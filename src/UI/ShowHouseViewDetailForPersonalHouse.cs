namespace HouseClient.WebInfoExtracter.UI
{
    /// <summary>
    /// 跳转到详细的View界面时,需要传递的参数
    /// </summary>
    public delegate void ShowHouseViewDetailForPersonalHouse(WebSiteUrl webSiteUrl, string url,bool supportGetData);

}

/*
 * Holds an empty class with only a constructor.
 */
namespace HouseClient.WebInfoExtracter.UI.HouseList
{
    public class HouseListPageProxy
    {
        public HouseListPageProxy()
        {
        }
    }
}

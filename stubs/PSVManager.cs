// Stand-in for the partner's client library (Partner.Obletix.Task.Common) and its server: the
// region and the server host come from the program's appSettings, which point at this machine.
using System.Configuration;

namespace Partner.Obletix.Task.Common
{
    public class PSVKey
    {
        public string Key;
    }

    public class PSVRegion
    {
        public PSVKey Province = new PSVKey { Key = ConfigurationManager.AppSettings["PSV.Province"] };
        public PSVKey City = new PSVKey { Key = ConfigurationManager.AppSettings["PSV.City"] };
    }

    public class PSVClientInfo
    {
        public PSVRegion Region = new PSVRegion();
    }

    public class PSVHost
    {
        public string ServerHost = ConfigurationManager.AppSettings["PSV.ServerHost"];
    }

    public static class PSVManager
    {
        public static PSVClientInfo ClientInfo = new PSVClientInfo();
        public static PSVHost Host = new PSVHost();
    }
}

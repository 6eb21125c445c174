// Stand-in for SHDocVw, Internet Explorer's ActiveX browser events: declarations only, since
// Internet Explorer is a renderer and is not rebuilt here.
namespace SHDocVw
{
    public delegate void DWebBrowserEvents2_NewWindow3EventHandler(ref object ppDisp, ref bool Cancel, uint dwFlags, string bstrUrlContext, string bstrUrl);

    public interface WebBrowser
    {
        event DWebBrowserEvents2_NewWindow3EventHandler NewWindow3;
    }
}

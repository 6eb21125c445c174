// Stand-in for mshtml, Internet Explorer's DOM interop: declarations only, since Internet Explorer
// is a renderer and is not rebuilt here.
namespace mshtml
{
    public interface IHTMLDocument2
    {
        IHTMLStyleSheet createStyleSheet(string bstrHref, int lIndex);

        IHTMLWindow2 parentWindow { get; }
    }

    public interface IHTMLStyleSheet
    {
        string cssText { get; set; }
    }

    public interface IHTMLWindow2
    {
        object execScript(string code, string language);
    }
}

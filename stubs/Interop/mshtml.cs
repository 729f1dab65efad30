// STAND-IN for the MSHTML interop types the map window uses to run script in its page. The
// browser engine hands these in; Mono's WebBrowser has none, so its DomDocument stays null.
namespace mshtml
{
    public interface IHTMLWindow2
    {
        object execScript(string code, string language);
    }

    public interface IHTMLDocument2
    {
        IHTMLWindow2 parentWindow { get; }
    }
}

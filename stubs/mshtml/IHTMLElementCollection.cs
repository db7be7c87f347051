// Stand-in for mshtml.IHTMLElementCollection (Internet Explorer's HTML object model). The program
// only declares a field of this type and never sets or reads it.
namespace mshtml
{
    public interface IHTMLElementCollection
    {
    }
}

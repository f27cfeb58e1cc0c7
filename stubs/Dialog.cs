// Stand-in for the Syncfusion dialog: a container that renders the controls inside it.
using System.Web.UI.WebControls;

namespace Syncfusion.JavaScript.Web
{
    public class Dialog : Panel
    {
    }
}

// Stand-in for the Syncfusion grid: renders its bound rows as a table and, where a server
// edit event is wired, inputs and buttons that post the edited record back as JSON.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Script.Serialization;
using System.Web.UI;

namespace Syncfusion.JavaScript.Web
{
    public class Column
    {
        public string Field { get; set; }
    }

    public class GridEventArgs : EventArgs
    {
        public string EventType { get; set; }
        public Dictionary<string, object> Arguments { get; set; }
    }

    [ParseChildren(true)]
    public class Grid : Control, IPostBackEventHandler
    {
        private List<Column> columns = new List<Column>();
        private List<string[]> rows = new List<string[]>();

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public List<Column> Columns
        {
            get { return columns; }
        }

        public object DataSource { get; set; }

        public event EventHandler<GridEventArgs> ServerEditRow;
        public event EventHandler<GridEventArgs> ServerAddRow;
        public event EventHandler<GridEventArgs> ServerDeleteRow;

        public override void DataBind()
        {
            rows.Clear();
            foreach (object item in (IEnumerable)DataSource)
                rows.Add(columns.Select(c => Convert.ToString(DataBinder.Eval(item, c.Field))).ToArray());
        }

        public void RaisePostBackEvent(string eventArgument)
        {
            Dictionary<string, object> args = new JavaScriptSerializer().Deserialize<Dictionary<string, object>>(eventArgument);
            string eventType = (string)args["eventType"];
            EventHandler<GridEventArgs> handler = eventType == "endAdd" ? ServerAddRow
                : eventType == "endEdit" ? ServerEditRow
                : eventType == "endDelete" ? ServerDeleteRow : null;
            if (handler != null)
                handler(this, new GridEventArgs { EventType = eventType, Arguments = args });
        }

        protected override void Render(HtmlTextWriter writer)
        {
            writer.Write("<table id=\"{0}\"><tr>", ClientID);
            foreach (Column column in columns)
                writer.Write("<th>{0}</th>", column.Field);
            foreach (string[] row in rows)
                writer.Write("</tr><tr><td>{0}</td>", string.Join("</td><td>", row.Select(HttpUtility.HtmlEncode)));
            writer.Write("</tr></table>");
            if (ServerEditRow == null)
                return;
            // Called for its side effect: it makes the page render the __doPostBack script.
            Page.ClientScript.GetPostBackEventReference(this, "");
            foreach (Column column in columns)
                writer.Write("<input id=\"{0}_{1}\" placeholder=\"{1}\" />", ClientID, column.Field);
            string fields = string.Join(",", columns.Select(c => "'" + c.Field + "'"));
            foreach (string[] button in new[] { new[] { "Add", "endAdd" }, new[] { "Save", "endEdit" }, new[] { "Delete", "endDelete" } })
                writer.Write("<button type=\"button\" onclick=\"var d={{}};[{0}].forEach(function(f){{var v=document.getElementById('{1}_'+f).value;if(v)d[f]=isNaN(v)?v:+v}});"
                    + "__doPostBack('{2}',JSON.stringify({{eventType:'{3}',data:d}}))\">{4}</button>", fields, ClientID, UniqueID, button[1], button[0]);
        }
    }
}

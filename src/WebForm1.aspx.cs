/*
 * Keeps a product grid and a material grid whose rows live in session state across requests. Each
 * load reads the product list from session, or seeds it with two rows, and binds it to the product
 * grid; the material list starts empty on the first request. The grid's add, edit and delete
 * events all go through one handler that changes the session material list, stores it back and
 * rebinds the material grid. A static web method returns matching products as JSON to client
 * script without running the page life cycle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.Script.Serialization;
using System.Web.Services;
using System.Web.Script.Services;

namespace WebApplication1
{
    public partial class WebForm1 : System.Web.UI.Page
    {
        #region object declaration
        public List<Products> Data;
        List<Products> product = new List<Products>();
        List<Materials> material = new List<Materials>();      
        #endregion


        #region ROW EDITING
               /// <summary>
               /// Runs on every request, postbacks included, so the product grid is bound again
               /// before any grid event handler runs.
               /// </summary>
               protected void Page_Load(object sender, EventArgs e)
       {
           BindDataSource();
           
           // Saves the seeded list on the first request so that later requests take the session
           // branch in BindDataSource.
           Session["DialogDataSource"] = product;
           // The empty material list is stored on the first request only, so the postbacks that
           // raise row events work on the list that earlier postbacks changed.
           if (!IsPostBack)
               Session["MaterialDataSource"] = material;
       }
        private void BindDataSource()
        {
            // A null session entry marks the first request of this session, and the two seeded
            // products then become the list.
            if (Session["DialogDataSource"] == null)
            {
                product.Add(new Products(10001,"ALFKI"));
                product.Add(new Products(10002,"ANATR"));
                
            }
            else
            {
                product = (List<Products>)Session["DialogDataSource"];
            }
            ProductGrid.DataSource = product;
            ProductGrid.DataBind();
        }

        /// <summary>
        /// Edit, add and delete all pass the same data argument to EditActionMaterial, which tells
        /// them apart by the event type string.
        /// </summary>
        protected void EditMaterial_ServerEditRow(object sender, Syncfusion.JavaScript.Web.GridEventArgs e)
        {
            EditActionMaterial(e.EventType, e.Arguments["data"]);
        }
        protected void EditMaterial_ServerAddRow(object sender, Syncfusion.JavaScript.Web.GridEventArgs e)
        {
            EditActionMaterial(e.EventType, e.Arguments["data"]);
        }

        protected void EditMaterial_ServerDeleteRow(object sender, Syncfusion.JavaScript.Web.GridEventArgs e)
        {
            EditActionMaterial(e.EventType, e.Arguments["data"]);
        }
        /// <summary>
        /// Applies one row change to the session material list and rebinds the material grid. The
        /// record is read as a dictionary of column names to values. Only endEdit, endAdd and
        /// endDelete change the list. Any other event type rebinds the list unchanged.
        /// </summary>
        protected void EditActionMaterial(string eventType, object record)
        {
             
            JavaScriptSerializer js = new JavaScriptSerializer();
            List<Materials> selectRecords = js.Deserialize<List<Materials>>(SelectRecords.Value);
            List<Materials> localData = Session["MaterialDataSource"] as List<Materials>;
            Dictionary<string, object> newRecord = record as Dictionary<string, object>;
            Materials mat;

            if (eventType == "endEdit")
            {
                mat = new Materials();
                foreach (var keyval in newRecord)
                {
                    if (keyval.Key == "Productcode")
                    {
                        // The lookup finds the existing row by product code, and the later keys
                        // then update that same object in place. If no row matches, the keys update
                        // the unlisted new object and the list is left unchanged. The cast requires
                        // the value to be boxed as an int.
                        mat = localData.Where(item => item.Productcode == (int)keyval.Value).FirstOrDefault() ?? mat;
                        mat.Productcode = Convert.ToInt32(keyval.Value);
                    }
                    else if (keyval.Key == "Materialname")
                        mat.Materialname = Convert.ToString(keyval.Value);
                    else if (keyval.Key == "Materialcode")
                        mat.Materialcode = Convert.ToInt32(keyval.Value);
                }
            }
            else if (eventType == "endAdd")
            {
                // Only Materialcode and Materialname are read, so a new row keeps Productcode 0
                // and a null Productname. Inserting at index 0 puts it first in the grid, so a
                // record with Materialcode 5 becomes the top row with code 5.
                Materials mats = new Materials();
                foreach (var keyval in newRecord)
                {
                    if (keyval.Key == "Materialcode")
                        mats.Materialcode = Convert.ToInt32(keyval.Value);
                    else if (keyval.Key == "Materialname")
                        mats.Materialname = Convert.ToString(keyval.Value);
                }
                localData.Insert(0, mats);
            }
            else if (eventType == "endDelete")
            {
                foreach (KeyValuePair<string, object> keyval in newRecord)
                {
                    if (keyval.Key == "Materialcode")
                    {
                        // As with the edit lookup, the cast needs the value boxed as an int. When
                        // no row has that code, mat is null and Remove finds nothing, so the list
                        // stays as it was.
                        mat = localData.Where(item => item.Materialcode == (int)keyval.Value).FirstOrDefault();
                        localData.Remove(mat);
                    }                    
                }
            }
            // The changed list is stored back in session before the grid is rebound from it, so
            // the next row event starts from this state.
            Session["MaterialDataSource"] = localData;
            MaterialGrid.DataSource = localData;
            MaterialGrid.DataBind();
        }

        #endregion


        #region Class And Collections
        /// <summary>
        /// Serializable lets these rows be kept in session state modes that serialize their
        /// contents.
        /// </summary>
        [Serializable]
        public class Products
        {
            public Products() { }
            public Products(int Productcode, string Productname)
            {
                this.Productcode = Productcode;
                this.Productname = Productname;
            }

            private int productcode;
            private string productname;

            public int Productcode
            {
                get { return this.productcode; }
                set { this.productcode = value; }
            }
            public string Productname
            {
                get { return this.productname; }
                set { this.productname = value; }
            }
        }
        /// <summary>
        /// The parameterless constructor lets the serializer and the edit handler create a row and
        /// then fill it one property at a time.
        /// </summary>
        [Serializable]
        public class Materials
        {
            public Materials() { }
            public Materials(int Materialcode, string Materialname, int Productcode, string Productname)
            {
                this.Materialcode = Materialcode;
                this.Materialname = Materialname;
                this.Productcode = Productcode;
                this.Productname = Productname;
            }

            private int materialcode;
            private string materialname;
            private int productcode;
            private string productname;

            public int Materialcode
            {
                get { return this.materialcode; }
                set { this.materialcode = value; }
            }
            public string Materialname
            {
                get { return this.materialname; }
                set { this.materialname = value; }
            }
            public int Productcode
            {
                get { return this.productcode; }
                set { this.productcode = value; }
            }
            public string Productname
            {
                get { return this.productname; }
                set { this.productname = value; }
            }
        }
        #endregion
        

        #region Method For Load Dialog Data
        
        /// <summary>
        /// Client script can call this as a page method with a JSON response. The code is compared
        /// as a string, so "10001" returns one ALFKI product and any unmatched value returns an
        /// empty list.
        /// </summary>
        [WebMethod, ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public static List<Products> Loadsalesorder(string code)
        {
            List<Products> pro = new List<Products>();
            if (code == "10001")
                pro.Add(new Products(10001,"ALFKI"));            
            else if (code == "10002")
                pro.Add(new Products(10002,"ANATR"));  
            return pro;
        }

        #endregion
    }
}

/*
 * Shows the new-record section when the staffid query value is missing, empty or "0", and the edit
 * section otherwise. The raw index and staffid query strings are also kept in public fields on
 * every request.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace profile.UserControls
{
    public class staff_js : System.Web.UI.Page
    {
        protected PlaceHolder pl_new;
        protected PlaceHolder pl_edit;

        public string index = "0";
        public string staffid = "";

        protected void Page_Load(object sender, EventArgs e)
        {
            // index is overwritten by the query value, so it becomes null when the query has no
            // index parameter.
            index = Request.QueryString["index"];
            staffid = Request.QueryString["staffid"];
            if (string.IsNullOrEmpty(staffid) || staffid == "0")
            {
                pl_new.Visible = true;
                pl_edit.Visible = false;
            }
            else
            {
                pl_new.Visible = false;
                pl_edit.Visible = true;
            }
        }
    }
}

/*
 * Code-behind for a master page with one content placeholder, maincontent; its load handler does
 * nothing, so the markup supplies all of the page.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace profile.profile
{
    public partial class Setting : System.Web.UI.MasterPage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
           
        }
    }
}

/*
 * Master page whose menu links call GetCss to mark the page currently shown.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace profile.profile
{
    public partial class joinleave : System.Web.UI.MasterPage
    {
        public string apppath = System.Web.HttpContext.Current.Request.ApplicationPath;
        protected void Page_Load(object sender, EventArgs e)
        {

        }

        public string GetCss(string url)
        {
            url = apppath + "/profile/" + url;
            // The prefix is apppath plus /profile/ plus the given name, such as
            // /hr/profile/jl_list.aspx, compared case-insensitively.
            if (this.Request.CurrentExecutionFilePath.StartsWith(url, StringComparison.OrdinalIgnoreCase))
            {
                return "selected";
            }
            else
            {
                return "";
            }
        }
    }
}

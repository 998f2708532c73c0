/*
 * Master page for staff screens. During init it shows the edit section when a staffid query value
 * is present and the add section when it is not. GetCss lets the markup mark a navigation link
 * active by comparing that link's path under the profile folder with the path of the page being
 * run.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace profile.profile
{
    public partial class staff : System.Web.UI.MasterPage
    {
        /// <summary>
        /// The initializer runs when the master page is constructed, so it reads the application
        /// path of the request that is being handled at that moment.
        /// </summary>
        public string apppath = HttpContext.Current.Request.ApplicationPath;
        public string staffid = "0";
        protected void Page_Init(object sender, EventArgs e)
        {
            // When there is no staffid query value, the "0" default is replaced with null, and the
            // page then takes the add branch.
            staffid = this.Request.QueryString["staffid"];
            if (this.Request.QueryString["staffid"] != null)
            {
                ph_edit.Visible = true;
            }
            else
            {
                ph_add.Visible = true;
                
            }
        }
        /// <summary>
        /// Builds the full link path and adds a slash only when the application path does not
        /// already end with one. For example, apppath "/hr" and url "list.aspx" give
        /// "/hr/profile/list.aspx". The method returns "active" when the executing file path starts
        /// with that text, ignoring case, and returns an empty string otherwise.
        /// </summary>
        public string GetCss(string url)
        {
            if (apppath.EndsWith("/"))
            {

                url = apppath + "profile/" + url;
            }
            else
            {
                url = apppath + "/profile/" + url;
            }

            if (Request.CurrentExecutionFilePath.StartsWith(url, StringComparison.OrdinalIgnoreCase))
            {

                return "active";
            }
            else
            {


                return "";
            }
        }
    }
}

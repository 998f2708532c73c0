/*
 * Master page for the learning section. On each request it turns away users outside the
 * administrators, hr manager and hr learning roles, and GetCss lets menu links mark themselves as
 * the current page.
 */
namespace profile.profile
{
    using System;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using System.Web.UI.HtmlControls;

    public class learning : System.Web.UI.MasterPage
    {
        protected ContentPlaceHolder ContentPlaceHolder2;

        /// <summary>
        /// Read when the master is created and used as the prefix for menu URLs in GetCss.
        /// </summary>
        public string apppath = HttpContext.Current.Request.ApplicationPath;
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!UserHelper.IsInAnyRoles("administrators;hr manager;hr learning"))
            {
                Helper.Result(Page, "无权访问", "default.aspx");
            }

        }

        public string GetCss(string url)
        {

            // For an app path of "/app", GetCss("x.aspx") returns "selected" when the executing
            // path starts with "/app/profile/x.aspx", ignoring case; otherwise it returns an empty
            // string.
            url = apppath + "/profile/" + url;
            if (Request.CurrentExecutionFilePath.StartsWith(url, StringComparison.OrdinalIgnoreCase))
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

/*
 * Master page for the profile area. It checks a hard-coded expiry cutoff, requires a signed-in
 * user on the first request and shows that user's name, and provides the GetCss matcher that
 * highlights the current navigation link.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace profile.profile
{
    public partial class profile : System.Web.UI.MasterPage
    {
        public string staffid = "0";
        public string apppath = HttpContext.Current.Request.ApplicationPath;
        protected void Page_Load(object sender, EventArgs e)
        {
            // Once the cutoff has passed, a message and a target are passed to Helper.Result on
            // every request, including postbacks. The code here does not return afterwards, so the
            // sign-in check below still runs.
            if (DateTime.Now > DateTime.Parse("2019-6-1"))
            {
                Helper.Result(this.Page, "系统已经到期，请到官网下载新版本", "http://www.vendor.example");
            }
            if (!this.Page.IsPostBack)
            {
                // A user id of 0 or less counts as not signed in, and the user is sent to the
                // login page one folder up.
                if (UserHelper.GetUserId > 0)
                {
                    lt_displayname.Text = UserHelper.GetUserName;
                }
                else
                {
                    this.Response.Redirect("../login.aspx");
                }



            }



        }
        /// <summary>
        /// The link is marked active when the executing path starts with the application path
        /// followed by profile/ and url, compared without regard to case. A slash is inserted only
        /// when the application path lacks a trailing one.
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

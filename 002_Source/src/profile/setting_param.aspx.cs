/*
 * Settings page limited to users in the administrators or hr manager roles, given as one
 * semicolon-separated string. Any other user causes a denial message and default.aspx to be passed
 * to Helper.Result.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace profile.profile
{
    public partial class setting_param : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

            if (!UserHelper.IsInAnyRoles("administrators;hr manager"))
            {
                Helper.Result(this.Page, "无权访问", "default.aspx");
            }
        }
    }
}

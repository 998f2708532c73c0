/*
 * On the first request, fills the study, title and position lists from HR config entries of those
 * types. Only DataTextField is set, so each item's text and value are both the entry name. The
 * department text boxes and ddl_status are not set here. Postbacks return before any binding, so
 * the lists keep their state.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace profile.profile
{
    public class reporting_prop : System.Web.UI.Page
    {
        protected TextBox txt_dept_name;
        protected TextBox txt_dept_key;
        protected DropDownList ddl_title;
        protected DropDownList ddl_position;
        protected DropDownList ddl_study;
        protected DropDownList ddl_status;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (this.IsPostBack) return;
            ddl_study.DataSource = Hrconfighelper.GetHrConfigByType("study");
            ddl_study.DataTextField = "name";
            ddl_study.DataBind();
            ddl_title.DataSource = Hrconfighelper.GetHrConfigByType("title");
            ddl_title.DataTextField = "name";
            ddl_title.DataBind();
            ddl_position.DataSource = Hrconfighelper.GetHrConfigByType("position");
            ddl_position.DataTextField = "name";
            ddl_position.DataBind();
        }
    }
}

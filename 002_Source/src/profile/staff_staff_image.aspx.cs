/*
 * Lists a staff member's images. On the first load it reads staffid from the query string and
 * converts it to an integer. It then binds every staff_images row for that id, in ascending id
 * order, to the repeater.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace profile.profile
{
    public class staff_staff_image : System.Web.UI.Page
    {
        protected Label lbl_name;
        protected Repeater rpt_image;
        protected global::profile.UserControls.staff_bottom staff_bottom;

        public string staffid = "0";
        protected void Page_Load(object sender, EventArgs e)
        {

            // The raw string is kept in the public field on every request, postbacks included.
            staffid = Request.QueryString["staffid"];
            if (!Page.IsPostBack)
            {
                int id;
                // A value that does not parse leaves id at 0, so only an integer ever reaches the
                // SQL text.
                int.TryParse(staffid, out id);
                string strSql = " select * from staff_images where   staffid="+ id +" order by id asc  ";

                DataSet data =  DBHelper.Instance.ExeDataSet(strSql);
                this.rpt_image.DataSource = data;
                rpt_image.DataBind();
            }
        }
    }
}

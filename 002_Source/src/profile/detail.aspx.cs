/*
 * Read-only staff profile page. It loads the hr_profiles row for the staffid query value and fills
 * each Label placed directly in pnl_contents by a naming rule: the part of the control ID after
 * the first underscore is the column name, so lbl_email shows the email column and ddl_study shows
 * study. IDs that start with dt_ are shown as yyyy-MM-dd dates, and all other values are
 * HTML-encoded. Each Literal found in the panel also triggers rendering of the avatar link and the
 * age.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using System.Data;

namespace profile.profile
{
    public partial class profile_detail : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            var staffid = Request.QueryString["staffid"];
            
            // The staffid must parse as an integer. If no row matches, every control keeps its
            // markup text.
            string sql = " select * from hr_profiles where staffid=" + int.Parse(staffid) + ";";
            DataSet ds = DBHelper.Instance.ExeDataSet(sql);
            if (ds.Tables[0].Rows.Count > 0)
            {
                var dr = ds.Tables[0].Rows[0];
                foreach (Control obj_c in pnl_contents.Controls)
                {
                    if (obj_c is System.Web.UI.WebControls.Label)
                    {
                       System.Web.UI.WebControls.Label objlab = obj_c as System.Web.UI.WebControls.Label;
                        // Dates in year 1900 are left blank. Values that fail to parse, including
                        // empty ones, are also left blank because of the empty catch.
                        if (objlab.ID.StartsWith("dt_"))//for date inserting
                        {
                            try
                            {
                                // Only the second segment of the ID after splitting on underscores
                                // is used as the column name.
                                var date = System.DateTime.Parse(dr[objlab.ID.Split('_')[1]].ToString());
                                if (date.Year != 1900)
                                {
                                    objlab.Text = date.ToString("yyyy-MM-dd");//需要转换日期格式.
                                }
                            }
                            catch
                            {

                            }
                           
                        }
                        else
                            objlab.Text = HttpUtility.HtmlEncode(dr[objlab.ID.Split('_')[1]].ToString());


                    }
                    // This block runs once for each Literal in the panel and writes to the avtor
                    // and age fields, not to the Literal that was found.
                    if(obj_c is System.Web.UI.WebControls.Literal)
                    {
                    ///头像
                    var avt = dr["avtor"].ToString();
                    // The avatar path is relative to the page, one folder up under uploads/staff,
                    // and the stored file name is appended to it.
                    var imgpath = "../uploads/staff/" + avt;
                    avtor.Text="<a target=_blank href=\"" + HttpUtility.HtmlEncode(imgpath) + "\"><img id=avtor  class='img-thumbnail' src=\"" + HttpUtility.HtmlEncode(imgpath) + "\"></a>";
                    var birthday = dr["birthday"].ToString();
                        try
                        {
                            if (birthday != "")
                            {
                                var dt = System.DateTime.Parse(birthday);
                                if (dt.Year != 1900)
                                {
                                    // The age text is written only for a birthday that is not
                                    // empty, parses as a date and is not in year 1900.
                                    age.Text = Helper.Age(dt) + "岁";
                                }
                            }
                        }
                        catch
                        {

                        }
                    }
                    
                    
                }
            
            }
        }
    }
}

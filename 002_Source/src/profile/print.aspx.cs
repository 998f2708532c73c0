/*
 * Renders one staff member's full profile as a printable page; Pdf_Action sends its URL to the PDF
 * converter. Page_Load reads staffid and fetches the profile row and the history row in one
 * two-statement query. RestoreUserInfo copies profile columns into the controls of pnl by matching
 * control IDs to column names, and RestoreDetail fills six history literals. Age is then worked
 * out from the birthday, and filetype=doc adds a startup call to the client function doc().
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace profile.profile
{
    public class print : System.Web.UI.Page
    {
        protected HtmlForm form1;
        /// <summary>
        /// RestoreUserInfo fills only controls directly inside this panel.
        /// </summary>
        protected Panel pnl;
        /// <summary>
        /// Each Label in pnl shows the hr_profiles column named by its ID after removing a dt_,
        /// ddl_ or rbl_ prefix, so renaming a label or a column breaks the match.
        /// </summary>
        protected Label displayname;
        protected Label enname;
        protected Label staffcode;
        /// <summary>
        /// A Literal is used so that the avatar link and image markup render as HTML.
        /// </summary>
        protected Literal lbl_avtor;
        protected Label title;
        protected Label dept;
        protected Label username;
        protected Label sex;
        /// <summary>
        /// Filled from the birthday in Page_Load rather than from a column of the same name.
        /// </summary>
        protected Literal age;
        protected Label office;
        protected Label email;
        protected Label mobile;
        protected Label tel;
        protected Label position;
        protected Label study;
        protected Label jianlisource;
        protected Label firstworkdate;
        protected Label country;
        protected Label nation;
        protected Label politics;
        protected Label dt_shiyongstart;
        protected Label province2;
        protected Label dt_birthday;
        protected Label majorin;
        protected Label dt_shiyongend;
        protected Label prop;
        protected Label rank;
        protected Label status;
        protected Label zzdate;
        protected Label graduate;
        protected Label dt_joinin;
        protected Label dt_leavedate;
        protected Label marry;
        protected Label blood;
        protected Label haschild;
        protected Label idcardtype;
        protected Label idcard;
        protected Label privateemail;
        protected Label privatemobile;
        protected Label urgentcontactpeople;
        protected Label urgentcontacttel;
        protected Label urgentcontactpeople2;
        protected Label urgentcontacttel2;
        protected Label address;
        protected Label address2;
        protected Label qq;
        protected Label shebaotype;
        protected Label shebaono;
        protected Label yibaono;
        protected Label gjjno;
        protected Label profilecode;
        protected Label contractno;
        protected Label bankname;
        protected Label bankcardno;
        protected Label note;
        /// <summary>
        /// These six literals are filled by RestoreDetail from hr_history columns with the same
        /// IDs, without HTML encoding.
        /// </summary>
        protected Literal edu;
        protected Literal works;
        protected Literal tech;
        protected Literal promote;
        protected Literal jc;
        protected Literal other;

        protected void Page_Load(object sender, EventArgs e)
        {
            // int.Parse throws on a missing or non-numeric staffid before any query runs, and the
            // parsed int is what goes into both statements.
            int staffid = int.Parse(Request.QueryString["staffid"]);

            string sql = " select * from hr_profiles where staffid=" + staffid + "; ";
            string history = " SELECT *  FROM  [hr_history] where uid=" + staffid + "; ";
            string sqlstring = sql + " " + history;

            // Tables[0] is the profile and Tables[1] the history, in the order they appear in the
            // combined SQL.
            DataSet ds = DBHelper.Instance.ExeDataSet(sqlstring);

            RestoreUserInfo(ds.Tables[0]);
            RestoreDetail(ds.Tables[1]);

            // A missing profile row or an empty or unparseable birthday leaves age blank instead
            // of stopping the page.
            try
            {
                int age = Helper.Age(DateTime.Parse(ds.Tables[0].Rows[0]["birthday"].ToString()));

                this.age.Text = age + "";
            }
            catch
            {

            }
            // Request[...] also looks at form, cookie and server values, not only the query
            // string.
            if (Request["filetype"] == "doc")
            {
                Page.RegisterStartupScript("doc", "<script>doc();</script>");
            }

        }


        /// <summary>
        /// Handles each control by its exact runtime type name, so a derived control type falls to
        /// the default branch and is skipped. For example, dt_birthday reads the "birthday" column
        /// and shows it as yyyy-MM-dd; an ID with no matching column makes the indexer throw.
        /// </summary>
        public void RestoreUserInfo(DataTable dt_user)
        {
            String type = "";
            String key = "";


            // With no profile row, every control keeps its markup content.
            DataRow dr = dt_user.Rows.Count > 0 ? dt_user.Rows[0] : null;
            if (dr != null)
            {
                foreach (Control ctr in pnl.Controls)
                {
                    type = ctr.GetType().Name;

                    switch (type)
                    {
                        case "TextBox":
                            key = dr[ctr.ID.Replace("dt_", "").Replace("ddl_", "").Replace("rbl_", "")].ToString();
                            // Only TextBoxes and Labels with a dt_ prefix get date formatting; an
                            // empty date value leaves them unchanged.
                            if (ctr.ID.StartsWith("dt_"))
                            {
                                if (key != "")
                                {
                                    ((TextBox)ctr).Text = DateTime.Parse(key).ToString("yyyy-MM-dd");
                                }
                            }
                            else
                            {
                                ((TextBox)ctr).Text = key;
                            }
                            break;
                        case "Label":

                            // Labels that are not dates get HTML-encoded text, unlike TextBoxes,
                            // which receive the raw value.
                            key = dr[ctr.ID.Replace("dt_", "").Replace("ddl_", "").Replace("rbl_", "")].ToString();
                            if (ctr.ID.StartsWith("dt_"))
                            {
                                if (key != "")
                                {
                                    ((Label)ctr).Text = DateTime.Parse(key).ToString("yyyy-MM-dd");
                                }
                            }
                            else
                            {
                                ((Label)ctr).Text = HttpUtility.HtmlEncode(key);
                            }

                            break;
                        case "DropDownList":
                            ((DropDownList)ctr).SelectedIndex = -1;
                            // The selection was cleared first, so a value with no matching item
                            // text leaves the list unselected.
                            key = dr[ctr.ID.Replace("dt_", "").Replace("ddl_", "").Replace("rbl_", "")].ToString();

                            // FindByText returns null when no item's text matches, and the empty
                            // catch absorbs the exception this causes.
                            try
                            {
                                ((DropDownList)ctr).Items.FindByText(key).Selected = true;
                            }
                            catch
                            {

                            }
                            break;
                        case "RadioButtonList":
                            key = dr[ctr.ID.Replace("dt_", "").Replace("ddl_", "").Replace("rbl_", "")].ToString();
                            ((RadioButtonList)ctr).SelectedIndex = -1;

                            try
                            {
                                ((RadioButtonList)ctr).Items.FindByText(key).Selected = true;
                            }
                            catch
                            {

                            }

                            break;
                        default:
                            break;
                    }

                }

                // The avatar file name is HTML-encoded in both href and src and is resolved under
                // ../uploads/staff/.
                string avtor = dr["avtor"].ToString();

                lbl_avtor.Text = "<a target=_blank href=\"../uploads/staff/" + HttpUtility.HtmlEncode(avtor) + "\" ><img id=avtor  class='img-thumbnail' src=\"../uploads/staff/" + HttpUtility.HtmlEncode(avtor) + "\" ></a>";


            }
        }

        /// <summary>
        /// Uses only the first history row; each literal's ID names the column it shows, and with
        /// no row the literals keep their markup text.
        /// </summary>
        public void RestoreDetail(DataTable dt)
        {
            if (dt.Rows.Count > 0)
            {
                foreach (Literal lt in new Literal[] { edu, works, tech, promote, jc, other })
                {
                    lt.Text = dt.Rows[0][lt.ID].ToString();
                }
            }
        }







    }
}

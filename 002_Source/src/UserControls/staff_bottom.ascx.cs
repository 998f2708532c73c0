/*
 * Builds previous/next navigation between staff profiles, based on the staffid in the query
 * string. On the first load, Page_Load parses staffid and calls SetPreNext when it is positive.
 * SetPreNext loads every profile allowed by the current department filter and numbers the rows by
 * descending staffid. It finds the current staff member's position in that list and points the two
 * links at the neighbouring rows on the same page. The whole navigation placeholder is hidden when
 * the list is empty or the current staff member is not in it.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace profile.UserControls
{
    public class staff_bottom : System.Web.UI.UserControl
    {
        protected PlaceHolder pl_nextprev;
        protected HyperLink hl_prev;
        protected Literal lt_current;
        protected Literal lt_total;
        protected HyperLink hl_next;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Only the first request sets up the links; postbacks keep what was rendered before.
            if (!this.Page.IsPostBack)
            {
                int staffid = 0;
                if (Request.QueryString["staffid"] != null)
                {
                    staffid = int.Parse(Request.QueryString["staffid"]);
                    // A zero or negative id leaves the links as they are declared in the markup.
                    if (staffid > 0)
                    {
                        SetPreNext(staffid);
                    }
                }
            }
        }

        public void SetPreNext(int staffid)
        {
            string path = Request.Url.AbsolutePath;
            string strSql = "";
            // ROW_NUMBER uses the same descending staffid order as the final ORDER BY, so Indexs
            // runs 1..total with 1 on the highest staffid.
            strSql = " select ROW_NUMBER()OVER(ORDER BY staffid desc ) AS Indexs,  staffid ,displayname from hr_profiles where  1=1  " + ProfileHelper.GetMyDeptFilter() + " order by staffid desc     ";
            DataSet data = DBHelper.Instance.ExeDataSet(strSql);

            int nextIndex = 0;
            int prevIndex = 0;
            int currentIndex = 0;
            int total = 0;
            string prevName = "";
            string prevId = "0";
            string nextName = "";
            string nextId = "0";

            total = data.Tables[0].Rows.Count;
            if (total == 0)
            {
                pl_nextprev.Visible = false;
                return;
            }

            DataView dv = new DataView(data.Tables[0]);
            // An id outside the department filter has no row here, which also hides the
            // navigation.
            dv.RowFilter = "staffid=" + staffid;
            if (dv.Count == 0)
            {
                pl_nextprev.Visible = false;
                return;
            }
            currentIndex = int.Parse(dv[0]["Indexs"].ToString());

            // Next means one position further down the list, which is a lower staffid; for
            // example, with total 5 and current index 5, nextIndex 6 exceeds total and there is no
            // next.
            nextIndex = currentIndex + 1;
            if (nextIndex > total)
            {
                nextName = "";
                nextId = "0";
            }
            else
            {
                dv.RowFilter = "indexs=" + nextIndex;
                nextName = dv[0]["displayname"].ToString();
                nextId = dv[0]["staffid"].ToString();
            }

            prevIndex = currentIndex - 1;
            // Index 1 is the top of the list, so it has no previous entry.
            if (prevIndex <= 0)
            {
                prevName = "";
                prevId = "0";
            }
            else
            {
                dv.RowFilter = "indexs=" + prevIndex;
                prevName = dv[0]["displayname"].ToString();
                prevId = dv[0]["staffid"].ToString();
            }

            hl_prev.Text = prevName;
            // An empty name marks a missing neighbour: the link keeps the fixed text and is
            // disabled, so it cannot be followed.
            if (prevName == "")
            {
                hl_prev.Text = "没有了";
                hl_prev.Enabled = false;
            }
            else
            {
                hl_prev.Enabled = true;
                // Reusing the current request path lets the control link back to whichever page
                // hosts it.
                hl_prev.NavigateUrl = path + "?staffid=" + prevId;
            }

            hl_next.Text = nextName;
            if (nextName == "")
            {
                hl_next.Text = "没有了";
                hl_next.Enabled = false;
            }
            else
            {
                hl_next.Enabled = true;
                hl_next.NavigateUrl = path + "?staffid=" + nextId;
            }

            // Both values are 1-based, so they read as "current of total".
            lt_current.Text = currentIndex.ToString();
            lt_total.Text = total.ToString();
        }
    }
}

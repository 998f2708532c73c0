/*
 * Lists resume records from hr_jl_database with optional filename, note and date filters, and
 * deletes selected records by id. Bind builds the query and rebinds ListView1; it runs in
 * PreRender on every request, after click handlers, so searches and deletions show in the same
 * response.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Data.SqlClient;


namespace profile.profile
{
    public partial class jl_list : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
        protected void Page_PreRender(object sender, EventArgs e)
        {

            Bind();
        }

        protected void btnDel_Click(object sender, EventArgs e)
        {
            string ids = Request["hf_ids"];
            if (!string.IsNullOrEmpty(ids))
            {
                DBHelper.Instance.ExeNonquery(" delete from hr_jl_database    where id in ( " + ToIdList(ids) + " ); ");
                Bind();
            }
        }

        protected void btn_search_Click(object sender, EventArgs e)
        {
            // Returns to the first page before rebinding so a new search does not stay on the old
            // page number.
            DataPager1.SetPageProperties(0, DataPager1.MaximumRows, false);
            Bind();
        }

        public void Bind()
        {


            string sql = " select docid, (select guid from hr_docs where hr_docs.id=docid) guid,  id,opusername,jianlisource, adddate, filename, note from  hr_jl_database  where isdelete=0 ";
            if (txt_title.Text != "")
            {
                sql += " and filename like'%" + txt_title.Text.Replace("'", "''") + "%' ";
            }
            if (txt_note.Text != "")
            {
                sql += " and note like'%" + txt_note.Text.Replace("'", "''") + "%' ";
            }
            if (txt_from.Text != "")
            {
                sql += " and adddate>='" + txt_from.Text.Replace("'", "''") + "'";
            }
            DateTime to;
            if (DateTime.TryParse(txt_to.Text, out to))
            {
                // The end date becomes an exclusive bound on the next day so the whole day counts:
                // 2024-03-05 gives adddate < '2024-03-06'.
                sql += "  and adddate<'" + to.AddDays(1).ToString("yyyy-MM-dd") + "'";
            }

            sql += " order by id desc ";
            DataSet ds = DBHelper.Instance.ExeDataSet(sql);

            ListView1.DataSource = ds;
            ListView1.DataBind();
        }

        /// <summary>
        /// 删除简历
        /// </summary>
        protected void btn_del_Click(object sender, EventArgs e)

        {
            string ids = Request["theids"];
            // Appending -1 makes the list end in a number: "3,5," becomes "3,5,-1".
            ids += "-1";
            DBHelper.Instance.ExeNonquery("delete from hr_jl_database where id in (" + ToIdList(ids) + ");");
            ListView1.DataBind();

        }

        private static string ToIdList(string ids)
        {
            // Keeps only trimmed tokens that parse as integers, so "3, x,5" becomes "3,5"; with
            // none left it returns -1 so the IN list is never empty.
            var parts = ids.Split(',').Select(s => s.Trim()).Where(s => { int n; return int.TryParse(s, out n); }).ToArray();
            return parts.Length > 0 ? string.Join(",", parts) : "-1";
        }

    }
}

/*
 * Popup that shows the full department tree from hr_dept. On the first request it also fills a
 * text box with the ids of the departments linked to the current user in hr_deptadmin. The public
 * isadmin field is set to 1 for members of the administrators role.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using System.Data;
using System.Web.Security;
using System.Web.Configuration;
namespace profile.profile
{
    public partial class Pop_Dept : System.Web.UI.Page
    {
        public int isadmin = 0;

        public string uid = "0";
        protected void Page_Load(object sender, EventArgs e)
        {

            // Set on every request, before RestoreDept builds its query from it.
            uid = UserHelper.GetUserId.ToString();
            if (!IsPostBack)
            {
                DataTable dtSource = GetDeptData();
                BindTree(dtSource, null, "0");


                // The else branch is empty, so non-administrators keep the default value of 0.
                if (UserHelper.IsInRole("administrators")) { isadmin = 1; }
                else
                {

                }


                RestoreDept();
            }
        }
        public void RestoreDept()
        {
            // distinct makes each department id appear only once, even when the user has several
            // rows for it.
            DataSet ds = DBHelper.Instance.ExeDataSet(" select distinct deptid from hr_deptadmin where uid=" + uid);
            foreach (DataRow dr in ds.Tables[0].Rows)
            {
                // Each id is followed by a comma, so the ids 3 and 7 give "3,7,", with a trailing
                // comma.
                txt_myid.Text += dr["deptid"] + ",";
            }
            
        }
        /// <summary>
        /// Adds every row whose pid equals parentID, and builds each node's children recursively
        /// before attaching the node. Top-level rows have pid 0. For example, rows (id 1, pid 0)
        /// and (id 2, pid 1) give node 1 at the root with node 2 as its child.
        /// </summary>
        private void BindTree(DataTable dtSource, TreeNode parentNode, string parentID)
        {
            //绑定指定父列标识的节点列表
            DataRow[] rows = dtSource.Select(string.Format("pid={0}", parentID));
            foreach (DataRow dr in rows)
            {
                TreeNode newNode = new TreeNode();
                
                newNode.Text = dr["deptname"].ToString();
                newNode.Value = dr["id"].ToString();
                // A fragment link keeps a click on a node from navigating away from the popup.
                newNode.NavigateUrl = "#" + dr["id"];

                BindTree(dtSource, newNode, dr["id"].ToString());
                if (parentNode == null)
                {
                    tv_dept.Nodes.Add(newNode);

                }
                else
                {
                    parentNode.ChildNodes.Add(newNode);
                }

            }

        }

        public DataTable GetDeptData()
        {



            // Only the three columns that BindTree reads are selected.
            string sql = " select pid,deptname,id from hr_dept order by path asc ";

            DataSet ds = DBHelper.Instance.ExeDataSet(sql);
            return ds.Tables[0];
        }


        protected void btn_add_Click(object sender, EventArgs e)
        {
           
        }
    }
}

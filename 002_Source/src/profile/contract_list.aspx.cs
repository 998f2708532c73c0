/*
 * Lists hr_contracts rows not marked deleted, newest id first, narrowed by optional filters for
 * contract number, person name, contract title, expiry and status. The status list is filled on
 * the first request, and the list is bound in Page_PreRender on that request. After that, the
 * search button, a status change or the pager rebinds it. Because the data source is set in code,
 * each rebind reruns the whole query with the current filter boxes. FormatDate and Warning take
 * row values and return display text.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;

namespace profile.profile
{
    public class contract_list : System.Web.UI.Page
    {
        protected TextBox txt_contractno;
        protected TextBox txt_username;
        protected TextBox txt_contractname;
        protected TextBox txt_expireto;
        protected DropDownList ddl_state;
        protected Button btn_search;
        protected ListView lv_lists;
        protected DataPager DataPager1;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                DataView dv = Hrconfighelper.GetHrConfigByType("contractstatus");
                ddl_state.DataSource = dv;
                // The status name serves as both value and text, so the filter compares
                // contractstatus against the name.
                ddl_state.DataValueField = "name";
                ddl_state.DataTextField = "name";
                ddl_state.DataBind();
            }
        }
        /// <summary>
        /// 格式化时间
        /// </summary>
        public string FormatDate(object dt)
        {
            // Empty values and year-1900 dates both show as "--".
            if (dt.ToString() == "")
                return "--";
            DateTime d = DateTime.Parse(dt.ToString());
            if (d.Year == 1900)
                return "--";
            return d.ToString("yyyy-MM-dd");
        }

        protected void Page_PreRender(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                Bind();
            }
        }
        protected void DataPager1_PagePropertiesChanging(object sender, PagePropertiesChangingEventArgs e)
        {
            // The pager's new start row and page size are applied before rebinding. Without Bind,
            // the ListView would have no data after the postback.
            DataPager1.SetPageProperties(e.StartRowIndex, e.MaximumRows, false);
            Bind();
        }
        public void Bind()
        {
            string strSQL = " select * from  hr_contracts     where isdelete=0 ";

            if (txt_contractno.Text != "")
            {
                // The contract number must match exactly, while the person and contract names
                // below match any substring.
                strSQL += " and contractno='" + txt_contractno.Text.Replace("'", "''") + "' ";
            }
            if (txt_username.Text != "")
            {
                strSQL += " and displayname like '%" + txt_username.Text.Replace("'", "''") + "%' ";
            }
            if (txt_contractname.Text != "")
            {
                strSQL += " and contractname like '%" + txt_contractname.Text.Replace("'", "''") + "%' ";
            }
            DateTime expireto;
            if (DateTime.TryParse(txt_expireto.Text, out expireto))
            {
                // Adding one day and comparing with < keeps contracts that end at any time on the
                // chosen day. For example, a chosen day D matches an endtime before the start of
                // D+1.
                strSQL += " and  ( endtime<'" + expireto.AddDays(1).ToString("yyyy-MM-dd") + "' )";
            }
            // An empty selected value means no status filter is applied.
            if (ddl_state.SelectedItem.Value != "")
            {
                strSQL += " and contractstatus='"+ddl_state.SelectedItem.Value.Replace("'", "''")+"' ";
            }
            strSQL += " order by id desc ";

            lv_lists.DataSource = DBHelper.Instance.ExeDataSet( strSQL );
            lv_lists.DataBind();
        }


        //获取合同状态成不同颜色
        public string Warning(object contractStatus,object endDate)
        {
            try
            {
                // Only contracts with status '有效' are flagged, and only when their end date falls
                // before midnight three days after today, which includes end dates already past. A
                // missing or unparseable date falls into the catch and returns no class.
                if (contractStatus.ToString() == "有效")
                {

                    if (DateTime.Today.AddDays(3) > DateTime.Parse(endDate.ToString()))
                    {
                        return " class='cwarning' ";
                    }
                }
                return "";
            }
            catch
            {
                return "";
            }
        }

        protected void lv_lists_ItemDataBound(object sender, ListViewItemEventArgs e)
        {
           
        }

        protected void lv_lists_ItemCommand(object sender, ListViewCommandEventArgs e)
        {
        }
        protected void btn_search_Click(object sender, EventArgs e)
        {
            Bind();
        }
        protected void ddl_state_SelectedIndexChanged(object sender, EventArgs e)
        {
            Bind();
        }
    }
}

namespace profile.profile
{
    public partial class dept_addedit
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.TextBox txt_deptname;
        protected global::System.Web.UI.WebControls.TextBox txt_orderid;
        protected global::System.Web.UI.WebControls.DropDownList ddl_parentname;
        protected global::System.Web.UI.WebControls.Button add;
        protected global::System.Web.UI.WebControls.Button edit;
        protected global::System.Web.UI.WebControls.Button del;
    }
}

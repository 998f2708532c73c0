namespace profile.profile
{
    public partial class Pop_Dept
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.TreeView tv_dept;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btn_set;
        protected global::System.Web.UI.WebControls.TextBox txt_myid;
    }
}

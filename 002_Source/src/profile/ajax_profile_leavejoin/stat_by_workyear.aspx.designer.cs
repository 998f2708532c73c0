namespace profile.profile.ajax_profile_leavejoin
{
    public partial class stat_by_workyear
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.Label lbl_title;

        protected global::System.Web.UI.HtmlControls.HtmlTable gv_list;
    }
}

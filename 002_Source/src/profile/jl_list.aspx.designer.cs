namespace profile.profile
{
    public partial class jl_list
    {
        protected global::System.Web.UI.WebControls.TextBox txt_title;

        protected global::System.Web.UI.WebControls.TextBox txt_note;

        protected global::System.Web.UI.WebControls.TextBox txt_from;

        protected global::System.Web.UI.WebControls.TextBox txt_to;

        protected global::System.Web.UI.WebControls.Button Button2;

        protected global::System.Web.UI.WebControls.LinkButton btn_del;

        protected global::System.Web.UI.WebControls.ListView ListView1;

        protected global::System.Web.UI.WebControls.DataPager DataPager1;
    }
}

namespace profile.profile
{
    public partial class hr_1_edu
    {
        protected global::System.Web.UI.WebControls.Label lbl_from1text;
        protected global::System.Web.UI.WebControls.TextBox from1;
        protected global::System.Web.UI.WebControls.TextBox to1;
        protected global::System.Web.UI.WebControls.Label lbl_school;
        protected global::System.Web.UI.WebControls.TextBox school;
        protected global::System.Web.UI.WebControls.Label lbl_company;
        protected global::System.Web.UI.WebControls.TextBox company;
        protected global::System.Web.UI.WebControls.Label lbl_degree;
        protected global::System.Web.UI.WebControls.TextBox degree;
        protected global::System.Web.UI.WebControls.Label lbl_majorin;
        protected global::System.Web.UI.WebControls.TextBox majorin;
        protected global::System.Web.UI.WebControls.FileUpload f1;
        protected global::System.Web.UI.WebControls.FileUpload f2;
        protected global::System.Web.UI.WebControls.TextBox note;
        protected global::System.Web.UI.WebControls.Button btn_add;
        protected global::System.Web.UI.WebControls.Button btn_update;
    }
}

namespace profile.profile
{
    public partial class Setting
    {
        protected global::System.Web.UI.WebControls.ContentPlaceHolder maincontent;
    }
}

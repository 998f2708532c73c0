namespace profile.profile
{
    public partial class joinleave
    {
        protected global::System.Web.UI.WebControls.ContentPlaceHolder ContentPlaceHolder2;
    }
}

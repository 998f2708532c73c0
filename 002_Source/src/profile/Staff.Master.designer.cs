namespace profile.profile
{
    public partial class staff
    {
        protected global::System.Web.UI.WebControls.PlaceHolder ph_add;
        protected global::System.Web.UI.WebControls.PlaceHolder ph_edit;
        protected global::System.Web.UI.WebControls.ContentPlaceHolder ContentPlaceHolder2;
    }
}

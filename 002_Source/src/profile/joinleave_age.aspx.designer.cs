namespace profile.profile
{
    public partial class joinleave_age
    {
        protected global::System.Web.UI.WebControls.RadioButtonList ddl_timetypes;

        protected global::System.Web.UI.WebControls.PlaceHolder pl_year;

        protected global::System.Web.UI.WebControls.DropDownList ddl_fromyear;

        protected global::System.Web.UI.WebControls.DropDownList ddl_frommonth;

        protected global::System.Web.UI.WebControls.DropDownList ddl_toyear;

        protected global::System.Web.UI.WebControls.DropDownList ddl_tomonth;

        protected global::System.Web.UI.WebControls.CheckBoxList cb_depts;

        protected global::System.Web.UI.WebControls.CheckBoxList cb_age;
    }
}

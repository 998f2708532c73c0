namespace profile.profile
{
    public partial class profile_detail
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.Panel pnl_contents;
        protected global::System.Web.UI.WebControls.Label lbl_displayname;
        protected global::System.Web.UI.WebControls.Literal avtor;
        protected global::System.Web.UI.WebControls.Label lbl_enname;
        protected global::System.Web.UI.WebControls.Label lbl_staffcode;
        protected global::System.Web.UI.WebControls.Label lbl_title;
        protected global::System.Web.UI.WebControls.Label lbl_dept;
        protected global::System.Web.UI.WebControls.Label lbl_username;
        protected global::System.Web.UI.WebControls.Label lbl_sex;
        protected global::System.Web.UI.WebControls.Label lbl_office;
        protected global::System.Web.UI.WebControls.Label lbl_email;
        protected global::System.Web.UI.WebControls.Label lbl_mobile;
        protected global::System.Web.UI.WebControls.Label lbl_tel;
        protected global::System.Web.UI.WebControls.Label lbl_fax;
        protected global::System.Web.UI.WebControls.Label lbl_idcardtype;
        protected global::System.Web.UI.WebControls.Label lbl_idcard;
        protected global::System.Web.UI.WebControls.Literal age;
        protected global::System.Web.UI.WebControls.Label lbl_status;
        protected global::System.Web.UI.WebControls.Label lbl_rank;
        protected global::System.Web.UI.WebControls.Label lbl_politics;
        protected global::System.Web.UI.WebControls.Label dt_birthday;
        protected global::System.Web.UI.WebControls.Label dt_joinin;
        protected global::System.Web.UI.WebControls.Label dt_leavedate;
        protected global::System.Web.UI.WebControls.Label dt_shiyongstart;
        protected global::System.Web.UI.WebControls.Label dt_shiyongend;
        protected global::System.Web.UI.WebControls.Label dt_zzdate;
        protected global::System.Web.UI.WebControls.Label dt_htstart;
        protected global::System.Web.UI.WebControls.Label dt_htend;
        protected global::System.Web.UI.WebControls.Label dt_firstworkdate;
        protected global::System.Web.UI.WebControls.Label lbl_graduate;
        protected global::System.Web.UI.WebControls.Label lbl_majorin;
        protected global::System.Web.UI.WebControls.Label ddl_study;
        protected global::System.Web.UI.WebControls.Label lbl_jianlisource;
        protected global::System.Web.UI.WebControls.Label lbl_country;
        protected global::System.Web.UI.WebControls.Label lbl_province2;
        protected global::System.Web.UI.WebControls.Label lbl_nation;
        protected global::System.Web.UI.WebControls.Label lbl_marry;
        protected global::System.Web.UI.WebControls.Label lbl_haschild;
        protected global::System.Web.UI.WebControls.Label lbl_blood;
        protected global::System.Web.UI.WebControls.Label lbl_privatemobile;
        protected global::System.Web.UI.WebControls.Label lbl_privateemail;
        protected global::System.Web.UI.WebControls.Label lbl_qq;
        protected global::System.Web.UI.WebControls.Label lbl_weixin;
        protected global::System.Web.UI.WebControls.Label lbl_address;
        protected global::System.Web.UI.WebControls.Label lbl_address2;
        protected global::System.Web.UI.WebControls.Label lbl_urgentcontactpeople;
        protected global::System.Web.UI.WebControls.Label lbl_urgentcontacttel;
        protected global::System.Web.UI.WebControls.Label lbl_urgentcontactpeople2;
        protected global::System.Web.UI.WebControls.Label lbl_urgentcontacttel2;
        protected global::System.Web.UI.WebControls.Label lbl_shebaotype;
        protected global::System.Web.UI.WebControls.Label lbl_shebaono;
        protected global::System.Web.UI.WebControls.Label lbl_yibaono;
        protected global::System.Web.UI.WebControls.Label lbl_gjjno;
        protected global::System.Web.UI.WebControls.Label lbl_bankname;
        protected global::System.Web.UI.WebControls.Label lbl_bankcardno;
        protected global::System.Web.UI.WebControls.Label lbl_contractno;
        protected global::System.Web.UI.WebControls.Label lbl_contractbelongto;
        protected global::System.Web.UI.WebControls.Label lbl_profilecode;
    }
}

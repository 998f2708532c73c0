/*
 * Adds, edits and deletes one staff row in hr_profiles from a form whose inputs sit directly
 * inside pnl. Every SQL statement is built by walking pnl.Controls and turning each control ID
 * into a column name by dropping its dt_, ddl_ or rbl_ prefix, so the markup IDs and the table
 * columns must stay in step. Page_Load sets the operator and staffid fields on every request
 * before the button handlers run. On the first request it also fills the lists and, when staffid
 * is not "0", loads the row through RestoreUserInfo. add_Click inserts a row and returns to the
 * page with the new id, update_Click rewrites every mapped column, and del_Click removes the row.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace learning.learning
{
    public class staff_staff_addeditprofile : System.Web.UI.Page
    {
        protected Panel pnl;
        protected TextBox displayname;
        protected RequiredFieldValidator RequiredFieldValidator2;
        protected TextBox enname;
        protected Label lbl_avtor;
        protected Label Label1;
        protected TextBox staffcode;
        protected DropDownList ddl_title;
        protected DropDownList ddl_deptid;
        protected RequiredFieldValidator rf_dept;
        protected RadioButtonList rbl_sex;
        protected TextBox nation;
        protected DropDownList ddl_office;
        protected TextBox email;
        protected TextBox mobile;
        protected TextBox tel;
        protected TextBox fax;
        protected Label age;
        protected DropDownList ddl_idcardtype;
        protected TextBox idcard;
        protected TextBox dt_birthday;
        protected TextBox province2;
        protected TextBox address2;
        protected TextBox country;
        protected TextBox dt_joinin;
        protected TextBox dt_leavedate;
        protected TextBox leavereason;
        protected RadioButtonList rbl_status;
        protected RadioButtonList rbl_prop;
        protected DropDownList ddl_jianlisource;
        protected DropDownList ddl_position;
        protected DropDownList ddl_rank;
        protected DropDownList ddl_politics;
        protected TextBox dt_shiyongstart;
        protected TextBox dt_shiyongend;
        protected TextBox dt_zzdate;
        protected TextBox dt_htstart;
        protected TextBox dt_htend;
        protected TextBox dt_firstworkdate;
        protected TextBox graduate;
        protected TextBox majorin;
        protected DropDownList ddl_study;
        protected RadioButtonList rbl_marry;
        protected RadioButtonList rbl_haschild;
        protected TextBox blood;
        protected TextBox privatemobile;
        protected TextBox privateemail;
        protected TextBox username;
        protected TextBox qq;
        protected TextBox weixin;
        protected TextBox address;
        protected TextBox urgentcontactpeople;
        protected TextBox urgentcontacttel;
        protected TextBox urgentcontactpeople2;
        protected TextBox urgentcontacttel2;
        protected RadioButtonList rbl_shebaotype;
        protected TextBox shebaono;
        protected TextBox yibaono;
        protected TextBox gjjno;
        protected TextBox bankname;
        protected TextBox bankcardno;
        protected TextBox contractno;
        protected TextBox contractbelongto;
        protected TextBox profilecode;
        protected TextBox note;
        protected PlaceHolder ph_new;
        protected Button add;
        protected PlaceHolder ph_edit;
        protected Button update;
        protected Button del;
        protected profile.UserControls.staff_bottom staff_bottom1;

        /// <summary>
        /// "0" means a new record. Any other value from the query string puts the page in edit mode
        /// and is the key that del_Click uses.
        /// </summary>
        public string staffid = "0";
        public string opusername = "";
        public int opuid = 0;
        /// <summary>
        /// RestoreUserInfo sets this to the uploads path plus the stored avatar file name. It stays
        /// empty for a new record.
        /// </summary>
        public string avtor = "";
        /// <summary>
        /// This is read when the page object is constructed, from the request being served.
        /// </summary>
        public string apppath = System.Web.HttpContext.Current.Request.ApplicationPath;
        
        protected void Page_Load(object sender, EventArgs e)
        {
            // These run on postbacks too, so add_Click and update_Click see the current operator.
            opuid = UserHelper.GetUserId;
            opusername = UserHelper.GetUserName;

            if (Request.QueryString["staffid"] != null)
            {
                staffid = Request.QueryString["staffid"];
            }

            // Lists and stored values load only on the first request. On postbacks the controls
            // keep what the user typed through view state, and RestoreUserInfo does not rerun to
            // overwrite it.
            if (!IsPostBack)
            {
                SetTextBoxCss();

                ProfileHelper.BindMyDept(ddl_deptid);
                // Only DataTextField is set, so each item's value equals its text. The save
                // handlers store the selected text, and RestoreUserInfo matches stored values by
                // text.
                ddl_office.DataSource = Hrconfighelper.GetHrConfigByType("office");
                ddl_office.DataTextField = "name";
                ddl_office.DataBind();
                ddl_title.DataSource = Hrconfighelper.GetHrConfigByType("title");
                ddl_title.DataTextField = "name";
                ddl_title.DataBind();
                ddl_study.DataSource =  Hrconfighelper.GetHrConfigByType("study");
                ddl_study.DataTextField = "name";
                ddl_study.DataBind();
                ddl_position.DataSource =Hrconfighelper.GetHrConfigByType("position");
                ddl_position.DataTextField = "name";
                ddl_position.DataBind();
                ddl_rank.DataSource = Hrconfighelper.GetHrConfigByType("rank");
                ddl_rank.DataTextField = "name";
                ddl_rank.DataBind();
                ddl_idcardtype.DataSource = Hrconfighelper.GetHrConfigByType("idcardtype");
                ddl_idcardtype.DataTextField = "name";
                ddl_idcardtype.DataBind();
                ddl_politics.DataSource = Hrconfighelper.GetHrConfigByType("politics");
                ddl_politics.DataTextField = "name";
                ddl_politics.DataBind();
                ddl_jianlisource.DataSource = Hrconfighelper.GetHrConfigByType("jianlisource");
                ddl_jianlisource.DataTextField = "name";
                ddl_jianlisource.DataBind();

                // Any staffid other than "0" shows ph_edit instead of ph_new and fills the form
                // from the stored row.
                if (staffid != "0")
                {
                    ph_new.Visible = false;
                    ph_edit.Visible = true;
                    RestoreUserInfo();
                }
                else
                {
                    ph_new.Visible = true;
                    ph_edit.Visible = false;
                }
            }
        }

        /// <summary>
        /// Doubles each single quote so the value can sit between quotes in a SQL literal; for
        /// example, O'Brien becomes O''Brien. Convert.ToString turns a null value into an empty
        /// string.
        /// </summary>
        private static string SqlText(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }

        /// <summary>
        /// Returns the digits of a whole number or the word NULL. For example, "42" gives 42, while
        /// "" or "4a" gives NULL. Under standard SQL null rules, "where staffid=NULL" matches no
        /// row.
        /// </summary>
        private static string SqlNumber(object value)
        {
            long n;
            return long.TryParse(Convert.ToString(value), out n) ? n.ToString() : "NULL";
        }

        //给输入框加样式
        public void SetTextBoxCss()
        {
            // Only direct children of pnl are styled, and the insert, update and restore loops
            // cover the same set; controls nested inside another container in the panel are
            // skipped. A static client ID makes each element's HTML id equal to its server ID.
            foreach (Control cl in pnl.Controls)
            {
                if (cl is TextBox)
                {
                    ((TextBox)cl).ClientIDMode = System.Web.UI.ClientIDMode.Static;
                    ((TextBox)cl).CssClass = "form-control btn-flat";
                }

                if (cl is DropDownList)
                {
                    ((DropDownList)cl).ClientIDMode = System.Web.UI.ClientIDMode.Static;
                    ((DropDownList)cl).CssClass = "form-control btn-flat";
                }

                if (cl is RadioButtonList)
                {
                    ((RadioButtonList)cl).ClientIDMode = System.Web.UI.ClientIDMode.Static;
                    ((RadioButtonList)cl).CssClass = "form-control btn-flat";
                }
            }
        }
        
        protected void add_Click(object sender, EventArgs e)
        {
            // This local staffid shadows the field and receives the identity value returned by the
            // insert.
            object staffid = -1;
            string strSql = "";
            strSql = " insert into hr_profiles ( opusername , opuid,  ";

            // The first pass writes the column list, and the second pass must visit the same
            // controls in the same order so each value lands in its column. For example,
            // displayname, dt_birthday, ddl_title and rbl_sex give the columns displayname,
            // birthday, title and sex.
            foreach (Control s in pnl.Controls)
            {
                // Matching on the exact type name means a subclass of these controls is neither
                // listed nor given a value.
                switch (s.GetType().Name)
                {
                    case "TextBox":
                        strSql = strSql + s.ID.Replace("dt_", "") + ", ";
                        break;
                    case "DropDownList":
                        if (s.ID == "ddl_deptid")
                            strSql += " deptid, ";
                        else
                            strSql = strSql + s.ID.Replace("ddl_", "") + ", ";
                        break;
                    case "RadioButtonList":
                        strSql = strSql + s.ID.Replace("rbl_", "") + ", ";
                        break;
                }
            }
            // The values open with the operator name and id, which match the opusername and opuid
            // columns listed first.
            strSql = strSql + " opdate ) values ('" + SqlText(opusername) + "','" + opuid + "',  ";

            foreach (Control s in pnl.Controls)
            {
                switch (s.GetType().Name)
                {
                    case "TextBox":
                        TextBox t = (TextBox)s;
                        if (t.ID.StartsWith("dt_"))
                        {
                            // An empty date box or the 1900-01-01 placeholder is stored as NULL
                            // rather than as a date.
                            if (t.Text == "" || t.Text == "1900-01-01")
                            {
                                strSql+="NULL,";
                            }
                            else
                            {
                                strSql = strSql + "'" + SqlText(t.Text) + "', ";
                            }
                        }
                        else
                        {
                            strSql = strSql + "'" + SqlText(t.Text) + "', ";
                        }
                        break;
                    case "DropDownList":
                        // The department is saved by its item value, which the lookup below uses
                        // as the hr_dept id.
                        if (s.ID == "ddl_deptid" )
                            strSql = strSql + "'" + SqlText(((DropDownList)s).SelectedItem.Value) + "', ";
                        else
                            strSql = strSql + "'" + SqlText(((DropDownList)s).Text) + "', ";
                        break;
                    case "RadioButtonList":
                        strSql = strSql + "'" + SqlText(((RadioButtonList)s).Text) + "', ";
                        break;
                }
            }
            // opdate gets the server time, and SCOPE_IDENTITY returns the identity created by this
            // insert as the scalar result.
            strSql += "getdate() )   select SCOPE_IDENTITY() ";

            staffid=DBHelper.Instance.ExeScalar(strSql);
            //初始密码: 每个新帐户各不相同, 保存后提示一次
            string initpwd = Guid.NewGuid().ToString("N").Substring(0, 8);
            string pwd = Helper.Encrypt(initpwd);
            // Looks up the department name so the dept column holds the name alongside the deptid
            // written by the insert.
            strSql = "select    deptname from hr_dept where id="+SqlNumber(ddl_deptid.SelectedItem.Value);
            object deptname = DBHelper.Instance.ExeScalar(strSql);
            string avtor_url = Request["avtor_url"];
            // When avtor_url is the empty string, no avatar is written and only dept and pwd are
            // set.
            if (avtor_url != "") {
                strSql = " update hr_profiles set avtor='" + SqlText(avtor_url) + "', dept='"+SqlText(deptname)+"',pwd='"+pwd+"' where staffid=" + staffid;
            } else {
                strSql = " update hr_profiles set dept='" + SqlText(deptname) + "',pwd='" + pwd + "' where staffid=" + staffid;
            }
            DBHelper.Instance.ExeNonquery(strSql);
            // The return URL carries the new id, so Page_Load treats the next load as edit mode.
            Helper.Result(this, "操作成功，初始密码：" + initpwd, "staff_staff_addeditprofile.aspx?staffid=" + staffid);
        }
        protected void update_Click(object sender, EventArgs e)
        {
            // The key comes from the query string again. SqlNumber in the where clause turns a
            // missing or non-numeric value into NULL.
            object staffid = Request.QueryString["staffid"];
            string strSql = "";

            // Each mapped control adds "column='value', ", and the statement ends with the
            // lastupdate assignment, so a trailing comma is always followed by it.
            strSql = " update hr_profiles set  lastopusername='" + SqlText(opusername) + "',   ";

            foreach (Control s in pnl.Controls)
            {
                switch (s.GetType().Name)
                {
                    case "TextBox":
                        TextBox t = (TextBox)s;
                        if (t.ID.StartsWith("dt_"))
                        {
                            if (t.Text == "" || t.Text=="1900-01-01")
                            {
                                // The same rule as the insert applies: an empty box or 1900-01-01
                                // clears the date column to NULL.
                                strSql = strSql + t.ID.Replace("dt_", "") + " =NULL, ";
                            }
                            else
                            {
                                strSql = strSql + t.ID.Replace("dt_", "") + " ='" + SqlText(t.Text) + "', ";
                            }
                        }
                        else
                        {
                            strSql = strSql + t.ID.Replace("dt_", "") + " ='" + SqlText(t.Text) + "', ";
                        }
                        break;
                    case "DropDownList":
                        if (s.ID == "ddl_deptid")
                        {
                            strSql = strSql + " deptid='" + SqlText(((DropDownList)s).SelectedItem.Value) + "', ";

                            // The department name is fetched inside the loop so dept stays in step
                            // with deptid on every save.
                            object deptname = DBHelper.Instance.ExeScalar("select deptname from hr_dept where id="+SqlNumber(((DropDownList)s).SelectedItem.Value));

                            strSql = strSql + " dept='" + SqlText(deptname) + "', ";
                        }
                        else
                        {
                            strSql = strSql + s.ID.Replace("ddl_", "") + "='" + SqlText(((DropDownList)s).Text) + "', ";
                        }
                        break;
                    case "RadioButtonList":
                        strSql = strSql + s.ID.Replace("rbl_", "") + "='" + SqlText(((RadioButtonList)s).Text) + "', ";
                        break;

                }
            }
            strSql = strSql + "    lastupdate=getdate()  where staffid=" + SqlNumber(staffid) ;
            DBHelper.Instance.ExeNonquery(strSql);

            //图片上传
            string avtor_url = Request["avtor_url"];
            // The avatar column is touched only when a non-empty avtor_url arrives, so a save
            // without an upload keeps the existing picture.
            if (avtor_url != "")
            {
                strSql = " update hr_profiles set avtor='" + SqlText(avtor_url) + "'  where staffid=" + SqlNumber(staffid);
                DBHelper.Instance.ExeNonquery(strSql);
            }
            Helper.Result(this, "操作成功", "staff_staff_addeditprofile.aspx?staffid=" + staffid);
        }
        /// <summary>
        /// Fills the panel controls from the hr_profiles row named by the staffid query value. When
        /// no row matches, the form is left as it is.
        /// </summary>
        public void RestoreUserInfo()
        {
            string controlName = "";
            string fieldValue = "";

            string staffid = Request.QueryString["staffid"];

            // SqlNumber makes a non-numeric staffid compare to NULL, which returns no row.
            string strSql = " select * from hr_profiles where staffid=" + SqlNumber(staffid)+"; ";

            DataSet ds = DBHelper.Instance.ExeDataSet( strSql);
            DataTable dt=ds.Tables[0];
            DataRow dr = dt.Rows.Count > 0 ? dt.Rows[0] : null;

            if (dr != null)
            {
                foreach (Control c in pnl.Controls)
                {
                    controlName = c.GetType().Name;
                    switch (controlName)
                    {
                        case "TextBox":
                            // The column name is the control ID with any of the three prefixes
                            // removed. Every control in pnl needs a matching column, or the
                            // DataRow indexer throws.
                            fieldValue = dr[c.ID.Replace("dt_", "").Replace("ddl_", "").Replace("rbl_", "")].ToString();
                            if (c.ID.StartsWith("dt_"))
                            {
                                // A NULL date reads as an empty string and leaves the box
                                // unchanged. Any other value is shown as yyyy-MM-dd, which drops
                                // the time.
                                if (fieldValue != "")
                                {
                                    ((TextBox)c).Text = DateTime.Parse(fieldValue).ToString("yyyy-MM-dd");
                                }
                            }
                            else
                            {
                                ((TextBox)c).Text = fieldValue;
                            }
                         
                            break;
                        case "DropDownList":
                            ((DropDownList)c).SelectedIndex = -1;
                            // The selection was cleared just before, so only the stored item ends
                            // up selected.
                            fieldValue = dr[c.ID.Replace("dt_", "").Replace("ddl_", "").Replace("rbl_", "")].ToString();
                            try
                            {
                                // The department is matched by value (the hr_dept id). If no item
                                // has that value, FindByValue returns null and the catch swallows
                                // the exception, leaving no item explicitly selected.
                                if (c.ID == "ddl_deptid")
                                {
                                    ((DropDownList)c).Items.FindByValue(fieldValue).Selected = true;
                                }
                                else
                                {
                                    // 已不在选项中的值照样显示, 保存时不被第一项覆盖
                                    if (((DropDownList)c).Items.FindByText(fieldValue) == null) ((DropDownList)c).Items.Add(fieldValue);
                                    ((DropDownList)c).Items.FindByText(fieldValue).Selected = true;
                                }
                            }
                            catch
                            {

                            }
                  
                            break;
                        case "RadioButtonList":
                            // Radio buttons are matched by text. A stored value that is not an
                            // option leaves none selected once the catch absorbs the null lookup.
                            fieldValue = dr[c.ID.Replace("dt_", "").Replace("ddl_", "").Replace("rbl_", "")].ToString();
                            ((RadioButtonList)c).SelectedIndex = -1;
                            try
                            {
                                ((RadioButtonList)c).Items.FindByText(fieldValue).Selected = true;
                            }
                            catch
                            {

                            }
                  
                            break;
                    }
                }

                // The path is the uploads folder plus the stored file name. With no avatar it ends
                // at the folder.
                avtor = "../uploads/staff/" + dr["avtor"].ToString();

                // Age is shown only when a birthday was loaded. Helper.Age computes it from the
                // box's yyyy-MM-dd text.
                if (dt_birthday.Text != "")
                {
                    age.Text = Helper.Age(DateTime.Parse(dt_birthday.Text)) + "";
                }
            }
        }

        protected void del_Click(object sender, EventArgs e)
        {
            // Uses the staffid field that Page_Load set from the query string. On a page opened
            // without that parameter it is "0".
            string strSql = " delete from hr_profiles where staffid="+SqlNumber(staffid);
            DBHelper.Instance.ExeNonquery(strSql);
            Helper.Result(this, "操作成功", "staff_staff_list.aspx");
        }
    }
}

/*
 * Handles the login button. It counts hr_profiles rows whose username equals the trimmed name and
 * whose pwd equals the hashed password. On a match it issues a forms-authentication cookie and
 * redirects; otherwise it alerts and goes back.
 */
using System;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace profile
{
    public class login : System.Web.UI.Page
    {
        protected HtmlForm form1;
        protected TextBox username;
        protected TextBox password;
        protected Button btn_login;

        protected void btn_login_Click(object sender, EventArgs e)
        {
            string sql = " select count(*) from hr_profiles where username=@username and pwd=@pwd ";
            // pwd must hold the same upper-case MD5 hex that Helper.Encrypt produces; the password
            // is not trimmed, unlike the user name.
            SqlParameter[] parameters = {
                new SqlParameter("@username", username.Text.Trim()),
                new SqlParameter("@pwd", Helper.Encrypt(password.Text)) };
            if (Convert.ToInt32(DBHelper.Instance.ExeScalar(sql, parameters)) > 0)
            {
                // With false, the cookie lasts only for the browser session.
                FormsAuthentication.SetAuthCookie(username.Text.Trim(), false);
                Response.Redirect("profile/default.aspx");
            }
            else
            {
                Helper.Result(this, "用户名或密码错误");
            }
        }
    }
}

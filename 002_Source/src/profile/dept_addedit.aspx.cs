/*
 * Add, edit and delete form for one department in hr_dept. The tree is kept through three columns:
 * pid holds the parent, path holds the dot-wrapped chain of ids ending with the row's own id (such
 * as .3.12.), and fulldeptname holds the names from the root joined by slashes. A treeid query
 * value selects edit mode and shows the edit and delete buttons. Adding inserts the row and then
 * derives path and fulldeptname from the parent. Editing rewrites both columns for the department
 * and its whole subtree. Deleting is refused while the department still has children or staff.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using System.Data;

namespace profile.profile
{
    public partial class dept_addedit : System.Web.UI.Page
    {
        /// <summary>
        /// Stays "0" in add mode. Page_Load sets it on every request, so the click handlers see the
        /// current value.
        /// </summary>
        private System.String treeid = "0";
        protected void Page_Load(object sender, EventArgs e)
        {
            if (Request.QueryString["treeid"] != null)
            {
                treeid = Request.QueryString["treeid"];
                add.Visible = false;
                edit.Visible = true;
                del.Visible = true;
            }
            else
            {
                add.Visible = true;
                edit.Visible = false;
                del.Visible = false;
                
            }

            if (!this.Page.IsPostBack)
            {

                BindDropdownList();

                // Clears any selection left by the binding before the proper parent is chosen
                // below.
                ddl_parentname.SelectedIndex = -1;
                if (treeid == "0") //add dept
                {


                    // Session["pid"] holds the parent chosen at the last add or edit, so the next
                    // add starts with that parent selected. The empty catch absorbs the null that
                    // FindByValue returns when that parent is no longer in the list.
                    try
                    {
                        if (Session["pid"] != null)
                        {
                            ddl_parentname.Items.FindByValue(Session["pid"].ToString()).Selected = true;
                        }
                    }
                    catch
                    {

                    }
                }
                else //edit dept
                {

                    // The treeid must parse as an integer before the query is built.
                    System.Data.DataSet ds = DBHelper.Instance.ExeDataSet(" select * from hr_dept  where id=" + int.Parse(treeid));
                    System.Data.DataRow dr = ds.Tables[0].Rows[0];
                    txt_deptname.Text = dr["deptname"].ToString();
                    txt_orderid.Text = dr["orderid"].ToString();
                    string ppid = dr["pid"].ToString();
                    try
                    {
                        // A pid that is not among the list's values makes FindByValue return null,
                        // and the resulting exception is caught, leaving nothing selected.
                        ddl_parentname.Items.FindByValue(ppid).Selected = true;
                    }
                    catch
                    {

                    }


                }
            }


        }

        /// <summary>
        /// Inserts the department and reads its new id back through scope_identity. path and
        /// fulldeptname are set in a second statement because both contain that id.
        /// </summary>
        protected void add_Click(object sender, EventArgs e)
        {
            string deptname = txt_deptname.Text;
            string parentid = ddl_parentname.SelectedItem.Value;
            string orderid = txt_orderid.Text;
            Session["pid"] = parentid;


            System.Data.SqlClient.SqlParameter p = new System.Data.SqlClient.SqlParameter("@id", System.Data.SqlDbType.Int);
            p.Direction = System.Data.ParameterDirection.Output;
            string sql = "insert into hr_dept(deptname,pid,orderid) values(@deptname,@parentid,@orderid)  select scope_identity();";
            System.Data.SqlClient.SqlParameter[] parameters = {
                                                            new System.Data.SqlClient.SqlParameter("@deptname", deptname),
                                                            new System.Data.SqlClient.SqlParameter("@ParentID", parentid),
                                                              new System.Data.SqlClient.SqlParameter("@orderid", orderid), p                                                           
                                                            };
            object o = DBHelper.Instance.ExeScalar(sql, parameters);
            // A top-level department gets path .id. and fulldeptname /name. For example, new id 12
            // named A gives .12. and /A.
            if (parentid == "0")
            {
                DBHelper.Instance.ExeNonquery(" update hr_dept set fulldeptname='/'+@deptname, path='." + o + ".' where id=" + o,
                    new System.Data.SqlClient.SqlParameter[] { new System.Data.SqlClient.SqlParameter("@deptname", deptname) });

            }
            else
            {
                // A child department extends its parent's stored values. For example, parent path
                // .3. and fulldeptname /A, with new id 12 named B, give .3.12. and /A/B.
                DBHelper.Instance.ExeNonquery(
                    @" 
                      declare @path nvarchar(200)   
                      declare @fulldeptname nvarchar(1000)
                      select @path=path, @fulldeptname=fulldeptname from hr_dept where id=@parentid ;
                      update hr_dept set path=@path+'" + o + @".', fulldeptname=@fulldeptname+'/'+@deptname where id=" + o,
                    new System.Data.SqlClient.SqlParameter[] {
                        new System.Data.SqlClient.SqlParameter("@parentid", parentid),
                        new System.Data.SqlClient.SqlParameter("@deptname", deptname)});

            }
            this.Page.RegisterStartupScript("pop", "<script>alert('操作成功');parent.location.href='dept_list.aspx';</script>");





        }

        /// <summary>
        /// Rejects moves into the department itself or into one of its descendants. It then runs a
        /// batch that renames or re-parents the department only when no sibling under the target
        /// parent already has the same name. On success it rewrites path and fulldeptname for the
        /// whole subtree and copies the new name into hr_profiles.
        /// </summary>
        protected void edit_Click(object sender, EventArgs e)
        {

            string deptname = txt_deptname.Text;
            // If nothing is selected the department counts as top level (0), and an empty order
            // box counts as 0.
            string parentid = ddl_parentname.SelectedItem == null ? "0" : ddl_parentname.SelectedItem.Value;
            string orderid = txt_orderid.Text == "" ? "0" : txt_orderid.Text;
            Session["pid"] = parentid;
            // This only catches a move into the department itself. Moves into a descendant are
            // caught by the path test further down.
            if (treeid == parentid)
            {
                Helper.Result(this, "无法将自己部门移动到自己部门中");
                return;
            }
            string origpath = "";
            string origfulldeptname = "";
            System.Data.SqlClient.SqlDataReader dr = DBHelper.Instance.ExeDataReader(@"select path, fulldeptname from hr_dept where id=" + int.Parse(treeid));
            try
            {
                dr.Read();
                origpath = dr["path"].ToString();
                origfulldeptname = dr["fulldeptname"].ToString();
            }
            finally
            {
                dr.Close();
            }

            string parentpath = "";
            string parentfulldeptname = "";
            if (ddl_parentname.SelectedItem.Value != "0")
            {
                dr = DBHelper.Instance.ExeDataReader(@"select path,fulldeptname from hr_dept where id=" + int.Parse(ddl_parentname.SelectedItem.Value));
                try
                {
                    dr.Read();
                    parentpath = dr["path"].ToString();
                    parentfulldeptname = dr["fulldeptname"].ToString();
                }
                finally
                {
                    dr.Close();
                }

            }
            else
            {
                // A top-level parent uses path ".", so the new path becomes .id., the same form
                // add_Click produces.
                parentpath = ".";
                parentfulldeptname = "";
            }
            // A parent path that starts with this department's path is the department itself or
            // one of its descendants. For example, original .3.12. and parent .3.12.40. are
            // refused. The trailing dot stops .3.1. from matching .3.12.
            if (parentpath.StartsWith(origpath))
            {
                Helper.Result(this, "无法将部门移动到它的下级部门中");
                return;
            }


            System.Data.SqlClient.SqlParameter[] parameters = { 
                                                                            new System.Data.SqlClient.SqlParameter("@newdeptname", deptname),
                                                                            new System.Data.SqlClient.SqlParameter("@newparentid", parentid),
                                                                             new System.Data.SqlClient.SqlParameter("@orderid", orderid),                                                           
                                                                            new System.Data.SqlClient.SqlParameter("@currentid", treeid)};

            // The batch returns 1 after it updates the row and -1 on a name clash. When the parent
            // is unchanged, the department's own row is left out of the clash check, and on a
            // clash orderid is still saved while the name is kept.
            string sql = @"
                
 
declare @parentid int
declare @deptname nvarchar(500)
  

select @deptname=deptname, @parentid=pid from hr_dept where id=@currentid

if(@parentid!=@newparentid)
 begin
 if(not exists( select * from hr_dept where pid=@newparentid and deptname=@newdeptname))
  begin
    update hr_dept set deptname=@newdeptname,pid=@newparentid ,orderid=@orderid    where id=@currentid
  select 1  
  end
 else
begin
 select -1
end

end

else

begin
/* 自己类别更新 */
 
if(not exists( select * from hr_dept where pid=@newparentid and deptname=@newdeptname and id<>@currentid ))
 begin
    update hr_dept set deptname=@newdeptname, orderid=@orderid where id=@currentid
   select 1  

 end
  else

begin
    update hr_dept set   orderid=@orderid   where id=@currentid
select -1
end
 
end
 
   ";
            object o = DBHelper.Instance.ExeScalar(sql, parameters);


            // Getting no scalar back is reported as a system error, and neither path nor profile
            // names are touched.
            if (o == DBNull.Value || o == null)
            {
                Helper.Result(this, "系统发生错误，请联系管理员");
            }


            else
            {
                if (int.Parse(o.ToString()) > 0)
                {
                    // Example: moving 12 from .3.12. under parent .5. gives newpath .5.12. The
                    // subtree update then turns a child path .3.12.40. into .5.12. followed by the
                    // text after the old prefix, 40., giving .5.12.40.
                    string newpath = parentpath + treeid + ".";
                    string newfulldeptname = parentfulldeptname + "/" + deptname;

                    // The LIKE on the old prefix also matches the department's own row and every
                    // row beneath it. fulldeptname is rebuilt from the new name in the same way as
                    // path.
                    string sql1 = @" update hr_dept set   path=@newpath+substring(path,len(@origpath)+1,200), fulldeptname=@newfulldeptname+substring(fulldeptname,len(@origfulldeptname)+1,1000) where path like @origpath+'%' ";

                    DBHelper.Instance.ExeNonquery(sql1, new System.Data.SqlClient.SqlParameter[] {
                        new System.Data.SqlClient.SqlParameter("@origpath", origpath),
                        new System.Data.SqlClient.SqlParameter("@newpath", newpath),
                        new System.Data.SqlClient.SqlParameter("@origfulldeptname", origfulldeptname),
                        new System.Data.SqlClient.SqlParameter("@newfulldeptname", newfulldeptname)});


                    // Sets the department's own path and full name directly to the new values.
                    string sql2 = @" update hr_dept set path=@newpath, fulldeptname=@newfulldeptname where id=@id";

                    DBHelper.Instance.ExeNonquery(sql2, new System.Data.SqlClient.SqlParameter[] {
                        new System.Data.SqlClient.SqlParameter("@newpath", newpath),
                        new System.Data.SqlClient.SqlParameter("@newfulldeptname", newfulldeptname),
                        new System.Data.SqlClient.SqlParameter("@id", treeid)});
                    //update name in profile
                    string sql3 = " update hr_profiles set dept=@dept where deptid=@deptid";
                    // Profiles store a copy of the department name in dept, so a rename is written
                    // to every profile with this deptid.
                    DBHelper.Instance.ExeNonquery(sql3, new System.Data.SqlClient.SqlParameter[] {
                        new System.Data.SqlClient.SqlParameter("@dept", txt_deptname.Text),
                        new System.Data.SqlClient.SqlParameter("@deptid", treeid)});



                    this.Page.RegisterStartupScript("pop", "<script>alert('操作成功');parent.location.href='dept_list.aspx';</script>");
                }
                else
                {
                    Helper.Result(this, "操作失败，类别名称已经存在");
                }
            }


        }

        /// <summary>
        /// The parent list is built from the same department data through PageTreeHelper.
        /// </summary>
        protected void BindDropdownList()
        {

            DataTable dtSource = PageTreeHelper.GetDeptData();
            PageTreeHelper.CreateLevelDropDown(ddl_parentname, dtSource);


        }

        /// <summary>
        /// Adds the number of child departments to the number of staff assigned here. Any total
        /// above zero blocks the delete, so only a department with neither children nor staff is
        /// removed.
        /// </summary>
        protected void del_Click(object sender, EventArgs e)
        {
            if (Convert.ToInt32(DBHelper.Instance.ExeScalar("select (select count(*) from hr_dept where pid=@id) + (select count(*) from hr_profiles where deptid=@id)", new System.Data.SqlClient.SqlParameter[] {
                new System.Data.SqlClient.SqlParameter("@id", treeid)})) > 0)
            {
                Helper.Result(this, "请先删除或移走下级部门和部门中的人员");
                return;
            }
            DBHelper.Instance.ExeNonquery("delete from hr_dept where id=@id", new System.Data.SqlClient.SqlParameter[] {
                new System.Data.SqlClient.SqlParameter("@id", treeid)});
            this.Page.RegisterStartupScript("pop", "<script>alert('操作成功');parent.location.href='dept_list.aspx';</script>");


        }
    }
}

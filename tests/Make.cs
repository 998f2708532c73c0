using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Xml;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>Test data made through the site's own pages.</summary>
public static class Make
{
    /// <summary>
    /// The counter is shared by all tests and incremented atomically, so two calls in the same
    /// millisecond still differ.
    /// </summary>
    static int counter;

    /// <summary>A name no other test uses.</summary>
    public static string Unique(string prefix)
    {
        // For example, "KC" at 14:05:09.123 with the counter going to 7 gives KC1405091237.
        return prefix + DateTime.Now.ToString("HHmmssfff") + System.Threading.Interlocked.Increment(ref counter);
    }

    /// <summary>Adds a department through dept_addedit.aspx; returns its id.</summary>
    public static string Dept(Site site, string name, string parentId = "0")
    {
        site.Get("profile/dept_addedit.aspx");
        site.Post(new Dictionary<string, string> { { "txt_deptname", name }, { "ddl_parentname", parentId }, { "txt_orderid", "1" }, { "add", "添加" } });
        Assert.Contains("操作成功", site.Html);
        // The id is read back from the tree by name, so the name must be one no other department
        // has.
        return DeptId(site, name);
    }

    public static string DeptId(Site site, string name)
    {
        // The treeid of the link into the ifr_dept frame is the department id.
        var m = Regex.Match(site.Get("profile/dept_list.aspx"), "treeid=(\\d+)\" target=\"ifr_dept\">" + name + "<");
        Assert.True(m.Success, "department " + name + " not listed");
        return m.Groups[1].Value;
    }

    /// <summary>Adds a staff record through staff_staff_addeditprofile.aspx; returns its staffid.</summary>
    public static string Staff(Site site, string name, string deptId, Dictionary<string, string> fields = null)
    {
        site.Get("profile/staff_staff_addeditprofile.aspx");
        var values = new Dictionary<string, string> { { "displayname", name }, { "ddl_deptid", deptId }, { "add", "保存" } };
        // The caller's fields override the defaults, such as the department, or add more, such as
        // a username.
        if (fields != null) foreach (var f in fields) values[f.Key] = f.Value;
        site.Post(values);
        // After a save, the page links to the record's edit page, and its staffid is the new id.
        var m = Regex.Match(site.Html, "staff_staff_addeditprofile.aspx\\?staffid=(\\d+)");
        Assert.True(m.Success, "staff " + name + " not added");
        return m.Groups[1].Value;
    }

    /// <summary>The initial password that the page showed when Make.Staff added the record.</summary>
    public static string Password(Site site)
    {
        // This reads the last page, so it must come right after Make.Staff, before any other
        // request.
        var m = Regex.Match(site.Html, "初始密码：([0-9a-f]{8})'");
        Assert.True(m.Success, "no initial password shown");
        return m.Groups[1].Value;
    }

    /// <summary>Runs sql through the site's own connection string (web.config under WEBROOT): for the rows
    /// that no page writes (contracts, courses, sessions, attendance, images). Returns the first value.</summary>
    public static object Sql(string sql)
    {
        // Without WEBROOT, the web root is found relative to the test binaries.
        string root = Environment.GetEnvironmentVariable("WEBROOT") ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../002_Source/profile");
        var config = new XmlDocument();
        config.Load(Path.Combine(root, "web.config"));
        using (var con = new SqlConnection(config.SelectSingleNode("//connectionStrings/add[@name='connectionstring']/@connectionString").Value))
        {
            con.Open();
            // ExecuteScalar gives the first column of the first row, or null when the batch
            // returns no rows, as a plain insert does.
            return new SqlCommand(sql, con).ExecuteScalar();
        }
    }
}

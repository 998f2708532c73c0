/*
 * Creates staff in a fresh department and drives the list page's search and export forms. Each
 * Search posts from the page the previous one returned, so its inputs still hold the earlier
 * filters, and a filter is dropped by sending an empty value. The totals line is checked after
 * searches, and a second staff member with a username, tied to the department through
 * hr_deptadmin, signs in to see this month's reminders counted within that department.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using Xunit;

public class StaffListTests
{
    [Fact]
    public void SearchByFiltersWithTotals()
    {
        var site = Site.SignedIn();
        string dept = Make.Dept(site, Make.Unique("销售部"));
        string a = Make.Unique("甲"), b = Make.Unique("乙"), c = Make.Unique("丙"), user = Make.Unique("u");
        // Both dates fall in the current month: a birthday on day one of this month in 1990, and a
        // contract end of today; c gets neither.
        string birthday = "1990-" + DateTime.Today.ToString("MM") + "-01", htend = DateTime.Today.ToString("yyyy-MM-dd");
        Make.Staff(site, a, dept, new Dictionary<string, string> { { "rbl_sex", "男" }, { "rbl_prop", "正式" }, { "rbl_status", "在职" }, { "dt_birthday", birthday }, { "dt_htend", htend } });
        Make.Staff(site, b, dept, new Dictionary<string, string> { { "rbl_sex", "女" }, { "rbl_prop", "试用" }, { "rbl_status", "离职" }, { "dt_birthday", birthday }, { "dt_htend", htend } });
        Make.Staff(site, c, dept, new Dictionary<string, string> { { "rbl_sex", "男" }, { "rbl_prop", "试用" }, { "rbl_status", "在职" } });

        site.Get("profile/staff_staff_list.aspx");
        string html = Search(site, new Dictionary<string, string> { { "txt_dept_key", dept } });
        Assert.Contains(a, html); Assert.Contains(b, html); Assert.Contains(c, html);
        // By type, a is 正式 while b and c are 试用, giving 3 in all, 1 and 2, and 0 for the third
        // type.
        Assert.Contains("共 3 人：正式 1，试用 2，实习 0", html);

        html = Search(site, new Dictionary<string, string> { { "txt_displayname", a } });
        Assert.Contains(a, html); Assert.DoesNotContain(b, html); Assert.DoesNotContain(c, html);
        Assert.Contains("共 1 人：正式 1，试用 0", html);

        html = Search(site, new Dictionary<string, string> { { "txt_displayname", "" }, { "ddl_sex", "女" } });
        Assert.Contains(b, html); Assert.DoesNotContain(a, html); Assert.DoesNotContain(c, html);

        html = Search(site, new Dictionary<string, string> { { "ddl_sex", "" }, { "ddl_status", "在职" } });
        Assert.Contains(a, html); Assert.Contains(c, html); Assert.DoesNotContain(b, html);
        string adminName = Make.Unique("部门管理员");
        string admin = Make.Staff(site, adminName, Make.Dept(site, Make.Unique("管理部")), new Dictionary<string, string> { { "username", user } });
        Make.Sql("insert into hr_deptadmin (uid, deptid) values (" + admin + ", " + dept + ")");
        var deptAdmin = Site.SignedIn(user, Make.Password(site));
        // a and b both have a birthday and a contract end this month, but b is 离职, so each count
        // is 1.
        Assert.Contains("本月生日 1，合同到期 1", deptAdmin.Get("profile/staff_staff_list.aspx"));   // in post, this month, in the user's departments
        Assert.Contains("value=\"" + adminName + "\"", deptAdmin.Get("profile/staff_staff_addeditprofile.aspx?staffid=" + admin));   // a record outside them opens, with no previous / next
    }

    [Fact]
    public void ExportsTheFoundStaffToXlsx()
    {
        var site = Site.SignedIn();
        string dept = Make.Dept(site, Make.Unique("采购部"));
        string a = Make.Unique("丁"), b = Make.Unique("戊");
        Make.Staff(site, a, dept, new Dictionary<string, string> { { "rbl_sex", "男" } });
        Make.Staff(site, b, dept, new Dictionary<string, string> { { "rbl_sex", "女" } });
        Func<string, string, string> export = (field, value) =>
        {
            // Each export opens the list afresh, so the other call's filter is not carried in the
            // posted inputs.
            site.Get("profile/staff_staff_list.aspx");
            site.Post(new Dictionary<string, string> { { "txt_dept_key", dept }, { field, value }, { "export", "导出" } });
            Assert.Matches("/profile/temp/\\d+\\.xlsx$", site.Url);
            byte[] xlsx = site.GetBytes(site.Url);
            Assert.Equal("PK", Encoding.ASCII.GetString(xlsx, 0, 2));
            var text = new StringBuilder();
            // An xlsx file is a zip, so the text of every entry is joined and a name is found
            // whichever part stores it.
            using (var zip = new ZipArchive(new MemoryStream(xlsx)))
                foreach (var entry in zip.Entries)
                    using (var reader = new StreamReader(entry.Open())) text.Append(reader.ReadToEnd());
            return text.ToString();
        };
        string found = export("txt_displayname", a);
        Assert.Contains(a, found);
        Assert.DoesNotContain(b, found);
        found = export("ddl_sex", "女");                          // the filters of the list, sex among them
        Assert.Contains(b, found);
        Assert.DoesNotContain(a, found);
    }

    static string Search(Site site, Dictionary<string, string> fields)
    {
        // Adds the search button to the caller's dictionary, changing it in place.
        fields["search"] = "查询";
        return site.Post(fields);
    }
}

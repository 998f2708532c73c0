using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xunit;

public class DeptTests
{
    /// <summary>The department's row on dept_list: name, full name, path, order (null when not listed).</summary>
    static string[] Row(Site site, string id)
    {
        var m = Regex.Match(site.Get("profile/dept_list.aspx"), "treeid=" + id + "\" target=\"ifr_dept\">([^<]*)</a></td>\\s*<td>([^<]*)</td><td>([^<]*)</td><td>([^<]*)</td>");
        return m.Success ? new[] { m.Groups[1].Value, m.Groups[2].Value, m.Groups[3].Value, m.Groups[4].Value } : null;
    }

    static string P(params string[] ids) => "." + string.Join(".", ids) + ".";
    static string F(params string[] names) => "/" + string.Join("/", names);

    static string Edit(Site site, string id, string parent, string name = null, string order = "0")
    {
        site.Get("profile/dept_addedit.aspx?treeid=" + id);
        var fields = new Dictionary<string, string> { { "ddl_parentname", parent }, { "txt_orderid", order }, { "edit", "修改" } };
        if (name != null) fields["txt_deptname"] = name;
        return site.Post(fields);
    }

    [Fact]
    public void AddMoveRenameAndDelete()
    {
        var site = Site.SignedIn();
        string cn = Make.Unique("科室"), dn = Make.Unique("小组"), en = Make.Unique("分部"), cn2 = Make.Unique("新科室");
        string a = Make.Dept(site, Make.Unique("总部")), b = Make.Dept(site, Make.Unique("总部"));
        string c = Make.Dept(site, cn, a), d = Make.Dept(site, dn, c), e = Make.Dept(site, en, b);
        Assert.Equal(new[] { cn, F(cn), P(a, c), "1" }, Row(site, c));
        Assert.Equal(new[] { dn, F(cn, dn), P(a, c, d), "1" }, Row(site, d));

        Assert.Contains("alert('操作成功')", Edit(site, c, e));          // C and its D move under E
        Assert.Equal(new[] { cn, F(en, cn), P(b, e, c), "0" }, Row(site, c));
        Assert.Equal(new[] { dn, F(en, cn, dn), P(b, e, c, d), "1" }, Row(site, d));

        string staff = Make.Staff(site, Make.Unique("员工"), c), s = Make.Dept(site, cn + "中心", e);
        Assert.Contains("alert('操作成功')", Edit(site, c, e, cn2, "3"));
        Assert.Equal(F(en, cn + "中心"), Row(site, s)[1]);       // a sibling whose name starts the same keeps it
        Assert.Equal(new[] { cn2, F(en, cn2), P(b, e, c), "3" }, Row(site, c));
        Assert.Equal(F(en, cn2, dn), Row(site, d)[1]);
        Assert.Contains(">" + cn2 + "<", site.Get("profile/detail.aspx?staffid=" + staff));

        site.Get("profile/dept_addedit.aspx?treeid=" + d);
        Assert.Contains("alert('操作成功')", site.Post(new Dictionary<string, string> { { "del", "删除" } }));
        Assert.Null(Row(site, d));
        Assert.NotNull(Row(site, c));
    }

    [Fact]
    public void MoveRefusedUnderItselfAndBesideSameName()
    {
        var site = Site.SignedIn();
        string n = Make.Unique("同名"), zn = Make.Unique("兄弟");
        string a = Make.Dept(site, Make.Unique("甲部")), b = Make.Dept(site, Make.Unique("乙部"));
        string y = Make.Dept(site, n + "乙", b), z = Make.Dept(site, zn, a);
        Make.Dept(site, n, a);
        Edit(site, y, b, n, "1");                                 // the same name under another parent

        Assert.Contains("alert('无法将自己部门移动到自己部门中')", Edit(site, y, y));
        Assert.Contains("alert('操作失败，类别名称已经存在')", Edit(site, y, a));
        Assert.Equal(new[] { n, F(n), P(b, y), "1" }, Row(site, y));

        // renamed to a sibling's name under the same parent: the name stays, the order changes
        Assert.Contains("alert('操作成功')", Edit(site, z, a, n, "5"));
        Assert.Equal(new[] { zn, "5" }, new[] { Row(site, z)[0], Row(site, z)[3] });
    }

    [Fact]
    public void PickerListsTreeAndLimitsOthersToTheirDepartments()
    {
        var admin = Site.SignedIn();
        string pn = Make.Unique("上级"), cn = Make.Unique("下级"), user = Make.Unique("u");
        string p = Make.Dept(admin, pn), c = Make.Dept(admin, cn, p);
        string html = admin.Get("profile/_pop_dept_select.aspx");
        Assert.Matches(new Regex("href=\"#" + p + "\"[^>]*>" + pn + "</a>(?:(?!</table>).)*</table><(?:span|div) id=\"tv_dept[^\"]*\"[^>]*>\\s*<table(?:(?!</table>).)*href=\"#" + c + "\"[^>]*>" + cn + "<", RegexOptions.Singleline), html);
        Assert.Contains("var isadmin = 1", html);

        string staff = Make.Staff(admin, Make.Unique("部门管理员"), p, new Dictionary<string, string> { { "username", user } }), password = Make.Password(admin);
        Make.Sql("insert into hr_deptadmin (uid, deptid) values (" + staff + ", " + c + ")");
        html = Site.SignedIn(user, password).Get("profile/_pop_dept_select.aspx");
        Assert.Contains("var isadmin = 0", html);
        Assert.Contains("value=\"" + c + ",\" name=\"txt_myid\"", html);
    }
}

/*
 * Drives the department pages through a signed-in site and reads each department's name, full
 * name, path and order from its dept_list row. Full names join names from the root with "/", and
 * paths join ids with "." and wrap them in dots. The tests build small trees with unique names.
 * They check that moves and renames rewrite the whole subtree, that forbidden moves and deletes
 * are refused with an alert, and that the picker limits a non-admin to the departments they
 * administer.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xunit;

public class DeptTests
{
    /// <summary>The department's row on dept_list: name, full name, path, order (null when not listed).</summary>
    static string[] Row(Site site, string id)
    {
        // The link carrying treeid=id is followed by three cells, so the four groups are name,
        // full name, path and order.
        var m = Regex.Match(site.Get("profile/dept_list.aspx"), "treeid=" + id + "\" target=\"ifr_dept\">([^<]*)</a></td>\\s*<td>([^<]*)</td><td>([^<]*)</td><td>([^<]*)</td>");
        return m.Success ? new[] { m.Groups[1].Value, m.Groups[2].Value, m.Groups[3].Value, m.Groups[4].Value } : null;
    }

    /// <summary>
    /// P("5", "9") gives ".5.9.", the stored path form; F("A", "B") gives "/A/B".
    /// </summary>
    static string P(params string[] ids) => "." + string.Join(".", ids) + ".";
    static string F(params string[] names) => "/" + string.Join("/", names);

    /// <summary>
    /// The edit page is loaded first so the post carries its form state; a null name leaves the
    /// name unchanged, and order defaults to "0".
    /// </summary>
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
        string an = Make.Unique("总部"), bn = Make.Unique("总部"), cn = Make.Unique("科室"), dn = Make.Unique("小组"), en = Make.Unique("分部"), cn2 = Make.Unique("新科室");
        string a = Make.Dept(site, an), b = Make.Dept(site, bn);
        string c = Make.Dept(site, cn, a), d = Make.Dept(site, dn, c), e = Make.Dept(site, en, b);
        // A department made by Make.Dept shows order 1; after the move below C shows 0, the order
        // Edit posts by default.
        Assert.Equal(new[] { cn, F(an, cn), P(a, c), "1" }, Row(site, c));
        Assert.Equal(new[] { dn, F(an, cn, dn), P(a, c, d), "1" }, Row(site, d));

        Assert.Contains("alert('操作成功')", Edit(site, c, e));          // C and its D move under E
        // Moving C rewrites the paths and full names of both C and its child D, and D keeps its
        // own order.
        Assert.Equal(new[] { cn, F(bn, en, cn), P(b, e, c), "0" }, Row(site, c));
        Assert.Equal(new[] { dn, F(bn, en, cn, dn), P(b, e, c, d), "1" }, Row(site, d));

        string staff = Make.Staff(site, Make.Unique("员工"), c), s = Make.Dept(site, cn + "中心", e);
        Assert.Contains("alert('操作成功')", Edit(site, c, e, cn2, "3"));
        // s's name begins with C's old name, yet its full name is unchanged after C is renamed.
        Assert.Equal(F(bn, en, cn + "中心"), Row(site, s)[1]);   // a sibling whose name starts the same keeps it
        Assert.Equal(new[] { cn2, F(bn, en, cn2), P(b, e, c), "3" }, Row(site, c));
        Assert.Equal(F(bn, en, cn2, dn), Row(site, d)[1]);
        // The staff member's detail page shows C's new name.
        Assert.Contains(">" + cn2 + "<", site.Get("profile/detail.aspx?staffid=" + staff));

        site.Get("profile/dept_addedit.aspx?treeid=" + c);              // C still holds D and a staff member
        // Deletion is refused while C still holds a child and a staff member, and the row stays.
        Assert.Contains("alert('请先删除或移走下级部门和部门中的人员')", site.Post(new Dictionary<string, string> { { "del", "删除" } }));
        Assert.Equal(cn2, Row(site, c)[0]);
        site.Get("profile/dept_addedit.aspx?treeid=" + d);
        // D has no children and no staff, so it can be deleted.
        Assert.Contains("alert('操作成功')", site.Post(new Dictionary<string, string> { { "del", "删除" } }));
        Assert.Null(Row(site, d));
        Assert.NotNull(Row(site, c));
    }

    [Fact]
    public void MoveRefusedUnderItselfAndBesideSameName()
    {
        var site = Site.SignedIn();
        string n = Make.Unique("同名"), zn = Make.Unique("兄弟"), an = Make.Unique("甲部"), bn = Make.Unique("乙部");
        string a = Make.Dept(site, an), b = Make.Dept(site, bn);
        string y = Make.Dept(site, n + "乙", b), z = Make.Dept(site, zn, a);
        Make.Dept(site, n, a);
        // The name n is already used under a but not under b, so this rename is allowed.
        Edit(site, y, b, n, "1");                                 // the same name under another parent

        // Three moves are refused: under itself, next to a sibling with the same name, and under
        // its own descendant. The paths are unchanged afterwards.
        Assert.Contains("alert('无法将自己部门移动到自己部门中')", Edit(site, y, y));
        Assert.Contains("alert('操作失败，类别名称已经存在')", Edit(site, y, a));
        Assert.Equal(new[] { n, F(bn, n), P(b, y), "1" }, Row(site, y));
        Assert.Contains("alert('无法将部门移动到它的下级部门中')", Edit(site, a, z));
        Assert.Equal(P(a), Row(site, a)[2]);

        // renamed to a sibling's name under the same parent: refused, and the full name keeps the old name
        Assert.Contains("alert('操作失败，类别名称已经存在')", Edit(site, z, a, n, "5"));
        Assert.Equal(new[] { zn, F(an, zn) }, new[] { Row(site, z)[0], Row(site, z)[1] });
    }

    [Fact]
    public void PickerListsTreeAndLimitsOthersToTheirDepartments()
    {
        var admin = Site.SignedIn();
        string pn = Make.Unique("上级"), cn = Make.Unique("下级"), user = Make.Unique("u");
        string p = Make.Dept(admin, pn), c = Make.Dept(admin, cn, p);
        string html = admin.Get("profile/_pop_dept_select.aspx");
        // The child's link must sit inside a tv_dept span or div that follows the parent's table,
        // which is what nesting under the parent looks like in the HTML.
        Assert.Matches(new Regex("href=\"#" + p + "\"[^>]*>" + pn + "</a>(?:(?!</table>).)*</table><(?:span|div) id=\"tv_dept[^\"]*\"[^>]*>\\s*<table(?:(?!</table>).)*href=\"#" + c + "\"[^>]*>" + cn + "<", RegexOptions.Singleline), html);
        Assert.Contains("var isadmin = 1", html);

        string staff = Make.Staff(admin, Make.Unique("部门管理员"), p, new Dictionary<string, string> { { "username", user } }), password = Make.Password(admin);
        // The new user administers only the child department c.
        Make.Sql("insert into hr_deptadmin (uid, deptid) values (" + staff + ", " + c + ")");
        html = Site.SignedIn(user, password).Get("profile/_pop_dept_select.aspx");
        Assert.Contains("var isadmin = 0", html);
        // A non-admin's txt_myid lists the ids of their departments, each followed by a comma;
        // here only c.
        Assert.Contains("value=\"" + c + ",\" name=\"txt_myid\"", html);
    }
}

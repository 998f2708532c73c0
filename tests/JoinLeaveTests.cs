/*
 * Checks the join and leave reports against departments and staff that the tests add through the
 * site's pages. Trend reads one year's monthly join and leave counts as 24 numbers, so a test can
 * compare them before and after adding people. Leavers builds a department whose leavers fall in
 * known years and in known work-year, age, province and reason bands. Stat fetches one of the ajax
 * stat pages for that department. Person comes from ReportTests through the static import.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using static ReportTests;

public class JoinLeaveTests
{
    /// <summary>
    /// Y is last year and Y2 the year before, so the dates built from them lie in finished years
    /// whatever today is.
    /// </summary>
    static readonly int Y = DateTime.Today.Year - 1, Y2 = DateTime.Today.Year - 2;

    /// <summary>The cells of the table row that starts with first.</summary>
    static string[] Row(string html, string first)
    {
        // The first cell must hold first exactly, and first is used as pattern text. The lazy
        // group stops at that row's own </tr>, and the next pattern pulls each remaining cell's
        // inner text, so an empty cell gives "".
        var m = Regex.Match(html, "<tr[^>]*>\\s*<td>" + first + "</td>(.*?)</tr>", RegexOptions.Singleline);
        Assert.True(m.Success, "no row " + first);
        return Regex.Matches(m.Groups[1].Value, "<td[^>]*>(.*?)</td>").Cast<Match>().Select(c => c.Groups[1].Value).ToArray();
    }

    static int[] Trend(Site site, int year)
    {
        site.Get("profile/joinleave_treading.aspx");
        // The year is posted as the rbl_years choice, and the next assertion checks that the page
        // really switched to it before the counts are read.
        site.Post(new Dictionary<string, string> { { "rbl_years", year.ToString() } });
        Assert.Contains("value=\"" + year + "\" readonly", site.Html);
        return Counts(site.Html);
    }

    /// <summary>
    /// Each month row, 1月 to 12月, has a join cell and a leave cell, giving 24 numbers. Index
    /// 2*(m-1) holds the joins of month m and the next index its leaves. A blank cell would make
    /// int.Parse throw.
    /// </summary>
    static int[] Counts(string html) => Enumerable.Range(1, 12).SelectMany(m => Row(html, m + "月")).Select(int.Parse).ToArray();

    [Fact]
    public void TrendCountsJoinsAndLeavesInTheirMonths()
    {
        var site = Site.SignedIn();
        string dept = Make.Dept(site, Make.Unique("趋势部"));
        int[] before = Trend(site, Y2);
        Person(site, dept, "dt_joinin", Y2 + "-03-05");
        Person(site, dept, "dt_joinin", Y2 + "-07-01");
        Person(site, dept, "rbl_status", "离职", "dt_joinin", Y2 + "-03-31", "dt_leavedate", Y2 + "-11-30");
        Person(site, dept, "rbl_status", "离职", "dt_joinin", "2015-01-01", "dt_leavedate", Y2 + "-03-01");
        int[] after = Trend(site, Y2);
        var added = new int[24];                                 // month by month: joins, leaves
        // Traced: the joins on 03-05 and 03-31 make March's joins (index 4) equal 2. The 03-01
        // leave of someone who joined in 2015 is March's leaves (index 5). The July join is index
        // 12, and the November leave is 2*10+1 = 21.
        added[4] = 2; added[5] = 1; added[12] = 1; added[21] = 1;
        Assert.Equal(added, after.Zip(before, (a, b) => a - b));
        // Posting the form with nothing changed must give the same counts for the year already
        // chosen.
        Assert.Equal(after, Counts(site.Post(new Dictionary<string, string>())));   // the chosen year clicked again
    }

    /// <summary>A department with three leavers and one newcomer in the last two years.</summary>
    static string Leavers(Site site)
    {
        string name = Make.Unique("离职部");
        string dept = Make.Dept(site, name);
        // The dates put each leaver in one band. This one leaves in March of Y, aged 24, after
        // under four years, from 北京. The next joins and leaves within Y, aged 45. The third leaves
        // on the last day of Y2, aged 30, after nearly 17 years.
        Person(site, dept, "rbl_status", "离职", "dt_joinin", (Y - 4) + "-05-01", "dt_leavedate", Y + "-03-10",
            "dt_birthday", (Y - 24) + "-01-01", "province2", "北京", "leavereason", "个人发展");
        Person(site, dept, "rbl_status", "离职", "dt_joinin", Y + "-01-15", "dt_leavedate", Y + "-08-20",
            "dt_birthday", (Y - 45) + "-01-01", "province2", "上海", "leavereason", "裁员");
        Person(site, dept, "rbl_status", "离职", "dt_joinin", (Y2 - 16) + "-01-01", "dt_leavedate", Y2 + "-12-31",
            "dt_birthday", (Y2 - 30) + "-06-01", "province2", "北京", "leavereason", "合同到期");
        // Together with the second leaver's January join, this newcomer makes two joins in Y and
        // none in Y2.
        Person(site, dept, "dt_joinin", Y + "-03-02");
        return name;
    }

    static string Stat(Site site, string page, string dept, string query, bool monthly = false)
    {
        // Monthly requests span March to August of Y as year-month pairs; yearly requests span Y2
        // to Y.
        string time = monthly ? "timetype=month&year1=" + Y + "-3&year2=" + Y + "-8" : "timetype=year&year1=" + Y2 + "&year2=" + Y;
        // depts takes department names, each ended by ';', and is escaped so that a name holding &
        // stays one value. query is appended as given.
        return site.Get("profile/ajax_profile_leavejoin/stat_by_" + page + ".aspx?" + time + "&depts=" + Uri.EscapeDataString(dept + ";") + "&" + query);
    }

    [Fact]
    public void DepartmentCountsJoinsOrLeavesByYearAndMonth()
    {
        var site = Site.SignedIn();
        string dept = Leavers(site);
        string html = Stat(site, "dept", dept, "types=leave");
        Assert.Contains(">" + dept + "</td>", html);
        // The third leaver is counted in Y2 and the first two in Y.
        Assert.Equal(new[] { "1" }, Row(html, Y2.ToString()));
        Assert.Equal(new[] { "2" }, Row(html, Y.ToString()));
        html = Stat(site, "dept", dept, "types=join");
        // No join falls in Y2, and the page shows an empty cell for it rather than 0.
        Assert.Equal(new[] { "" }, Row(html, Y2.ToString()));
        Assert.Equal(new[] { "2" }, Row(html, Y.ToString()));
        html = Stat(site, "dept", dept, "types=leave", true);
        Assert.Equal(new[] { "1" }, Row(html, Y + "-3"));
        Assert.Equal(new[] { "" }, Row(html, Y + "-4"));
        Assert.Equal(new[] { "1" }, Row(html, Y + "-8"));
        // A department name holding & comes back HTML-encoded in its cell.
        Assert.Contains(">R&amp;D</td>", Stat(site, "workyear", "R&D", "workyears=0-2年;"));

        // a user who administers another department does not see this one's figures
        string user = Make.Unique("u"), other = Make.Dept(site, Make.Unique("别部"));
        string admin = Make.Staff(site, Make.Unique("部门管理员"), other, new Dictionary<string, string> { { "username", user } });
        // Password reads the page that the Staff post left in site.Html, so it must run before
        // site loads another page.
        var otherAdmin = Site.SignedIn(user, Make.Password(site));
        Make.Sql("insert into hr_deptadmin (uid, deptid) values (" + admin + ", " + other + ")");
        // Signed in as the admin of another department only, the user gets an empty cell for this
        // department's leavers in Y.
        Assert.Equal(new[] { "" }, Row(Stat(otherAdmin, "dept", dept, "types=leave"), Y.ToString()));

        foreach (string page in new[] { "workyear", "age", "dept", "province2", "reason" })
        {
            // Each filter page offers the department as a choice and sends its request to the
            // matching stat_by_ page.
            string filter = site.Get("profile/joinleave_" + page + ".aspx");
            Assert.Contains(">" + dept + "</label>", filter);
            Assert.Contains("jl_stat('stat_by_" + page + ".aspx'", filter);
        }
    }

    [Fact]
    public void LeaversCountedByWorkYearsAgeProvinceAndReason()
    {
        var site = Site.SignedIn();
        string dept = Leavers(site);
        // This leaver has no birthday, province or reason, and about nine years of service, which
        // lies outside every work-year item below. So the expected counts stay as Leavers set
        // them.
        Person(site, Make.DeptId(site, dept), "rbl_status", "离职", "dt_joinin", (Y - 10) + "-01-01", "dt_leavedate", Y + "-05-01");   // no birthday: in no age band
        var cases = new[] {                                       // page, its items, counts in Y, counts in Y2
            new[] { "workyear", "workyears=0-2年;3-5年;15年以上;", "1,1,", ",,1" },
            new[] { "age", "ages=25岁以下;25-30岁;41-50岁;", "1,,1", ",1," },
            new[] { "province2", "provinces=北京;上海;", "1,1", "1," },
            new[] { "reason", "reasons=个人发展;裁员;合同到期;", "1,1,", ",,1" } };
        foreach (var c in cases)
        {
            string html = Stat(site, c[0], dept, c[1]);
            Assert.Contains(">" + dept + "</td>", html);
            // Prefixing the page name makes a failing assertion show which case broke. For
            // workyear in Y, the second leaver falls in 0-2年 and the first in 3-5年.
            Assert.Equal(c[0] + " " + c[2], c[0] + " " + string.Join(",", Row(html, Y.ToString())));
            Assert.Equal(c[0] + " " + c[3], c[0] + " " + string.Join(",", Row(html, Y2.ToString())));
        }
        string month = Stat(site, "workyear", dept, cases[0][1], true);
        // With the work-year items per month, March holds the first leaver in 3-5年 and August the
        // second in 0-2年.
        Assert.Equal(new[] { "", "1", "" }, Row(month, Y + "-3"));
        Assert.Equal(new[] { "1", "", "" }, Row(month, Y + "-8"));
    }
}

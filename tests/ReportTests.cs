/*
 * Tests the report pages, which count all staff, by adding staff through the site and checking how
 * the figures move. Person turns name/value pairs into staff form fields, with the status in post
 * unless overridden. Cells, Row and Label pull numbers out of the rendered tables and labels. Some
 * tests read a page before and after adding staff and compare the two. Others assert lower bounds
 * or exact counts under a department filter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>Reports count all staff: the tests reading global figures run one at a time (collection "counts").</summary>
public class ReportTests
{
    /// <summary>A staff member in post (unless rbl_status says otherwise) with the given form fields.</summary>
    public static string Person(Site site, string dept, params string[] fields)
    {
        var values = new Dictionary<string, string> { { "rbl_status", "在职" } };
        // Fields come as name, value pairs, and a later pair overrides the default status. An odd
        // count makes the last value's index run past the array and throw.
        for (int i = 0; i < fields.Length; i += 2) values[fields[i]] = fields[i + 1];
        return Make.Staff(site, Make.Unique("员工"), dept, values);
    }

    /// <summary>
    /// The yyyy-MM-dd text that the date fields take.
    /// </summary>
    public static string Day(DateTime d) { return d.ToString("yyyy-MM-dd"); }

    static int[] Cells(string html, string after)
    {
        // Every numeric cell after the first occurrence of after, in page order. If after is
        // absent, IndexOf returns -1 and Substring throws.
        return Regex.Matches(html.Substring(html.IndexOf(after)), "<td>(\\d+)</td>").Cast<Match>().Select(m => int.Parse(m.Groups[1].Value)).ToArray();
    }

    static int Row(string html, string name)
    {
        var m = Regex.Match(html, "<td>" + name + "</td><td>(\\d+)</td>");
        // A missing row counts as 0, so a category with no staff still compares.
        return m.Success ? int.Parse(m.Groups[1].Value) : 0;
    }

    static int Label(string html, string id)
    {
        // The id only has to end with the given text. An empty label makes int.Parse throw.
        return int.Parse(Regex.Match(html, "id=\"[^\"]*" + id + "\">(\\d*)<").Groups[1].Value);
    }

    [Fact]
    public void IntroCountsStaffByDepartmentAndMonth()
    {
        // the figures are cached for 30 s: the data comes first, and no other test reads this page
        var site = Site.SignedIn();
        string deptName = Make.Unique("概况部");
        string dept = Make.Dept(site, deptName);
        DateTime today = DateTime.Today;
        Person(site, dept, "dt_joinin", Day(today));
        Person(site, dept, "dt_joinin", Day(today));
        Person(site, dept, "dt_joinin", Day(today.AddMonths(-2)));
        Person(site, dept, "rbl_status", "离职", "dt_joinin", "2001-01-01", "dt_leavedate", Day(today.AddMonths(-1)));

        string html = site.Get("profile/reporting_intro.aspx");
        Assert.Equal(3, Row(html, deptName));                  // only the staff in post
        Assert.Contains(today.ToString("yyyy年MM月"), html);
        // Other tests add staff at the same time, so these are lower bounds: two joined today, one
        // two months ago, and one left last month.
        Assert.True(Label(html, "lbl_joinin0") >= 2, "joins this month");
        // This year's joins include this month's.
        Assert.True(Label(html, "lbl_joinin") >= Label(html, "lbl_joinin0"), "joins this year");
        Assert.True(Label(html, "lbl_joinin2") >= 1, "joins two months ago");
        Assert.True(Label(html, "lbl_leave1") >= 1, "leaves last month");
        Assert.True(Label(html, "lbl_total") >= 3);
    }

    [Fact]
    public void AgeAndWorkYearBandsCountStaffInPost()
    {
        var site = Site.SignedIn();
        string dept = Make.Dept(site, Make.Unique("年龄部"));
        int y = DateTime.Today.Year;
        Func<int[]> bands = () => Cells(site.Get("profile/reporting_data_age.aspx"), "年龄分布");
        int[] before = bands();
        Person(site, dept, "dt_birthday", (y - 55) + "-01-01", "dt_joinin", (y - 7) + "-01-01");   // 50+, 7 years
        // Joined on the last day of y-10 yet counted 10+; the next person, born in June of y-20,
        // is counted 20-29. So both bands go by the difference of years, not completed years.
        Person(site, dept, "dt_birthday", (y - 25) + "-01-01", "dt_joinin", (y - 10) + "-12-31");  // 20-29, 10+
        Person(site, dept, "dt_birthday", (y - 20) + "-06-01", "dt_joinin", y + "-01-01");         // 20-29, 0
        Person(site, dept, "rbl_status", "离职", "dt_birthday", (y - 45) + "-01-01", "dt_joinin", (y - 3) + "-01-01");
        // 5 age bands (<20, 20-29, 30-39, 40-49, 50+), then work years 0..9 and 10+
        var added = bands().Zip(before, (a, b) => a - b).ToArray();
        // Two in 20-29 and one in 50+; the leaver born in y-45 adds nothing to 40-49.
        Assert.Equal(new[] { 0, 2, 0, 0, 1 }, added.Take(5));
        // Work years 0, 7 and 10+ each gain one, which are positions 0, 7 and 10 after Skip(5).
        Assert.Equal(new[] { 1, 0, 0, 0, 0, 0, 0, 1, 0, 0, 1 }, added.Skip(5));
    }

    [Fact]
    public void SexAndStudyCountStaffInPost()
    {
        var site = Site.SignedIn();
        string dept = Make.Dept(site, Make.Unique("性别部"));
        string sex = site.Get("profile/reporting_data_sex.aspx");
        // Both pages are read before anyone is added, as the baseline.
        string study = site.Get("profile/reporting_data_study.aspx");
        Person(site, dept, "rbl_sex", "女", "ddl_study", "高中");
        Person(site, dept, "rbl_sex", "女", "ddl_study", "高中");
        Person(site, dept, "rbl_sex", "男", "ddl_study", "大专");
        Person(site, dept, "rbl_sex", "女", "ddl_study", "高中", "rbl_status", "离职");

        // other tests add men in post with the first study value (博士) meanwhile: those are left out
        Assert.Equal(Row(sex, "女") + 2, Row(site.Get("profile/reporting_data_sex.aspx"), "女"));
        string study2 = site.Get("profile/reporting_data_study.aspx");
        // The leaver is also a woman with 高中 but is not counted, so each figure rises by 2, not 3.
        Assert.Equal(Row(study, "高中") + 2, Row(study2, "高中"));
        Assert.Equal(Row(study, "大专") + 1, Row(study2, "大专"));
    }

    [Fact]
    public void EmploymentKindsFilteredByDepartmentsStudyAndStatus()
    {
        var site = Site.SignedIn();
        string a = Make.Dept(site, Make.Unique("性质部"));
        string b = Make.Dept(site, Make.Unique("性质部"));
        Person(site, a, "rbl_prop", "正式", "ddl_study", "硕士");
        Person(site, b, "rbl_prop", "正式", "ddl_study", "硕士");
        Person(site, a, "rbl_prop", "试用", "ddl_study", "硕士");
        Person(site, a, "rbl_prop", "正式", "ddl_study", "本科");
        Person(site, a, "rbl_prop", "实习", "ddl_study", "硕士", "rbl_status", "离职");

        site.Get("profile/reporting_prop.aspx");
        // post sets the department key and one other field, runs the count, and returns the page.
        Func<string, string, string, string> post = (key, field, value) => site.Post(new Dictionary<string, string> { { "txt_dept_key", key }, { field, value }, { "btn_search", "统计" } });
        post(a, "ddl_study", "硕士");
        // Under department a and 硕士, there is one 正式 and one 试用. a's 本科 person and the 实习 leaver
        // are left out.
        Assert.Equal(1, Row(site.Html, "正式"));
        Assert.Equal(1, Row(site.Html, "试用"));
        Assert.Equal(0, Row(site.Html, "实习"));
        Assert.Contains("value=\"" + a + "\"", site.Html);     // the filter stays

        // as the picker (_pop_dept_select.aspx) writes the checked departments back
        post(a + "," + b + ",", "ddl_status", "");
        // The 硕士 choice stays from the earlier post, so 正式 counts a's and b's 硕士 people: 2, not 3.
        // The empty status brings in the 实习 leaver.
        Assert.Equal(2, Row(site.Html, "正式"));
        Assert.Equal(1, Row(site.Html, "实习"));

        // b has only a 硕士 person, so 本科 gives the no-data message.
        Assert.Contains("没有数据", post(b, "ddl_study", "本科"));
    }
}

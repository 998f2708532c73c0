/*
 * Tests the course pages against courses, sessions and attendance rows written straight into the
 * database. Course inserts a course and one session with the same values and returns the session
 * id. A test then links that id to a staff member through hr_learning_users. The tests drive the
 * search forms, the pager and the calendar with postbacks and check the rendered rows. A last test
 * checks that a user without the role is turned away from these pages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

public class LearningTests
{
    /// <summary>A course and one session of it on the given day (no page writes them); returns the session id.</summary>
    static string Course(string no, string name, string type, DateTime day)
    {
        // The column values shared by both tables, left open so that the session insert can append
        // its place, organiser and day.
        string v = "('" + no + "', N'" + name + "', N'" + type + "', N'全体人员', N'王老师', N'2小时'";
        Make.Sql("insert into hr_courses (courseno, coursename, coursetype, faceto, teacher, during) values " + v + ")");
        // SCOPE_IDENTITY in the same batch returns the id generated by this insert, which Make.Sql
        // hands back as its scalar.
        return Make.Sql("insert into hr_courses_detail (courseno, coursename, coursetype, faceto, teacher, during, place, organize, datetime) values "
            + v + ", N'一号会议室', N'人事部', '" + day.ToString("yyyy-MM-dd") + "'); select SCOPE_IDENTITY()").ToString();
    }

    [Fact]
    public void CoursesSessionsAndAttendanceAreListedAndSearched()
    {
        var site = Site.SignedIn();
        string no = Make.Unique("KC"), name = Make.Unique("沟通课");
        string session = Course(no, name, "专业类", new DateTime(2021, 3, 10));
        string deptName = Make.Unique("培训部"), person = Make.Unique("学员");
        string staff = Make.Staff(site, person, Make.Dept(site, deptName));
        // This attendance row links the session to the new staff member, and the detail search
        // below reads it.
        Make.Sql("insert into hr_learning_users (lid, uid) values (" + session + ", " + staff + ")");

        site.Get("profile/learning_learning_list.aspx");
        site.Post(new Dictionary<string, string> { { "txt_coursename", name }, { "btn_search", "查询" } });
        Assert.Contains("<td>" + no + "</td><td>" + name + "</td><td>专业类</td><td>全体人员</td><td>王老师</td>", site.Html);
        // Setting __EVENTTARGET to the dropdown's full name makes the post act as its change
        // event. Under 管理类, the 专业类 course must vanish.
        site.Post(new Dictionary<string, string> { { "ddl_coursetype", "管理类" }, { "__EVENTTARGET", site.FullName("ddl_coursetype") } });
        Assert.DoesNotContain("<td>" + name + "</td>", site.Html);

        site.Get("profile/learning_detail_list.aspx");
        site.Post(new Dictionary<string, string> { { "txt_coursename", name }, { "txt_from", "2021-03-10" }, { "txt_to", "2021-03-10" }, { "btn_search", "查询" } });
        Assert.Contains("<td>" + no + "</td><td>" + name + "</td><td>专业类</td><td>2小时</td><td>一号会议室</td><td>人事部</td><td>王老师</td><td>2021-03-10</td>", site.Html);
        site.Post(new Dictionary<string, string> { { "txt_from", "2021-03-11" }, { "btn_search", "查询" } });
        Assert.DoesNotContain("<td>" + name + "</td>", site.Html);
        // One batch adds twenty more sessions on 2021-03-12, making 21 sessions under this course.
        Make.Sql(string.Concat(Enumerable.Repeat("insert into hr_courses_detail (courseno, coursename, datetime) values ('" + no + "', N'" + name + "', '2021-03-12'); ", 20)));
        site.Post(new Dictionary<string, string> { { "txt_from", "" }, { "txt_to", "" }, { "btn_search", "查询" } });
        // The next-page link of the pager is found by its 下页 text, and its control name is posted
        // as the event target.
        site.Post(new Dictionary<string, string> { { "__EVENTTARGET", Regex.Match(site.Html, "__doPostBack\\(&#39;([^&]*DataPager1[^&]*)&#39;,&#39;&#39;\\)\">下页<").Groups[1].Value } });
        Assert.Contains("<td>" + session + "</td><td>" + no + "</td>", site.Html);   // the oldest of 21 sessions, on page 2

        site.Get("profile/learning_detail_search.aspx");
        site.Post(new Dictionary<string, string> { { "txt_name", person }, { "btn_search", "查询" } });
        Assert.Contains("<td>" + no + "</td><td>" + name + "</td><td>2021-03-10</td>", site.Html);
        Assert.Contains("<td>" + person + "</td><td></td><td>" + deptName + "</td>", site.Html);
        // Searching for the name plus one more character finds nothing, so a stored name is not
        // matched when it is only a prefix of the typed text.
        site.Post(new Dictionary<string, string> { { "txt_name", person + "0" }, { "btn_search", "查询" } });
        Assert.DoesNotContain("<td>" + no + "</td>", site.Html);
        // With the name cleared and an end date one day before the session, the course-number
        // search must not list the attendee.
        site.Post(new Dictionary<string, string> { { "txt_name", "" }, { "txt_coursename", no }, { "txt_to", "2021-03-09" }, { "btn_search", "查询" } });
        Assert.DoesNotContain("<td>" + person + "</td>", site.Html);
    }

    [Fact]
    public void CalendarShowsSessionOnItsDayOfItsMonthAndAsPdf()
    {
        var site = Site.SignedIn();
        DateTime today = DateTime.Today;
        // This gives next month, wrapping at the end of the year: 12 % 12 + 1 = 1, so December
        // gives January of the same year. It never equals the current month.
        int month = today.Month % 12 + 1;                       // another month of this year
        string no = Make.Unique("KC"), name = Make.Unique("日历课");
        Course(no, name, "通用类", new DateTime(today.Year, month, 15));
        // cells returns only the day cells of this course's row, so markers of other courses don't
        // count.
        Func<string, string> cells = h => Regex.Match(h, "data-courseno=\"" + no + "\">" + name + "</td>(.*?)</tr>", RegexOptions.Singleline).Groups[1].Value;
        // A 全 marker inside the cell of the 15th.
        string day15 = "id=\"tdid_\\d+_15\"><div[^>]*>全</div>";

        string html = site.Get("profile/learning_learning_config.aspx");
        // The current month's calendar doesn't show the session.
        Assert.DoesNotContain(">全</div>", cells(html));

        // The month link lb_m<month> is clicked by posting its control name as the event target.
        site.Post(new Dictionary<string, string> { { "__EVENTTARGET", Regex.Match(html, "__doPostBack\\(&#39;([^&]*\\$lb_m" + month + ")&#39;").Groups[1].Value } });
        // The label shows the year and month with no zero padding.
        Assert.Contains("lbl_y_m\">" + today.Year + "-" + month + "<", site.Html);
        Assert.Matches(day15, cells(site.Html));
        // There is exactly one marker, on the 15th.
        Assert.Single(Regex.Matches(cells(site.Html), ">全</div>"));

        string dt = today.Year + "-" + month + "-1";
        Assert.Contains("Pdf_Action.aspx?t=learning_calendar&amp;dt=" + dt, site.Html);
        // A client that never signed in fetches the print page, and that page must still show the
        // marker.
        Assert.Matches(day15, cells(new Site().Get("profile/print_calendar.aspx?dt=" + dt)));   // the page the PDF prints
        byte[] pdf = site.GetBytes("profile/Pdf_Action.aspx?t=learning_calendar&dt=" + dt);
        // A PDF file starts with the %PDF signature.
        Assert.Equal("%PDF", Encoding.ASCII.GetString(pdf, 0, 4));
    }

    [Fact]
    public void LearningAndSettingsRefusedToUserWithoutRole()
    {
        var admin = Site.SignedIn();
        string user = Make.Unique("u");
        Make.Staff(admin, Make.Unique("普通"), Make.Dept(admin, Make.Unique("普通部")), new Dictionary<string, string> { { "username", user } });
        var site = Site.SignedIn(user, Make.Password(admin));  // the initial password shown when the record was saved
        Assert.Contains("用户名或密码错误", Site.SignedIn(user, "123456").Html);   // no password that every new record shares
        Assert.Contains("当前用户：" + user, site.Get("profile/default.aspx"));
        // Each learning page and the settings page must alert 无权访问 and send this user back to
        // default.aspx, while admin loads them with no such alert.
        foreach (string page in new[] { "learning_learning_list", "learning_detail_list", "learning_detail_search", "learning_learning_config", "setting_param" })
        {
            Assert.Contains("alert('无权访问');location.href='default.aspx'", site.Get("profile/" + page + ".aspx"));
            Assert.DoesNotContain("无权访问", admin.Get("profile/" + page + ".aspx"));
        }
    }
}

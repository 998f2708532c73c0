/*
 * Adds an education record with an attachment through the _edit_update.aspx form and reads it back
 * on the history page. It then reopens the record by its id, changes only the school, and checks
 * the history, the attachment and the print page.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

public class StaffHistoryTests
{
    [Fact]
    public void AddAndEditRecordWithAttachment()
    {
        var site = Site.SignedIn();
        string id = Make.Staff(site, Make.Unique("己"), Make.Dept(site, Make.Unique("研发部")));
        string school = Make.Unique("清华大学"), edited = Make.Unique("北京大学");
        byte[] attach = Encoding.UTF8.GetBytes("毕业证 " + school);

        site.Get("profile/_edit_update.aspx?types=edu&staffid=" + id);
        Assert.Contains("所在学校", site.Html);
        site.Post(new Dictionary<string, string> { { "from1", "2010-09-01" }, { "to1", "2014-07-01" }, { "school", school }, { "majorin", "数学" }, { "btn_add", "添加" } },
            new Dictionary<string, Tuple<string, byte[]>> { { "f1", Tuple.Create("diploma.txt", attach) } });
        Assert.Contains("parent.location.href='staff_staff_history.aspx?staffid=" + id + "'", site.Html);

        string html = site.Get("profile/staff_staff_history.aspx?staffid=" + id);
        // Whitespace is collapsed to single spaces because '.' stops at line breaks; the pattern
        // also requires the record inside the education section, before the work section.
        Assert.Matches("教育经历.*2010-09-01 ~ 2014-07-01.*" + school + ".*数学.*工作经历", Regex.Replace(html, "\\s+", " "));
        var link = Regex.Match(html, "href=\"([^\"]+)\">diploma.txt</a>");
        Assert.True(link.Success, "attachment not listed");
        Assert.Equal(attach, site.GetBytes(link.Groups[1].Value));
        // The record id is taken from the edit link, whose ampersands may be HTML-encoded; an
        // empty match means the link was missing.
        string hid = Regex.Match(html, "types=edu&(?:amp;)?staffid=" + id + "&(?:amp;)?id=(\\d+)").Groups[1].Value;
        Assert.NotEqual("", hid);

        site.Get("profile/_edit_update.aspx?types=edu&staffid=" + id + "&id=" + hid);
        Assert.Contains("value=\"" + school + "\"", site.Html);
        Assert.Contains("value=\"2010-09-01\"", site.Html);
        // The post starts from the reopened form's values, so the dates and major are sent
        // unchanged and only the school differs.
        site.Post(new Dictionary<string, string> { { "school", edited }, { "btn_update", "保存" } });
        Assert.Contains("parent.location.href='staff_staff_history.aspx?staffid=" + id + "'", site.Html);

        html = site.Get("profile/staff_staff_history.aspx?staffid=" + id);
        Assert.Contains(edited, html);
        Assert.DoesNotContain(school, html);
        Assert.Contains(link.Value, html);   // the attachment stays
        Assert.Contains("教育经历</td><td>2010-09-01 ~ 2014-07-01 " + edited + " 数学<br />", site.Get("profile/print.aspx?staffid=" + id));
    }
}

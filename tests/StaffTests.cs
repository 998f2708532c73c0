/*
 * Adds, edits and deletes a staff record through its edit page, then checks the detail, print and
 * PDF pages for a second record. Each post goes from the page the last request returned, so the
 * delete is sent from the form the update answered with.
 */
using System.Collections.Generic;
using System.Text;
using Xunit;

public class StaffTests
{
    [Fact]
    public void AddEditDeleteRecordWithPreviousNext()
    {
        var site = Site.SignedIn();
        string dept = Make.Dept(site, Make.Unique("人事部"));
        string first = Make.Staff(site, Make.Unique("甲"), dept);
        string name = Make.Unique("乙");
        string id = Make.Staff(site, name, dept, new Dictionary<string, string> { { "rbl_sex", "女" }, { "dt_birthday", "1990-05-06" }, { "tel", "12345" } });

        string html = site.Get("profile/staff_staff_addeditprofile.aspx?staffid=" + id);
        Assert.Contains("value=\"" + name + "\"", html);
        Assert.Contains("value=\"1990-05-06\"", html);
        Assert.Contains("staffid=" + first, html);   // the next record is the one added before

        // Only tel is changed; the rest of the posted form keeps the values the edit page showed.
        site.Post(new Dictionary<string, string> { { "tel", "67890" }, { "update", "保存" } });
        Assert.Contains("操作成功", site.Html);
        Assert.Contains("value=\"67890\"", site.Get("profile/staff_staff_addeditprofile.aspx?staffid=" + id));

        site.Post(new Dictionary<string, string> { { "del", "删除" } });
        Assert.Contains("操作成功", site.Html);
        Assert.DoesNotContain(name, site.Get("profile/staff_staff_list.aspx"));
    }

    [Fact]
    public void DetailPrintAndPdf()
    {
        var site = Site.SignedIn();
        string name = Make.Unique("丙");
        // Thirty years ago plus one day puts the birthday tomorrow, so the print page must show
        // 29, not 30.
        string birthday = System.DateTime.Today.AddYears(-30).AddDays(1).ToString("yyyy-MM-dd");   // 30 tomorrow
        string id = Make.Staff(site, name, Make.Dept(site, Make.Unique("财务部")), new Dictionary<string, string> {
            { "dt_joinin", "2020-03-04" }, { "dt_birthday", birthday }, { "address", "研发&测试楼" }, { "avtor_url", "my photo.jpg" } });
        string detail = site.Get("profile/detail.aspx?staffid=" + id);
        Assert.Contains(name, detail);
        Assert.Contains("2020-03-04", detail);
        // The ampersand in the address must come out HTML-encoded.
        Assert.Contains(">研发&amp;测试楼<", detail);
        // The stored photo name, space included, is placed unencoded after ../uploads/staff/.
        Assert.Contains("src=\"../uploads/staff/my photo.jpg\"", detail);
        string print = site.Get("profile/print.aspx?staffid=" + id);
        Assert.Contains(name, print);
        Assert.Contains(">研发&amp;测试楼<", print);
        Assert.Contains("年龄</td><td>29<", print);
        byte[] pdf = site.GetBytes("profile/Pdf_Action.aspx?staffid=" + id);
        // A PDF file starts with the %PDF marker.
        Assert.Equal("%PDF", Encoding.ASCII.GetString(pdf, 0, 4));
    }
}

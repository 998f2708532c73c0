/*
 * Uploads staff documents through the add form, then checks the file list and fetches the stored
 * file through its listed link. Upload opens the form with a GET before each POST, so the post
 * carries that page's hidden fields and returns to its URL. The image test inserts rows for two
 * staff members straight into the database.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

public class StaffDocumentTests
{
    [Fact]
    public void UploadListAndDownloadDocument()
    {
        var site = Site.SignedIn();
        string id = Make.Staff(site, Make.Unique("庚"), Make.Dept(site, Make.Unique("法务部")));
        string name = Make.Unique("身份证");
        byte[] bytes = Encoding.UTF8.GetBytes("扫描件 " + name);

        Upload(site, id, "card.pdf", bytes, name);
        Assert.Contains("parent.location.href='staff_staff_file.aspx?staffid=" + id + "'", site.Html);
        // With no file, files is null, so the post has no file part and the page must answer with
        // the alert checked next.
        Upload(site, id, null, null, "无文件");
        Assert.Contains("alert('请选择文件')", site.Html);
        Upload(site, id, "virus.exe", bytes, "程序");
        Assert.Contains("alert('禁止上传此类型文件')", site.Html);

        string html = site.Get("profile/staff_staff_file.aspx?staffid=" + id);
        Assert.Contains("<td>证件</td>", html);
        Assert.Contains("card.pdf", html);
        // Both raw and HTML-encoded ampersands are accepted in the href, and the link text must be
        // exactly the uploaded name.
        var links = Regex.Matches(html, "href=\"(Binn.ashx\\?id=\\d+&(?:amp;)?guid=[-0-9a-f]+)\"[^>]*>" + name + "<");
        Assert.Single(links);
        Assert.Single(Regex.Matches(html, "Binn.ashx"));   // the refused ones are not stored
        // The href is decoded before use, since an &amp; sent as is would reach the server as part
        // of the query.
        string link = "profile/" + links[0].Groups[1].Value.Replace("&amp;", "&");
        Assert.Equal(bytes, site.GetBytes(link));
        // A new Site starts with an empty cookie container, so it carries no sign-in.
        Assert.NotEqual(bytes, new Site().GetBytes(link));                              // not signed in
        Assert.NotEqual(bytes, site.GetBytes(Regex.Replace(link, "guid=.*", "guid=0")));  // the guid must match
    }

    [Fact]
    public void ImagesOfTheStaffMemberAreListed()
    {
        var site = Site.SignedIn();
        string dept = Make.Dept(site, Make.Unique("市场部"));
        string id = Make.Staff(site, Make.Unique("辛"), dept), other = Make.Staff(site, Make.Unique("壬"), dept);
        string mine = Make.Unique("工牌照"), theirs = Make.Unique("合影");
        Make.Sql("insert into staff_images (staffid, title, url, adddate) values (" + id + ", N'" + mine + "', '/profile/uploads/" + mine + ".jpg', '2021-02-03')");
        Make.Sql("insert into staff_images (staffid, title, url, adddate) values (" + other + ", N'" + theirs + "', '/profile/uploads/x.jpg', '2021-02-03')");
        string html = site.Get("profile/staff_staff_image.aspx?staffid=" + id);
        Assert.Contains("src=\"/profile/uploads/" + mine + ".jpg\"", html);
        Assert.Contains(mine + " 2021-02-03", html);
        Assert.DoesNotContain(theirs, html);
    }

    static void Upload(Site site, string id, string file, byte[] bytes, string name)
    {
        site.Get("profile/staff_staff_file_add.aspx?staffid=" + id);
        site.Post(new Dictionary<string, string> { { "txt_name", name }, { "rbl_types", "证件" }, { "Button1", "上传" } },
            file == null ? null : new Dictionary<string, Tuple<string, byte[]>> { { "FileUpload1", Tuple.Create(file, bytes) } });
    }
}

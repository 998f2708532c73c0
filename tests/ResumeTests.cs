/*
 * Tests resume upload, search, download and delete through the jl pages. Files builds uploads from
 * triples of field name, file name and text. Search reloads the list, posts a title and an
 * optional start date, and returns the result page. Uploads go through staff_jl_insert.aspx, which
 * has up to two file fields, each with its own title box.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

public class ResumeTests
{
    static Dictionary<string, Tuple<string, byte[]>> Files(params string[] nameAndText)
    {
        var files = new Dictionary<string, Tuple<string, byte[]>>();
        // Triples are form field, file name and UTF-8 content. A count not divisible by three
        // makes the last triple's index throw.
        for (int i = 0; i < nameAndText.Length; i += 3) files[nameAndText[i]] = Tuple.Create(nameAndText[i + 1], Encoding.UTF8.GetBytes(nameAndText[i + 2]));
        return files;
    }

    static string Search(Site site, string title, string from = "")
    {
        site.Get("profile/jl_list.aspx");
        return site.Post(new Dictionary<string, string> { { "txt_title", title }, { "txt_from", from }, { "Button2", "查询" } });
    }

    [Fact]
    public void UploadTwoSearchDownloadAndDeleteChecked()
    {
        var site = Site.SignedIn();
        string tag = Make.Unique("cv");
        site.Get("profile/staff_jl_insert.aspx");
        site.Post(new Dictionary<string, string> { { "ddl_jlsource", "内部推荐" }, { "txt_filename1", "前端" }, { "txt_filename2", "后端" }, { "btn_upload", "上传" } },
            Files("fu1", tag + "a.pdf", "resume one", "fu2", tag + "b.doc", "resume two"));
        Assert.Contains("alert('添加成功')", site.Html);

        string html = Search(site, tag);
        // Each row holds the file link, the title, the source, the uploader and today's date.
        Assert.Matches(tag + "a.pdf</a></td>\\s*<td>前端</td><td>内部推荐</td><td>admin</td><td>" + DateTime.Now.ToString("yyyy-MM-dd"), html);
        Assert.Matches(tag + "b.doc</a></td>\\s*<td>后端</td>", html);
        // This captures the checkbox name and value and the download link of the first file's row.
        var first = Regex.Match(html, "name=\"([^\"]+)\" value=\"([\\d,]+)\" /></td>\\s*<td><a href=\"(Binn.ashx[^\"]*)\"[^>]*>" + tag + "a");
        // The link is HTML-decoded before fetching, and the bytes must equal the uploaded text.
        Assert.Equal("resume one", Encoding.UTF8.GetString(site.GetBytes("profile/" + System.Net.WebUtility.HtmlDecode(first.Groups[3].Value))));

        string del = Regex.Match(html, "__doPostBack\\(&#39;([^&]*btn_del)&#39;").Groups[1].Value;
        // Only the first file's box is checked when the delete postback runs, so only that file
        // goes.
        site.Post(new Dictionary<string, string> { { first.Groups[1].Value, first.Groups[2].Value }, { "__EVENTTARGET", del } });
        Assert.DoesNotContain(tag + "a", site.Html);
        // A fresh search still lists the second file and not the first.
        Assert.Contains(tag + "b", Search(site, tag));
        Assert.DoesNotContain(tag + "a", site.Html);
    }

    [Fact]
    public void OneFileSourceRememberedAndDateFilter()
    {
        var site = Site.SignedIn();
        string tag = Make.Unique("cv");
        site.Get("profile/staff_jl_insert.aspx");
        // Only fu2 is sent.
        site.Post(new Dictionary<string, string> { { "ddl_jlsource", "猎头" }, { "btn_upload", "上传" } }, Files("fu2", tag + ".txt", "only"));
        // The source chosen last is preselected the next time the form loads.
        Assert.Contains("selected=\"selected\" value=\"猎头\"", site.Get("profile/staff_jl_insert.aspx"));
        Assert.Single(Regex.Matches(Search(site, tag), ">" + tag + ".txt</a>"));
        // A start date of tomorrow excludes today's upload.
        Assert.Contains("没有简历", Search(site, tag, DateTime.Today.AddDays(1).ToString("yyyy-MM-dd")));
        for (int i = 0; i < 10; i++)                              // 21 of the tag: two pages
        {
            site.Get("profile/staff_jl_insert.aspx");
            // Each round adds a .pdf titled tag+"n"+i and an untitled .doc.
            site.Post(new Dictionary<string, string> { { "txt_filename1", tag + "n" + i }, { "btn_upload", "上传" } }, Files("fu1", tag + i + ".pdf", "one", "fu2", tag + i + ".doc", "two"));
        }
        Search(site, tag);
        // This moves to page 2 through the pager link labelled 2.
        site.Post(new Dictionary<string, string> { { "__EVENTTARGET", Regex.Match(site.Html, "__doPostBack\\(&#39;([^&]*DataPager1[^&]*)&#39;,&#39;&#39;\\)\">2<").Groups[1].Value } });
        site.Post(new Dictionary<string, string> { { "txt_title", "" }, { "txt_note", tag + "n7" }, { "Button2", "查询" } });
        // Only round 7's .pdf carries the note n7, and a search run from page 2 must show it.
        Assert.Equal(new[] { tag + "7.pdf" }, Regex.Matches(site.Html, ">(" + tag + "[^<]*)</a>").Cast<Match>().Select(m => m.Groups[1].Value));   // a search from page 2, by note
    }

    [Fact]
    public void ForbiddenFileTypeRefused()
    {
        var site = Site.SignedIn();
        string tag = Make.Unique("cv");
        site.Get("profile/staff_jl_insert.aspx");
        site.Post(new Dictionary<string, string> { { "btn_upload", "上传" } }, Files("fu1", tag + ".exe", "MZ"));
        Assert.Contains("alert('禁止上传此类型文件')", site.Html);
        Assert.DoesNotContain(tag + ".exe", Search(site, tag));
    }
}

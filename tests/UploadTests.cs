/*
 * Posts files to the site's upload pages and checks the answers: the editor upload's script link
 * and its extension refusal, the resizing of a large image to a JPEG named by staff code, and
 * distinct saved names for two quick avatar uploads. The first two tests open each page with a GET
 * so the post carries its hidden fields.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

public class UploadTests
{
    [Fact]
    public void EditorAttachmentTakesOnlyAllowedExtensions()
    {
        var site = Site.SignedIn();
        byte[] bytes = Encoding.UTF8.GetBytes(Make.Unique("附件"));
        site.Get("profile/simpleuploadfile.aspx");
        site.Post(new Dictionary<string, string> { { "Button1", "上传" } }, Files("f", "notes.txt", bytes));
        // The answer is a script inserting a link to the saved file, and the captured path must
        // still end in .txt.
        var m = Regex.Match(site.Html, "mceReplaceContent',false,' <a href=\"(/profile/uploads/[^\"]+\\.txt)\">notes.txt</a>'");
        Assert.True(m.Success, "no link to the upload in the script");
        Assert.Equal(bytes, site.GetBytes(m.Groups[1].Value));

        site.Get("profile/simpleuploadfile.aspx");
        site.Post(new Dictionary<string, string> { { "Button1", "上传" } }, Files("f", "tool.exe", bytes));
        Assert.Contains("alert('禁止上传.exe类型的文件')", site.Html);
        Assert.DoesNotContain("mceReplaceContent", site.Html);
    }

    [Fact]
    public void LargeImageIsResizedToJpeg()
    {
        var site = Site.SignedIn();
        string code = Make.Unique("NO");
        byte[] png;
        // A blank 2000 by 1000 bitmap saved as PNG gives a large image with a 2:1 aspect.
        using (var bmp = new Bitmap(2000, 1000))
        using (var ms = new MemoryStream())
        {
            bmp.Save(ms, ImageFormat.Png);
            png = ms.ToArray();
        }
        site.Get("profile/simpleuploadfile2.aspx?t=avtor&staffcode=" + code);
        site.Post(new Dictionary<string, string> { { "Button1", "上传" } }, Files("f", "big.png", png));
        // The PNG comes back saved as a .jpg named by the staff code.
        Assert.Contains("window.opener.setAvtor('../uploads/staff/" + code + ".jpg')", site.Html);
        byte[] jpg = site.GetBytes("uploads/staff/" + code + ".jpg");
        // A JPEG starts with the bytes FF D8.
        Assert.Equal(new byte[] { 0xFF, 0xD8 }, new[] { jpg[0], jpg[1] });
        // The expected size is half of 2000 by 1000, keeping the 2:1 aspect.
        using (var img = Image.FromStream(new MemoryStream(jpg)))
            Assert.Equal(new Size(1000, 500), img.Size);
    }

    [Fact]
    public void AvatarUploadAnswersTheSavedFileName()
    {
        var site = Site.SignedIn();
        byte[] bytes = Encoding.UTF8.GetBytes(Make.Unique("头像"));
        byte[] other = Encoding.UTF8.GetBytes(Make.Unique("头像"));
        // No GET comes first, so Html is empty and only the file part is posted; the path is given
        // because Url is empty too.
        site.Post(new Dictionary<string, string>(), Files("file", "me.jpg", bytes), "profile/_uploadfile.ashx");
        var m = Regex.Match(site.Html, "\"id\" : \"(\\d+[0-9a-f]{8}\\.jpg)\"");
        Assert.True(m.Success, site.Html);
        site.Post(new Dictionary<string, string>(), Files("file", "me.jpg", other), "profile/_uploadfile.ashx");   // straight after: as a rule in the same second
        var m2 = Regex.Match(site.Html, "\"id\" : \"(\\d+[0-9a-f]{8}\\.jpg)\"");
        Assert.NotEqual(m.Groups[1].Value, m2.Groups[1].Value);
        Assert.Equal(bytes, site.GetBytes("uploads/staff/" + m.Groups[1].Value));
        Assert.Equal(other, site.GetBytes("uploads/staff/" + m2.Groups[1].Value));
    }

    static Dictionary<string, Tuple<string, byte[]>> Files(string field, string name, byte[] bytes)
    {
        return new Dictionary<string, Tuple<string, byte[]>> { { field, Tuple.Create(name, bytes) } };
    }
}

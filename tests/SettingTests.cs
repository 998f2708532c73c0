/*
 * Tests that an option added, renamed and deleted on setting_config.aspx changes the staff form's
 * dropdown in step. Command finds a row's GridView postback argument by the row's name cell.
 * StaffForm cuts one select element out of the staff form.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xunit;

public class SettingTests
{
    /// <summary>The GridView1 postback argument (Edit$n / Delete$n) of the row showing name.</summary>
    static string Command(string html, string name, string command)
    {
        // The argument, such as Edit$3, must sit on the same line as the name cell, since [^\n]*
        // can't cross a line break.
        var m = Regex.Match(html, "&#39;(" + command + "\\$\\d+)&#39;\\)\">[^\\n]*<td>" + name + "</td>");
        Assert.True(m.Success, command + " of " + name + " not found");
        return m.Groups[1].Value;
    }

    /// <summary>The options of the staff form's dropdown.</summary>
    static string StaffForm(Site site, string list = "ddl_office")
    {
        return Regex.Match(site.Get("profile/staff_staff_addeditprofile.aspx"), "id=\"" + list + "\".*?</select>", RegexOptions.Singleline).Value;
    }

    [Fact]
    public void OptionAddedEditedAndDeletedShowsInStaffForm()
    {
        var site = Site.SignedIn();
        StaffForm(site);                                        // the options are cached now
        string name = Make.Unique("杭州"), renamed = Make.Unique("苏州");
        site.Get("profile/setting_config.aspx");
        // The insert goes through the DetailsView: type office, the text in ctl01, order 99 in
        // ctl02, and the insert link ctl03 as the event target.
        site.Post(new Dictionary<string, string> { { "ddl_type", "office" }, { "DetailsView1$ctl01", name }, { "DetailsView1$ctl02", "99" }, { "__EVENTTARGET", "DetailsView1$ctl03" } });
        Assert.Contains("<td>office</td><td>" + name + "</td><td>99</td>", site.Html);
        Assert.Contains("<option value=\"" + name + "\">", StaffForm(site));
        // The office option doesn't appear in the position list.
        Assert.DoesNotContain(name, StaffForm(site, "ddl_position"));

        site.Get("profile/setting_config.aspx");
        site.Post(new Dictionary<string, string> { { "__EVENTTARGET", "GridView1" }, { "__EVENTARGUMENT", Command(site.Html, name, "Edit") } });
        // In edit mode, the text box is found by its current value.
        string box = Regex.Match(site.Html, "value=\"" + name + "\" name=\"([^\"]*)\"").Groups[1].Value;
        string save = Regex.Match(site.Html, "&#39;(GridView1\\$[^&]*)&#39;,&#39;&#39;\\)\">保存").Groups[1].Value;
        site.Post(new Dictionary<string, string> { { box, renamed }, { "__EVENTTARGET", save }, { "__EVENTARGUMENT", "" } });
        Assert.Contains("<td>office</td><td>" + renamed + "</td>", site.Html);
        string form = StaffForm(site);
        Assert.Contains("<option value=\"" + renamed + "\">", form);
        // The old name is gone, so the cached options were refreshed.
        Assert.DoesNotContain(name, form);

        site.Get("profile/setting_config.aspx");
        site.Post(new Dictionary<string, string> { { "__EVENTTARGET", "GridView1" }, { "__EVENTARGUMENT", Command(site.Html, renamed, "Delete") } });
        Assert.DoesNotContain(renamed, site.Html);
        Assert.DoesNotContain(renamed, StaffForm(site));
    }
}

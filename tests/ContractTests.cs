/*
 * Tests the contract list through a signed-in site. Rows are inserted straight into hr_contracts,
 * searches are posted, and the listed contract numbers are read back from the HTML. One test
 * checks filtering by name, number, state and end date; the other checks which rows carry the
 * cwarning class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class ContractTests
{
    /// <summary>A contract row (no page writes hr_contracts).</summary>
    static void Contract(string no, string name, string status, int endsInDays)
    {
        // The end date is today plus endsInDays, so the results do not depend on the day the test
        // runs.
        Make.Sql("insert into hr_contracts (displayname, contractno, contractname, starttime, endtime, contractstatus) values (N'"
            + name + "', N'" + no + "', N'劳动合同', '2020-01-01', '" + DateTime.Today.AddDays(endsInDays).ToString("yyyy-MM-dd") + "', N'" + status + "')");
    }

    /// <summary>The attributes of the row of contract no.</summary>
    static string Row(string html, string no)
    {
        // Captures the attributes of the tr whose first cell is the contract number, which is
        // where a warning class would appear.
        var m = Regex.Match(html, "<tr([^>]*)><td>" + no + "</td>");
        Assert.True(m.Success, "contract " + no + " not listed");
        return m.Groups[1].Value;
    }

    [Fact]
    public void SearchByNameNumberStateAndEndDate()
    {
        string name = Make.Unique("合同人");
        string no = Make.Unique("HT");
        Contract(no, name, "有效", 300);
        Contract(no + "B", name, "终止", 5);
        Contract(Make.Unique("HT"), Make.Unique("别人"), "有效", 300);

        var site = Site.SignedIn();
        site.Get("profile/contract_list.aspx");
        // Each call posts only the fields it changes and blanks unwanted earlier ones with "", so
        // filters left from the previous search still apply. The regex reads the number cell just
        // before name's cell.
        Func<string[], string> search = f =>                      // the numbers of name's contracts listed
        {
            var fields = new Dictionary<string, string> { { "btn_search", "查询" } };
            for (int i = 0; i < f.Length; i += 2) fields[f[i]] = f[i + 1];
            site.Post(fields);
            return string.Join(",", Regex.Matches(site.Html, "<td>([^<]*)</td><td>" + name + "</td>").Cast<Match>().Select(m => m.Groups[1].Value));
        };
        Assert.Equal(no + "B," + no, search(new[] { "txt_username", name }));
        Assert.DoesNotContain("别人", site.Html);
        Assert.Equal(no, search(new[] { "txt_username", "", "txt_contractno", no }));
        Assert.Equal(no + "B", search(new[] { "txt_contractno", "", "txt_username", name, "ddl_state", "终止" }));
        // Within ten days only the B contract, which ends in 5 days, qualifies; the other ends in
        // 300.
        Assert.Equal(no + "B", search(new[] { "ddl_state", "", "txt_expireto", DateTime.Today.AddDays(10).ToString("yyyy-MM-dd") }));
        Assert.Equal(no + "B," + no, search(new[] { "txt_expireto", "下个月" }));   // not a date: no end-date filter
    }

    [Fact]
    public void ActiveContractsEndingWithinThreeDaysAreMarked()
    {
        string name = Make.Unique("到期人");
        string soon = Make.Unique("HT"), ended = Make.Unique("HT"), three = Make.Unique("HT"), far = Make.Unique("HT"), stopped = Make.Unique("HT");
        Contract(soon, name, "有效", 2);
        Contract(ended, name, "有效", -1);
        Contract(three, name, "有效", 3);
        Contract(far, name, "有效", 60);
        Contract(stopped, name, "终止", 1);

        var site = Site.SignedIn();
        site.Get("profile/contract_list.aspx");
        site.Post(new Dictionary<string, string> { { "txt_username", name }, { "btn_search", "查询" } });
        // Marked: active and ending in 2 days, or already ended yesterday. Not marked: ending in
        // exactly 3 days, in 60 days, or stopped.
        Assert.Contains("cwarning", Row(site.Html, soon));
        Assert.Contains("cwarning", Row(site.Html, ended));
        Assert.DoesNotContain("cwarning", Row(site.Html, three));
        Assert.DoesNotContain("cwarning", Row(site.Html, far));
        Assert.DoesNotContain("cwarning", Row(site.Html, stopped));
    }
}

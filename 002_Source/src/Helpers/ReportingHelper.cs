using System;
using System.Web.UI.WebControls;

/// <summary>Year and month choices of the reports (Text = Value = the number).</summary>
public class ReportingHelper
{
    private static void Add(ListItemCollection items, int from, int to)
    {
        for (int i = from; i <= to; i++) items.Add(new ListItem(i.ToString(), i.ToString()));
    }

    /// <summary>The last five years.</summary>
    public static void InitYear(RadioButtonList rbl)
    {
        Add(rbl.Items, DateTime.Now.Year - 4, DateTime.Now.Year);
    }

    /// <summary>The last eleven years.</summary>
    public static void InitYear2(DropDownList ddl)
    {
        Add(ddl.Items, DateTime.Now.Year - 10, DateTime.Now.Year);
    }

    public static void InitMonth2(DropDownList ddl)
    {
        Add(ddl.Items, 1, 12);
    }
}

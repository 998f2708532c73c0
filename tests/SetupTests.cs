/*
 * Checks what the setup program leaves behind, then runs it again on a small script. The first
 * test reads web.config under WEBROOT and applicationHost.config under RUN_DIR, then signs in
 * through the site. The second test runs Setup.exe under mono into a new database and checks that
 * every batch of the script ran.
 */
using System;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Xml;
using Xunit;

public class SetupTests
{
    static readonly string RunDir = Environment.GetEnvironmentVariable("RUN_DIR");
    static readonly string WebRoot = Environment.GetEnvironmentVariable("WEBROOT");

    [Fact]
    public void SetupMadeTheDatabaseLoginWebConfigAndIisApplication()
    {
        var config = new XmlDocument();
        config.Load(Path.Combine(WebRoot, "web.config"));
        string con = config.SelectSingleNode("//connectionStrings/add[@name='connectionstring']/@connectionString").Value;
        // The site connects to the profile database as the profile login.
        Assert.Contains("Initial Catalog=profile", con);
        Assert.Contains("User ID=profile", con);
        Assert.Equal("/profile/", config.SelectSingleNode("//appSettings/add[@key='apppath']/@value").Value);

        var host = new XmlDocument();
        host.Load(Path.Combine(RunDir, "applicationHost.config"));
        Assert.NotNull(host.SelectSingleNode("//applicationPools/add[@name='profile']"));
        var app = (XmlElement)host.SelectSingleNode("//site[@name='Default Web Site']/application[@path='/profile']");
        Assert.Equal("profile", app.GetAttribute("applicationPool"));
        // Trailing slashes are trimmed so the stored path compares with the full web root.
        Assert.Equal(Path.GetFullPath(WebRoot), app.SelectSingleNode("virtualDirectory/@physicalPath").Value.TrimEnd('/'));
        // The ISAPI/CGI restriction list must allow ASP.NET v4.0.30319.
        Assert.Equal("true", host.SelectSingleNode("//isapiCgiRestriction/add[@description='ASP.NET v4.0.30319']/@allowed").Value);

        // the site reaches the new database through the new login: the first account signs in
        var site = Site.SignedIn();
        Assert.Contains("当前用户：admin", site.Get("profile/default.aspx"));
    }

    [Fact]
    public void EveryBatchOfTheScriptRunsPastAnEmptyOne()
    {
        // Setup once more, from a folder of its own, into a new database, with a script holding two GO lines in a row
        string db = Make.Unique("db"), dir = Path.Combine(RunDir, db), app = Path.Combine(dir, "profile");
        Directory.CreateDirectory(Path.Combine(app, "app_data"));
        File.Copy(Path.Combine(WebRoot, "web.config"), Path.Combine(app, "web.config"), true);
        // Two GO lines in a row make an empty batch between the two CREATE TABLE batches.
        File.WriteAllText(Path.Combine(app, "app_data", "profile.sql"), "CREATE TABLE t1 (id int)\nGO\nGO\nCREATE TABLE t2 (id int)\nGO\n");
        // The port and the sa password come from the environment when set.
        string admin = "Data Source=127.0.0.1," + (Environment.GetEnvironmentVariable("SQLPORT") ?? "1433") + ";User ID=sa;Password=" + (Environment.GetEnvironmentVariable("SA_PASSWORD") ?? "Sa_Profile1");
        string exe = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../001_Setup/bin/Setup.exe"));
        // The arguments are the admin connection string, the database name, the login name (the
        // same text) and its password.
        var start = new ProcessStartInfo("mono", "\"" + exe + "\" \"" + admin + "\" " + db + " " + db + " Pw_" + db) { WorkingDirectory = dir, UseShellExecute = false, RedirectStandardOutput = true };
        // The host config named here lies inside the new folder, not in RUN_DIR.
        start.EnvironmentVariables["IIS_APPHOST_CONFIG"] = Path.Combine(dir, "applicationHost.config");
        using (var setup = Process.Start(start))
        {
            // Output is read to the end before waiting, so a full output pipe can't stall the
            // child process.
            string output = setup.StandardOutput.ReadToEnd();
            setup.WaitForExit();
            Assert.Contains("RunSql: done", output);
            Assert.Equal(0, setup.ExitCode);
        }
        using (var con = new SqlConnection(admin + ";Initial Catalog=" + db))
        {
            con.Open();
            // t2 is created after the empty batch. Counting its rows proves that it exists, and it
            // holds none.
            Assert.Equal(0, new SqlCommand("select count(*) from t2", con).ExecuteScalar());
        }
    }
}

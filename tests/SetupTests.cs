using System;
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
        Assert.Contains("Initial Catalog=profile", con);
        Assert.Contains("User ID=profile", con);
        Assert.Equal("/profile/", config.SelectSingleNode("//appSettings/add[@key='apppath']/@value").Value);

        var host = new XmlDocument();
        host.Load(Path.Combine(RunDir, "applicationHost.config"));
        Assert.NotNull(host.SelectSingleNode("//applicationPools/add[@name='profile']"));
        var app = (XmlElement)host.SelectSingleNode("//site[@name='Default Web Site']/application[@path='/profile']");
        Assert.Equal("profile", app.GetAttribute("applicationPool"));
        Assert.Equal(Path.GetFullPath(WebRoot), app.SelectSingleNode("virtualDirectory/@physicalPath").Value.TrimEnd('/'));
        Assert.Equal("true", host.SelectSingleNode("//isapiCgiRestriction/add[@description='ASP.NET v4.0.30319']/@allowed").Value);

        // the site reaches the new database through the new login: the first account signs in
        var site = Site.SignedIn();
        Assert.Contains("当前用户：admin", site.Get("profile/default.aspx"));
    }
}

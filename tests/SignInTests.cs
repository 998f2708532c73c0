/*
 * Signs in via Site's login form, checks the staff list's user and expiry text, and that a refused
 * password leaves later pages redirected to login.
 */
using Xunit;

public class SignInTests
{
    [Fact]
    public void SignedInUserSeesNameAndExpiryScript()
    {
        var site = Site.SignedIn();
        string html = site.Get("profile/staff_staff_list.aspx");
        Assert.Contains("当前用户：admin", html);
        Assert.Contains("系统已经到期", html);
    }

    [Fact]
    public void WrongPasswordIsRefused()
    {
        var site = Site.SignedIn("admin", "wrong");
        Assert.Contains("用户名或密码错误", site.Html);
        site.Get("profile/default.aspx");
        Assert.Contains("login.aspx", site.Url);
    }
}

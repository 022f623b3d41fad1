using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

public class SiteTests : IClassFixture<Site>
{
    readonly Site site;

    public SiteTests(Site site)
    {
        this.site = site;
    }

    static Browser LogIn(string user, string password)
    {
        var browser = new Browser();
        browser.Get("Login.aspx");
        browser.Post("ButtonLog", new Dictionary<string, string> { ["TextBoxUN"] = user, ["TextBoxPass"] = password });
        return browser;
    }

    [Fact]
    public void StaticPagesOpenAndHomeLinksToTheRest()
    {
        var browser = new Browser();
        Assert.Contains("About Us", browser.Get("AboutUs.aspx"));
        Assert.Contains("Contact Us", browser.Get("ContactUs.aspx"));
        foreach (var page in new[] { "Complain.aspx", "Login.aspx", "AboutUs.aspx", "ContactUs.aspx" })
            Assert.Contains("href=\"" + page + "\"", browser.Get("Home.aspx"));
    }

    [Fact]
    public void UserLogsInAndThenSeesTheTrackingBoxes()
    {
        var browser = LogIn("ravi", "ravi@123");
        Assert.EndsWith("/Home.aspx", browser.Url.AbsolutePath);
        browser.Get("Login.aspx");
        Assert.NotNull(browser.Text("txtInput"));
        Assert.Null(browser.Text("TextBoxUN"));
    }

    [Fact]
    public void WrongPasswordIsRefusedAndCancelEmptiesTheBoxes()
    {
        var browser = LogIn("ravi", "wrong");
        Assert.Equal("You entered either wrong username or password", browser.Text("Label6"));
        Assert.Equal("ravi", browser.Text("TextBoxUN"));
        Assert.Equal("", browser.Text("TextBoxPass"));
        browser.Post("ButtonCancel", new Dictionary<string, string> { ["TextBoxUN"] = "ravi", ["TextBoxPass"] = "x" });
        Assert.Equal("", browser.Text("TextBoxUN"));
        Assert.Equal("", browser.Text("TextBoxPass"));
    }

    [Fact]
    public void AdminIsSentToTheComplaintList()
    {
        Assert.EndsWith("/Users.aspx", LogIn("Admin", "Admin").Url.AbsolutePath);
    }

    [Fact]
    public void TrackingAnUnknownComplaintFindsNothing()
    {
        var browser = LogIn("ravi", "ravi@123");
        browser.Get("Login.aspx");
        browser.Post("getUpdate", new Dictionary<string, string> { ["txtInput"] = "99999", ["TextBox1"] = "Ravi Kumar" });
        Assert.Equal("Record not found....", browser.Text("Status"));
        Assert.Contains("color:Red", browser.Page);
    }
}

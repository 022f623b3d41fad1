/*
 * Tests the site end to end through Browser against one Site, which xUnit's class fixture starts
 * once for all tests here, so they share one database and one mail folder and compare against its
 * current contents instead of assuming it empty. Helpers log in, post the full complaint form, let
 * the admin find a complaint on Users.aspx and record its status, and make inserts into a table
 * fail for one step. Tests check the pages, rows read straight from the database, and the mail
 * files saved for each complaint.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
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
        // Nothing checks the outcome here, and a wrong password leaves the browser on the login
        // page, which the tests inspect.
        browser.Post("ButtonLog", new Dictionary<string, string> { ["TextBoxUN"] = user, ["TextBoxPass"] = password });
        return browser;
    }

    static Dictionary<string, string> Complaint(string proof, string number)
    {
        // Holds every field the form posts, with drop-downs given as their option text and
        // CheckBox1 as "on", the value a browser sends for a ticked box; only the proof and its
        // number vary.
        return new Dictionary<string, string>
        {
            ["TextBoxFN"] = "Ravi Kumar", ["TextBoxDOB"] = "01/01/1990", ["DropDownListGender"] = "Male", ["TextBoxEM"] = "ravi.kumar@gmail.com",
            ["DropDownListID"] = proof, ["TextBoxIDNum"] = number, ["TextBoxAltMob"] = "9876543210", ["TextBoxAdd"] = "12 MG Road",
            ["DropDownListState"] = "Maharashtra", ["DropDownListCity"] = "Pune", ["TextBoxPin"] = "411001", ["TextBoxDOO"] = "10/12/2026",
            ["TextBoxPOO"] = "Bus stop", ["DropDownListStateO"] = "Karnataka", ["DropDownListCityO"] = "Bengaluru", ["TextBoxCompany"] = "Nokia",
            ["TextBoxModel"] = "3310", ["TextBoxIMEI"] = "356938035643809", ["TextBoxMob"] = "9123456780", ["TextBoxSPN"] = "Airtel",
            ["TextBoxDes"] = "Stolen on the bus", ["CheckBox1"] = "on",
        };
    }

    // Files a complaint through Complain.aspx and gives the number the success page shows.
    static string FileComplaint(Browser browser, string proof = "Aadhaar Card", string number = "123456789012")
    {
        browser.Get("Complain.aspx");
        browser.Post("ButSubmit", Complaint(proof, number));
        // This is only reached when the post succeeded, since a failing response throws inside
        // Post first.
        Assert.EndsWith("/FIRSuccessful.aspx", browser.Url.AbsolutePath);
        return browser.Text("LblComplainNum");
    }

    // Admin opens the complaint from Users.aspx's link and records a status for it.
    static Browser RecordStatus(string number, string status)
    {
        var admin = LogIn("Admin", "Admin");
        // Takes the first SelectedComplain.aspx link after the cell holding the number, and
        // without Singleline the cell and the link must be on one line of the markup.
        var link = System.Text.RegularExpressions.Regex.Match(admin.Page, "<td>" + number + "</td>.*?href=\"(SelectedComplain.aspx\\?ComplainID=\\d+)\"");
        admin.Get(link.Groups[1].Value);
        Assert.Equal(number, admin.Text("txtComplainNum"));
        admin.Post("BtnSubmit", new Dictionary<string, string> { ["txtStatus"] = status });
        return admin;
    }

    // Runs the step while the database refuses every insert into that table.
    Exception Refused(string table, Action step)
    {
        // The trigger goes straight into the database file and aborts every insert into the table.
        // Record.Exception catches what the step throws, so the trigger is always dropped before
        // the next step, and the caller checks that exception.
        site.Query("create trigger Refuse before insert on " + table + " begin select raise(abort, 'refused'); end");
        var failure = Record.Exception(step);
        site.Query("drop trigger Refuse");
        return failure;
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
        // A logged-in user gets the tracking boxes on Login.aspx and no user name box.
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
        // Text gives the empty string for an input without a value, so the password box came back
        // empty.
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

    [Fact]
    public void FilingAComplaintStoresItAndShowsItsNumber()
    {
        // The next number is one past the highest stored, or 10000 on an empty table: with 10004
        // as the highest, the filing must give 10005.
        string expected = (int.Parse(site.Query("select ifnull(max(ComplainNum), 9999) from ComplaintData")) + 1).ToString();
        string number = FileComplaint(LogIn("ravi", "ravi@123"));
        Assert.Equal(expected, number);
        Assert.Equal("10000", site.Query("select min(ComplainNum) from ComplaintData"));
        Assert.Equal("Ravi Kumar|9123456780|Airtel|Stolen on the bus", site.Query(
            "select FullName || '|' || Mobile || '|' || Subject || '|' || SubDes from ComplaintData where ComplainNum = @p0", number));
        Assert.Equal("Male|Aadhaar Card|123456789012|Pune|Bengaluru|356938035643809|Stolen on the bus", site.Query(
            "select Gender || '|' || IDProof || '|' || IDNumber || '|' || City || '|' || CityOO || '|' || IMEI || '|' || BriefDes from StolenMobComplaint where ComplainNum = @p0", number));
        // Two separate sessions file at the same time on worker threads, and the numbers must
        // still differ.
        var browsers = new[] { LogIn("ravi", "ravi@123"), LogIn("ravi", "ravi@123") };
        var filed = browsers.Select(browser => Task.Run(() => FileComplaint(browser))).ToArray();
        Assert.NotEqual(filed[0].Result, filed[1].Result);
        // With either table refusing inserts the site must answer with an error status, which
        // Browser turns into HttpRequestException.
        foreach (var table in new[] { "StolenMobComplaint", "ComplaintData" })
            Assert.IsType<HttpRequestException>(Refused(table, () => FileComplaint(browsers[0])));
    }

    [Fact]
    public void ComplainPageAsksAVisitorToLogIn()
    {
        var visitor = new Browser();
        visitor.Get("Complain.aspx");
        Assert.Equal("Login to complain stolen mobile", visitor.Text("LogInStatus"));
        Assert.Matches("<input [^>]*name=\"Redirectbut\"[^>]*Login.aspx", visitor.Page);
        Assert.Null(visitor.Text("TextBoxFN"));
    }

    [Fact]
    public void ComplaintIsFiledOnlyWithTheBoxCheckedAndAVerifiedProof()
    {
        var browser = LogIn("ravi", "ravi@123");
        browser.Get("Complain.aspx");
        var form = Complaint("Aadhaar Card", "123456789012");
        // An unticked checkbox is left out of the post, as a browser leaves it out.
        form.Remove("CheckBox1");
        browser.Post("ButSubmit", form);
        Assert.Equal("Please check the box to continue", browser.Text("CheckStatus"));
        // Counted so the refused Pan Card filing can be shown to add no row.
        string count = site.Query("select count(*) from StolenMobComplaint");
        browser.Post("ButSubmit", Complaint("Pan Card", "123456789012"));
        Assert.Equal("Pan Card not verified", browser.Text("lblstatus"));
        Assert.Equal(count, site.Query("select count(*) from StolenMobComplaint"));
        // Each proof with a number in its own format is accepted and stored exactly as posted.
        foreach (var proof in new[] { "Pan Card|ABCDE1234F", "Driving Licence|MH0120150001234", "Passport|J8369854" })
        {
            string number = FileComplaint(browser, proof.Split('|')[0], proof.Split('|')[1]);
            Assert.Equal(proof, site.Query("select IDProof || '|' || IDNumber from StolenMobComplaint where ComplainNum = @p0", number));
        }
    }

    [Fact]
    public void CancelEmptiesTheComplaintForm()
    {
        var browser = LogIn("ravi", "ravi@123");
        browser.Get("Complain.aspx");
        // After cancel each drop-down shows its placeholder again while its options stay listed.
        browser.Post("Butcancel", Complaint("Passport", "J8369854"));
        Assert.Equal("", browser.Text("TextBoxFN"));
        Assert.Equal("", browser.Text("TextBoxIMEI"));
        foreach (var list in new[] { "Gender|Gender", "ID|ID Proof", "State|State", "City|City", "StateO|State", "CityO|City" })
            Assert.Equal("--------Select " + list.Split('|')[1] + "--------", browser.Selected("DropDownList" + list.Split('|')[0]));
        Assert.Contains(">Male</option>", browser.Page);
        Assert.Contains(">Passport</option>", browser.Page);
    }

    [Fact]
    public void AdminOpensAListedComplaintAndRecordsItsStatus()
    {
        string number = FileComplaint(LogIn("ravi", "ravi@123"));
        string id = site.Query("select ComplainID from ComplaintData where ComplainNum = @p0", number);
        var admin = LogIn("Admin", "Admin");
        // The list row gives the number, then the name, and links by ComplainID, the key read from
        // the database.
        Assert.Matches("<td>" + number + "</td><td>Ravi Kumar</td>.*?href=\"SelectedComplain.aspx\\?ComplainID=" + id + "\"", admin.Page);
        admin.Get("SelectedComplain.aspx?ComplainID=" + id);
        Assert.Equal(new[] { number, "Ravi Kumar", "9123456780", "Airtel", "Stolen on the bus" },
            new[] { "txtComplainNum", "txtFullName", "txtMobile", "txtSubject", "txtDescription" }.Select(admin.Text));
        admin.Post("BtnCancel", new Dictionary<string, string> { ["txtStatus"] = "Phone traced" });
        Assert.Equal("", admin.Text("txtStatus"));
        Assert.Equal("", admin.Text("txtFullName"));
        // A refused insert into UpdateStatus must make the submit fail, and the status is then
        // recorded from a fresh admin login.
        Assert.IsType<HttpRequestException>(Refused("UpdateStatus", () => admin.Post("BtnSubmit", new Dictionary<string, string> { ["txtStatus"] = "Lost" })));
        admin = RecordStatus(number, "Phone traced");
        Assert.Equal("Status of the complain is updated.", admin.Text("Lblstatus"));
        Assert.Equal("", admin.Text("txtComplainNum"));
        Assert.Equal("Ravi Kumar|Phone traced", site.Query("select FullName || '|' || UpStatus from UpdateStatus where ComplainNum = @p0", number));
    }

    [Fact]
    public void TrackingAComplaintShowsItsRecordedStatus()
    {
        var browser = LogIn("ravi", "ravi@123");
        string number = FileComplaint(browser);
        // The status recorded by the admin is what the user sees when tracking by number and name.
        RecordStatus(number, "Handed to the police");
        browser.Get("Login.aspx");
        browser.Post("getUpdate", new Dictionary<string, string> { ["txtInput"] = number, ["TextBox1"] = "Ravi Kumar" });
        Assert.Equal("Record found....", browser.Text("Status"));
        Assert.Contains("<td>Handed to the police</td>", browser.Page);
    }

    // The saved mails that name that complaint number.
    string[] Mails(string number)
    {
        // Reads every saved file in the mail folder, and requiring the line end after the number
        // keeps 10001 from matching a mail for 100010.
        return Directory.GetFiles(Path.Combine(site.Data, "mail")).Select(File.ReadAllText)
            .Where(mail => mail.Contains("Your Complaint Number is: " + number + "\r\n")).ToArray();
    }

    [Fact]
    public void ConfirmationMailIsSavedWithTheComplaintNumber()
    {
        // Exactly one saved mail may name the new number.
        var mail = Assert.Single(Mails(FileComplaint(LogIn("ravi", "ravi@123"))));
        Assert.Contains("\r\nTo: ravi.kumar@gmail.com\r\n", mail);
        Assert.Contains("\r\nSubject: Your stolen mobile complain confirmation.\r\n", mail);
    }

    [Fact]
    public void MailGoesOnlyToGmailYahooAndOutlookAddresses()
    {
        foreach (var user in new[] { "asha@yahoo.in", "john@outlook.com", "lee@example.org" })
        {
            // Each user is added directly with the address as both user name and email, and with
            // the same password.
            site.Query("insert into Users (UserName, Password, Email) values (@p0, @p1, @p0)", user, "secret");
            string number = FileComplaint(LogIn(user, "secret"));
            Assert.Equal(number, site.Query("select ComplainNum from ComplaintData where ComplainNum = @p0", number));
            Assert.Equal(user.EndsWith("example.org") ? 0 : 1, Mails(number).Count(mail => mail.Contains("\r\nTo: " + user + "\r\n")));
        }
    }
}

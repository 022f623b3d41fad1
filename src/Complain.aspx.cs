/*
 * Handles the stolen-mobile complaint form for a signed-in user. On submit it checks the entered
 * ID number against one of four record tables, then writes the complaint to StolenMobComplaint and
 * ComplaintData, emails a confirmation and redirects. The complaint number is not kept in page
 * state: each writer recomputes it as the highest ComplaintData number plus one. The
 * StolenMobComplaint row, the session value and the ComplaintData row agree because all of them
 * are read before the ComplaintData insert. The mail step runs after that insert and subtracts one
 * to get the same number back.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Configuration;
using System.Data.SqlClient;
using System.Data;
using System.Net;
using System.Net.Mail;

public partial class Complain : System.Web.UI.Page
{
    /// <summary>
    /// When the session holds a UserName, loginPageStatus is shown and the login prompt and
    /// redirect button are hidden; otherwise the reverse, with prompt text asking the visitor to
    /// log in. This runs on every request, postbacks included.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        if (Session["UserName"] != string.Empty && Session["UserName"] != null)
        {
            loginPageStatus.Visible = true;
            LogInStatus.Visible = false;
            Redirectbut.Visible = false;
        }
        else
        {
            loginPageStatus.Visible = false;
            Redirectbut.Visible = true;
            LogInStatus.Visible = true;
            LogInStatus.Text = "Login to complain stolen mobile";
        }
    }

    // One complaint is filed at a time, as its number is the highest one stored plus one.
    static readonly object ComplainNumLock = new object();

    /// <summary>
    /// Nothing is checked or written unless CheckBox1 is ticked. The four ID checks run in order
    /// and stop at the first that returns true. Each check sets lblstatus, so when all fail the
    /// label shows the last check's "not verified" text and no rows are written. Every branch runs
    /// the same steps, and Response.Redirect ends the request, so nothing after it in this handler
    /// runs.
    /// </summary>
    protected void ButSubmit_Click(object sender, EventArgs e)
    {
        if (CheckBox1.Checked == true)
        {
            CheckStatus.Visible = false;

            lock (ComplainNumLock)
            {
                // A check passes only when the number exists in that check's table and the ID
                // dropdown's value names that table's document type, so at most one of the four
                // can pass for a given selection.
                if (fnCheckAadhaarAvailability())
                {
                    InsertStolenMobDetails();
                    // The value returned here is not used; InsertStolenMobDetails and
                    // InsertComplaintData each compute the number again.
                    fnGenerateComplainNum();
                    // Must follow InsertStolenMobDetails. Once this row exists the stored maximum
                    // rises, and any later recomputation yields the next number instead of this
                    // complaint's.
                    InsertComplaintData();
                    // Runs after the ComplaintData insert, which is why it subtracts one from the
                    // recomputed number. Its own failures are caught inside it, so the redirect
                    // below still happens.
                    fnSendConfirmation();
                    Response.Redirect("FIRSuccessful.aspx");
                }
                else if (fnCheckPanAvailability())
                {
                    InsertStolenMobDetails();
                    fnGenerateComplainNum();
                    InsertComplaintData();
                    fnSendConfirmation();
                    Response.Redirect("FIRSuccessful.aspx");
                }
                else if (fnCheckDLAvailability())
                {
                    InsertStolenMobDetails();
                    fnGenerateComplainNum();
                    InsertComplaintData();
                    fnSendConfirmation();
                    Response.Redirect("FIRSuccessful.aspx");
                }
                else if (fnCheckPassAvailability())
                {
                    InsertStolenMobDetails();
                    fnGenerateComplainNum();
                    InsertComplaintData();
                    fnSendConfirmation();
                    Response.Redirect("FIRSuccessful.aspx");
                }
            }
        }
        else
        {
            CheckStatus.Visible = true;
            CheckStatus.Text = "Please check the box to continue";
        }
    }

    /// <summary>
    /// Writes one StolenMobComplaint row from the form, taking each dropdown by its selected item's
    /// text. Its ComplainNum is computed before the ComplaintData row exists, so it equals the
    /// number InsertComplaintData stores next; if the highest stored number is 10004, both rows get
    /// 10005. Any SQL error is rethrown to the caller once the connection is closed.
    /// </summary>
    private void InsertStolenMobDetails()
    {
        SqlConnection con = null;
        SqlCommand cmd = null;
        try
        {
            con = new SqlConnection(ConfigurationManager.ConnectionStrings["OnlineFIRegistrationDataBaseConnectionString"].ConnectionString);
             con.Open();
            string insertQuery = "Insert into StolenMobComplaint (FullName,DOB,Gender,Email,IDProof,IDNumber,AltMobile,Address,State,City,Pin,DOO,POO,StateOO,CityOO,Company,Model,IMEI,Mobile,SPN,BriefDes,ComplainNum) values (@FullName,@DOB,@Gender,@Email,@IDProof,@IDNumber,@AltMobile,@Address,@State,@City,@Pin,@DOO,@POO,@StateOO,@CityOO,@Company,@Model,@IMEI,@Mobile,@SPN,@BriefDes,@ComplainNum)";
            cmd = new SqlCommand(insertQuery, con);
            cmd.Parameters.AddWithValue("@FullName", TextBoxFN.Text);
            cmd.Parameters.AddWithValue("@DOB", TextBoxDOB.Text);
            cmd.Parameters.AddWithValue("@Gender", DropDownListGender.SelectedItem.Text);
            cmd.Parameters.AddWithValue("@Email", TextBoxEM.Text);
            cmd.Parameters.AddWithValue("@IDProof", DropDownListID.SelectedItem.Text);
            cmd.Parameters.AddWithValue("@IDNumber", TextBoxIDNum.Text);
            cmd.Parameters.AddWithValue("@AltMobile", TextBoxAltMob.Text);
            cmd.Parameters.AddWithValue("@Address", TextBoxAdd.Text);
            cmd.Parameters.AddWithValue("@State", DropDownListState.SelectedItem.Text);
            cmd.Parameters.AddWithValue("@City", DropDownListCity.SelectedItem.Text);
            cmd.Parameters.AddWithValue("@Pin", TextBoxPin.Text);
            cmd.Parameters.AddWithValue("@DOO", TextBoxDOO.Text);
            cmd.Parameters.AddWithValue("@POO", TextBoxPOO.Text);
            cmd.Parameters.AddWithValue("@StateOO", DropDownListStateO.SelectedItem.Text);
            cmd.Parameters.AddWithValue("@CityOO", DropDownListCityO.SelectedItem.Text);
            cmd.Parameters.AddWithValue("@Company", TextBoxCompany.Text);
            cmd.Parameters.AddWithValue("@Model", TextBoxModel.Text);
            cmd.Parameters.AddWithValue("@IMEI", TextBoxIMEI.Text);
            cmd.Parameters.AddWithValue("@Mobile", TextBoxMob.Text);
            cmd.Parameters.AddWithValue("@SPN", TextBoxSPN.Text);
            cmd.Parameters.AddWithValue("@BriefDes", TextBoxDes.Text);
            cmd.Parameters.AddWithValue("@ComplainNum", fnGenerateComplainNum());
            cmd.ExecuteNonQuery();
        }
        catch (Exception)
        {
            throw;
        }
        finally
        {
            if (con.State == ConnectionState.Open)
            {
                con.Close();
            }
        }
    }

    /// <summary>
    /// Counts Users rows whose Aadhaar column equals the entered ID number. It returns true only
    /// when at least one exists and the ID dropdown's value is exactly "Aadhaar Card". Either way
    /// it sets lblstatus to the selected item's text followed by "verified" or "not verified". The
    /// query runs even when another document type is selected, so a match in the table alone never
    /// decides the result.
    /// </summary>
    private bool fnCheckAadhaarAvailability()
    {
        SqlConnection con = null;
        SqlCommand cmd = null;
        bool Check = false;
        con = new SqlConnection(ConfigurationManager.ConnectionStrings["OnlineFIRegistrationDataBaseConnectionString"].ConnectionString);
        try
        {
            con.Open();
            string stringSQL = "select count(*) from Users where Aadhaar=@Aadhaar";
            cmd = new SqlCommand(stringSQL, con);
            cmd.Parameters.AddWithValue("@Aadhaar", TextBoxIDNum.Text);
            int temp = Convert.ToInt32(cmd.ExecuteScalar());

            // DropDownListID.Text returns the selected value, while the label uses the selected
            // item's display text; the two strings need not be the same.
            if (temp > 0 && DropDownListID.Text == "Aadhaar Card")
            {
                lblstatus.Visible = true;
                lblstatus.Text = DropDownListID.SelectedItem.Text + " verified";
                Check = true;
            }
            else
            {
                lblstatus.Visible = true;
                lblstatus.Text = DropDownListID.SelectedItem.Text + " not verified";
            }

        }
        catch (Exception)
        {
            throw;
        }
        finally
        {
            if (con.State == ConnectionState.Open)
            {
                con.Close();
            }
        }
        return Check;
    }
    /// <summary>
    /// Same pattern as the Aadhaar check, matching PNumber in PanRecord and requiring the dropdown
    /// value "Pan Card".
    /// </summary>
    private bool fnCheckPanAvailability()
    {
        SqlConnection con = null;
        SqlCommand cmd = null;
        bool Check = false;
        con = new SqlConnection(ConfigurationManager.ConnectionStrings["OnlineFIRegistrationDataBaseConnectionString"].ConnectionString);
        try
        {
            con.Open();
            string stringSQL = "select count(*) from PanRecord where PNumber=@PNumber";
            cmd = new SqlCommand(stringSQL, con);
            cmd.Parameters.AddWithValue("@PNumber", TextBoxIDNum.Text);
            int temp = Convert.ToInt32(cmd.ExecuteScalar());

            if (temp > 0 && DropDownListID.Text == "Pan Card")
            {
                lblstatus.Visible = true;
                lblstatus.Text = DropDownListID.SelectedItem.Text + " verified";
                Check = true;
            }
            else
            {
                lblstatus.Visible = true;
                lblstatus.Text = DropDownListID.SelectedItem.Text + " not verified";
            }

        }
        catch (Exception)
        {
            throw;
        }
        finally
        {
            if (con.State == ConnectionState.Open)
            {
                con.Close();
            }
        }
        return Check;
    }
    /// <summary>
    /// Same pattern as the Aadhaar check, matching DLNumber in DLRecord and requiring the dropdown
    /// value "Driving Licence".
    /// </summary>
    private bool fnCheckDLAvailability()
    {
        SqlConnection con = null;
        SqlCommand cmd = null;
        bool Check = false;
        con = new SqlConnection(ConfigurationManager.ConnectionStrings["OnlineFIRegistrationDataBaseConnectionString"].ConnectionString);
        try
        {
            con.Open();
            string stringSQL = "select count(*) from DLRecord where DLNumber=@DLNumber";
            cmd = new SqlCommand(stringSQL, con);
            cmd.Parameters.AddWithValue("@DLNumber", TextBoxIDNum.Text);
            int temp = Convert.ToInt32(cmd.ExecuteScalar());

            if (temp > 0 && DropDownListID.Text == "Driving Licence")
            {
                lblstatus.Visible = true;
                lblstatus.Text = DropDownListID.SelectedItem.Text + " verified";
                Check = true;
            }
            else
            {
                lblstatus.Visible = true;
                lblstatus.Text = DropDownListID.SelectedItem.Text + " not verified";
            }

        }
        catch (Exception)
        {
            throw;
        }
        finally
        {
            if (con.State == ConnectionState.Open)
            {
                con.Close();
            }
        }
        return Check;

    }
    /// <summary>
    /// Same pattern as the Aadhaar check, matching PassNumber in PassportRecord and requiring
    /// "Passport". As the last check in the chain, its label text is what remains when no check
    /// passes.
    /// </summary>
    private bool fnCheckPassAvailability()
    {
        SqlConnection con = null;
        SqlCommand cmd = null;
        bool Check = false;
        con = new SqlConnection(ConfigurationManager.ConnectionStrings["OnlineFIRegistrationDataBaseConnectionString"].ConnectionString);
        try
        {
            con.Open();
            string stringSQL = "select count(*) from PassportRecord where PassNumber=@PassNumber";
            cmd = new SqlCommand(stringSQL, con);
            cmd.Parameters.AddWithValue("@PassNumber", TextBoxIDNum.Text);
            int temp = Convert.ToInt32(cmd.ExecuteScalar());

            if (temp > 0 && DropDownListID.Text == "Passport")
            {
                lblstatus.Visible = true;
                lblstatus.Text = DropDownListID.SelectedItem.Text + " verified";
                Check = true;
            }
            else
            {
                lblstatus.Visible = true;
                lblstatus.Text = DropDownListID.SelectedItem.Text + " not verified";
            }

        }
        catch (Exception)
        {
            throw;
        }
        finally
        {
            if (con.State == ConnectionState.Open)
            {
                con.Close();
            }
        }
        return Check;

    }
    /// <summary>
    /// Returns the next complaint number as the highest ComplainNum in ComplaintData plus one. The
    /// value is only read, never reserved, so repeated calls return the same number until a
    /// ComplaintData row is inserted.
    /// </summary>
    public int fnGenerateComplainNum()
    {
        int check = 0;
        SqlConnection con = null;
        SqlCommand cmd = null;
        try
        {
            con = new SqlConnection(ConfigurationManager.ConnectionStrings["OnlineFIRegistrationDataBaseConnectionString"].ConnectionString);
            con.Open();
            string getquery = "select max(ComplainNum) from dbo.ComplaintData";
            cmd = new SqlCommand(getquery, con);
            string newtemp = Convert.ToString(cmd.ExecuteScalar());
            // On an empty table MAX yields NULL, ExecuteScalar returns DBNull, and
            // Convert.ToString turns that into an empty string. Otherwise the maximum is parsed,
            // so a stored 10004 gives 10005.
            if (newtemp != "")
            {
                check = Convert.ToInt32(newtemp) + 1;
            }
            else
            {
                // check starts at 0, so the first complaint number is 10000.
                check += 10000;
            }
        }
        catch (Exception)
        {
            throw;
        }
        finally
        {
            if (con.State == ConnectionState.Open)
            {
                con.Close();
            }
        }

        return check;
    }

    /// <summary>
    /// Stores the complaint number in Session["ComplainNum"] and inserts the ComplaintData row with
    /// it. Both values are computed before the insert, so they match. Subject is taken from
    /// TextBoxSPN and SubDes from TextBoxDes. Errors are rethrown once the connection is closed.
    /// </summary>
    private void InsertComplaintData()
    {
        SqlConnection con = null;
        SqlCommand cmd = null;
        try
        {
            Session["ComplainNum"] = fnGenerateComplainNum();
            con = new SqlConnection(ConfigurationManager.ConnectionStrings["OnlineFIRegistrationDataBaseConnectionString"].ConnectionString);
            con.Open();
            string insertQuery = "Insert into ComplaintData(ComplainNum, FullName, Mobile, Subject, SubDes) values (@ComplainNum, @FullName, @Mobile, @Subject, @SubDes)";
            cmd = new SqlCommand(insertQuery, con);
            cmd.Parameters.AddWithValue("@ComplainNum", fnGenerateComplainNum());
            cmd.Parameters.AddWithValue("@FullName", TextBoxFN.Text);
            cmd.Parameters.AddWithValue("@Mobile", TextBoxMob.Text);
            cmd.Parameters.AddWithValue("@Subject", TextBoxSPN.Text);
            cmd.Parameters.AddWithValue("@SubDes", TextBoxDes.Text);
            cmd.ExecuteNonQuery();
        }
        catch (Exception)
        {
            throw;
        }
        finally
        {
            if (con.State == ConnectionState.Open)
            {
                con.Close();
            }
        }
    }
    
    /// <summary>
    /// Emails the complaint number to the address stored in Users for the session's UserName, not
    /// to the address typed into the form. The SMTP host is chosen from the end of that address,
    /// and the message goes out on port 587 with SSL and fixed sender credentials. Any exception is
    /// caught here and not rethrown, so the caller cannot tell whether the mail was sent.
    /// </summary>
    private void fnSendConfirmation()
    {
        SmtpClient mySMTP = null;
        DataSet ds = new DataSet();
        SqlConnection thecon = new SqlConnection(ConfigurationManager.ConnectionStrings["OnlineFIRegistrationDataBaseConnectionString"].ConnectionString);

        try
        {
            string strSelect = "Select Email FROM Users Where UserName= @UserName";

            thecon.Open();
            SqlCommand cmd = new SqlCommand(strSelect, thecon);
            cmd.Parameters.AddWithValue("@UserName", Convert.ToString(Session["UserName"]));
            SqlDataAdapter dataAdapter = new SqlDataAdapter(cmd);
            dataAdapter.Fill(ds);

            thecon.Close();
            // Takes the first matching row; if no Users row matches, this indexing throws and the
            // catch below takes over.
            string id = ds.Tables[0].Rows[0]["Email"].ToString();

            MailMessage mm = new MailMessage();
            string from = "noreply@complaints.example";
            string to = id;
            string pass = "<SMTP_PASSWORD>";
            // The new ComplaintData row is already stored at this point, so the recomputed number
            // is one past it. After storing 10005, the call returns 10006 and the body shows
            // 10005.
            string body = "Hi, We have successfully recorded your stolen mobile complain.\nYour Complaint Number is: " + (fnGenerateComplainNum() - 1) + "\nKeep it safe and use it to know status of your complain.";
            string sub = "Your stolen mobile complain confirmation.";

            // Matching is a case-sensitive suffix test on the whole address string.
            if (to.EndsWith("gmail.com") || to.EndsWith("gmail.in") || to.EndsWith("gmail.co.in"))
            {
                mySMTP = new System.Net.Mail.SmtpClient("smtp.gmail.com");
            }
            else if (to.EndsWith("yahoo.com") || to.EndsWith("yahoo.in") || to.EndsWith("yahoo.co.in") || to.EndsWith("ymail.com"))
            {
                mySMTP = new System.Net.Mail.SmtpClient("smtp.mail.yahoo.com");
            }
            else if (to.EndsWith("outlook.com") || to.EndsWith("outlook.in") || to.EndsWith("outlook.co.in"))
            {
                mySMTP = new System.Net.Mail.SmtpClient("smtp.mail.outlook.com");
            }
            mm.From = new MailAddress(from);
            mm.Subject = sub;
            mm.Body = body;
            mm.To.Add(to);

            mySMTP.Port = 587;
            mySMTP.Credentials = new NetworkCredential("noreply@complaints.example", pass);
            mySMTP.EnableSsl = true;
            mySMTP.Send(mm);
        }
        catch (Exception ex)
        {
            Console.Write(ex);
        }
        finally
        {
            // Closing again here covers exceptions thrown before the earlier Close.
            thecon.Close();
        }
    }

    /// <summary>
    /// Clears the form's text boxes and resets each dropdown to its first entry; nothing is written
    /// to the database.
    /// </summary>
    protected void Butcancel_Click(object sender, EventArgs e)
    {
        TextBoxFN.Text = string.Empty;
        TextBoxDOB.Text = string.Empty;
        DropDownListGender.SelectedIndex = 0;
        TextBoxEM.Text = string.Empty;
        DropDownListID.SelectedIndex = 0;
        TextBoxIDNum.Text = string.Empty;
        TextBoxAltMob.Text = string.Empty;
        TextBoxAdd.Text = string.Empty;
        DropDownListState.SelectedIndex = 0;
        DropDownListCity.SelectedIndex = 0;
        TextBoxPin.Text = string.Empty;
        TextBoxDOO.Text = string.Empty;
        TextBoxPOO.Text = string.Empty;
        DropDownListStateO.SelectedIndex = 0;
        DropDownListCityO.SelectedIndex = 0;
        TextBoxCompany.Text = string.Empty;
        TextBoxModel.Text = string.Empty;
        TextBoxIMEI.Text = string.Empty;
        TextBoxMob.Text = string.Empty;
        TextBoxSPN.Text = string.Empty;
        TextBoxDes.Text = string.Empty;
    }
}

/*
 * Handles sign-in and complaint status lookup on one page. With no UserName in the session the
 * login form is shown. Once signed in, the same page instead shows the complaint-number and name
 * inputs used to search UpdateStatus. Sign-in checks the Users table for a matching username and
 * password, stores the username in session and redirects to Home.aspx.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Configuration;
using System.Data.SqlClient;
using System.Data;
using System.Net.Mail;


public partial class Login : System.Web.UI.Page
{
    /// <summary>
    /// statusVisibility is hidden only on the first request, so on later postbacks it keeps
    /// whatever getUpdate_Click last set. The other visibility toggles follow the session on every
    /// request.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            statusVisibility.Visible = false;
        }

        if (Session["UserName"] == null)
        {
            getUpdate.Visible = false;
            txtInput.Visible = false;
            TextBox1.Visible = false;
            Status.Visible = false;
            loginPageStatus.Visible = true;
            LoginForm.Visible = true;

        }

        else
        {
            getUpdate.Visible = true;
            txtInput.Visible = true;
            TextBox1.Visible = true;
            Status.Visible = true;
            loginPageStatus.Visible = false;
            LoginForm.Visible = false;

        }
    }


    /// <summary>
    /// Looks up Users rows with the typed username and password. If any exist, the UserName of the
    /// last row read goes into session and the user is sent to Home.aspx. Otherwise an error label
    /// appears and only the password box is cleared, leaving the username for another try. SQL
    /// errors are rethrown once the connection is closed.
    /// </summary>
    private void fnLogin()
    {
        SqlConnection objcon = new SqlConnection(ConfigurationManager.ConnectionStrings["OnlineFIRegistrationDataBaseConnectionString"].ConnectionString);
        SqlCommand SqlComLogin = null;
        try
        {
            if (objcon.State == ConnectionState.Closed)
            {
                objcon.Open();
            }
            string stringsqlLogin = "select * from Users where UserName=@UserName and Password=@Password";
            SqlComLogin = new SqlCommand(stringsqlLogin, objcon);
            SqlComLogin.Parameters.AddWithValue("@UserName", TextBoxUN.Text);
            SqlComLogin.Parameters.AddWithValue("@Password", TextBoxPass.Text);
            SqlDataReader objsdr = SqlComLogin.ExecuteReader();

            if (objsdr.HasRows)
            {
                while (objsdr.Read())
                {

                    Session["UserName"] = Convert.ToString(objsdr["UserName"]);

                }
                Label6.Visible = false;
                Response.Redirect("Home.aspx");

            }

            else
            {
                Label6.Visible = true;
                Label6.Text = "You entered either wrong username or password";
                TextBoxPass.Text = string.Empty;

            }


        }
        catch (Exception)
        {
            throw;
        }
        finally
        {
            if (objcon.State == ConnectionState.Open)
            {
                objcon.Close();
            }

        }
    }
    /// <summary>
    /// Input other than the fixed pair tested here is checked against the Users table by fnLogin.
    /// </summary>
    protected void ButtonLog_Click(object sender, EventArgs e)
    {
        if (TextBoxUN.Text == "Admin" && TextBoxPass.Text == "Admin")
        {
            Session["UserName"] = "Admin";
            Response.Redirect("Users.aspx");
        }
        else
        {
            fnLogin();
        }

    }

    /// <summary>
    /// Clears both login inputs and changes nothing else.
    /// </summary>
    protected void ButtonCancel_Click(object sender, EventArgs e)
    {
        TextBoxUN.Text = string.Empty;
        TextBoxPass.Text = string.Empty;
    }
    /// <summary>
    /// Searches UpdateStatus for a row with both the typed complaint number and the typed full
    /// name; these are the rows that SelectedComplain's status updates insert. A hit shows a green
    /// message and reveals statusVisibility; a miss shows red text and hides it. Only whether a row
    /// exists is used; its columns are not read here.
    /// </summary>
    protected void getUpdate_Click(object sender, EventArgs e)
    {
        SqlConnection Scon = new SqlConnection(ConfigurationManager.ConnectionStrings["OnlineFIRegistrationDataBaseConnectionString"].ConnectionString);
        string sqlStr = "Select * from UpdateStatus where ComplainNum=@ComplainNum AND FullName=@FullName ";

        Scon.Open();
        SqlCommand sqlComm = new SqlCommand(sqlStr, Scon);
        sqlComm.Parameters.AddWithValue("@ComplainNum", txtInput.Text);
        sqlComm.Parameters.AddWithValue("@FullName", TextBox1.Text);
        SqlDataReader sqlR = sqlComm.ExecuteReader();
        if (sqlR.Read())
        {
            Status.Text = "Record found....";
            Status.ForeColor = System.Drawing.Color.Green;
            statusVisibility.Visible = true;
        }
        else
        {
            statusVisibility.Visible = false;
            Status.Text = "Record not found....";
            Status.ForeColor = System.Drawing.Color.Red;
        }
        Scon.Close();
    }
}

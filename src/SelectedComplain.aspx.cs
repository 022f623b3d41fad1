/*
 * Shows one ComplaintData record, chosen by the ComplainID in the query string, and lets a user
 * add a status entry for it to UpdateStatus. The load handler refills the complaint fields on
 * every request. The submit handler copies those fields plus the typed status into a new
 * UpdateStatus row, then clears the form.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Configuration;
using System.Data.SqlClient;
using System.Data;

public partial class SelectedComplain : System.Web.UI.Page
{
    /// <summary>
    /// This also runs on postbacks, before BtnSubmit_Click, and reloads the five complaint fields
    /// from the database. So the inserted row carries the stored values, while txtStatus, which is
    /// not loaded here, keeps what the user typed. A missing ComplainID is passed as DBNull, which
    /// matches no row, so the fields are not filled. Only the first matching row is shown.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["OnlineFIRegistrationDataBaseConnectionString"].ConnectionString);
        string stringSQL = "Select * from ComplaintData where ComplainID=@ComplainID";
        SqlCommand cmd = new SqlCommand();
        cmd.CommandText = stringSQL;
        cmd.Connection = con;
        cmd.Parameters.AddWithValue("@ComplainID", (object)Request.QueryString["ComplainID"] ?? DBNull.Value);
        SqlDataAdapter da = new SqlDataAdapter();
        da.SelectCommand = cmd;
        DataSet ds = new DataSet();
        // Fill opens the closed connection itself and closes it again when done.
        da.Fill(ds);
        if (ds.Tables[0].Rows.Count > 0)
        {
            txtComplainNum.Text = ds.Tables[0].Rows[0]["ComplainNum"].ToString();
            txtFullName.Text = ds.Tables[0].Rows[0]["FullName"].ToString();
            txtMobile.Text = ds.Tables[0].Rows[0]["Mobile"].ToString();
            txtSubject.Text = ds.Tables[0].Rows[0]["Subject"].ToString();
            txtDescription.Text = ds.Tables[0].Rows[0]["SubDes"].ToString();
        }
        cmd.Connection.Close();
    }

    /// <summary>
    /// Each call adds a new UpdateStatus row rather than changing an existing one, so a complaint
    /// can collect several status entries. ComplainNum is sent as the text box string. Errors are
    /// rethrown once the connection is closed.
    /// </summary>
    private void InsertStatusUpdate()
    {
        SqlConnection con = null;
        SqlCommand cmd = null;
        try
        {
            con = new SqlConnection(ConfigurationManager.ConnectionStrings["OnlineFIRegistrationDataBaseConnectionString"].ConnectionString);
            string insertQuery = "Insert into UpdateStatus (FullName,Mobile,Subject,SubDes,UpStatus,ComplainNum) values (@FullName,@Mobile,@Subject,@SubDes,@UpStatus,@ComplainNum)";
            con.Open();
            cmd = new SqlCommand(insertQuery, con);
            cmd.Parameters.AddWithValue("@FullName", txtFullName.Text);
            cmd.Parameters.AddWithValue("@Mobile", txtMobile.Text);
            cmd.Parameters.AddWithValue("@Subject", txtSubject.Text);
            cmd.Parameters.AddWithValue("@SubDes", txtDescription.Text);
            cmd.Parameters.AddWithValue("@UpStatus", txtStatus.Text);
            cmd.Parameters.AddWithValue("@ComplainNum", txtComplainNum.Text);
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
    /// The insert must run before fnClearAll, because it reads the same text boxes that fnClearAll
    /// empties.
    /// </summary>
    protected void BtnSubmit_Click(object sender, EventArgs e)
    {
        InsertStatusUpdate();
        fnClearAll();
        Lblstatus.Text = "Status of the complain is updated.";
    }

    public void fnClearAll()
    {

        txtFullName.Text = string.Empty;
        txtMobile.Text = string.Empty;
        txtSubject.Text = string.Empty;
        txtDescription.Text = string.Empty;
        txtStatus.Text = string.Empty;
        txtComplainNum.Text = string.Empty;
    }

    /// <summary>
    /// Clears the same six fields as fnClearAll without saving anything. The next request's
    /// Page_Load fills the five complaint fields again from the database.
    /// </summary>
    protected void BtnCancel_Click(object sender, EventArgs e)
    {
       
            txtFullName.Text = string.Empty;
            txtMobile.Text = string.Empty;
            txtSubject.Text = string.Empty;
            txtDescription.Text = string.Empty;
            txtStatus.Text = string.Empty;
            txtComplainNum.Text = string.Empty;
        
       

    }
}

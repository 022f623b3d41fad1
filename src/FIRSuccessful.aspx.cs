/*
 * Shows the complaint number kept in session state on a label, then clears the session's item
 * entry.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

public partial class FIRSuccessful : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        // If ComplainNum is missing, Convert.ToString returns an empty string, so the label shows
        // blank.
        LblComplainNum.Text = Convert.ToString(Session["ComplainNum"]);
        Session["item"] = null;
    }
}

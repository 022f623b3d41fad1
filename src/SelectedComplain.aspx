<%@ Page Language="C#" AutoEventWireup="true" CodeFile="SelectedComplain.aspx.cs" Inherits="SelectedComplain" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Update status</title></head>
<body>
    <form id="form1" runat="server">
        <a href="Users.aspx">Complaints</a>
        <h1>Update the status of a complaint</h1>
        Complaint number <asp:TextBox ID="txtComplainNum" runat="server" /><br />
        Name <asp:TextBox ID="txtFullName" runat="server" /><br />
        Mobile <asp:TextBox ID="txtMobile" runat="server" /><br />
        Subject <asp:TextBox ID="txtSubject" runat="server" /><br />
        Description <asp:TextBox ID="txtDescription" runat="server" TextMode="MultiLine" /><br />
        Status <asp:TextBox ID="txtStatus" runat="server" /><br />
        <asp:Button ID="BtnSubmit" runat="server" Text="Submit" OnClick="BtnSubmit_Click" />
        <asp:Button ID="BtnCancel" runat="server" Text="Cancel" OnClick="BtnCancel_Click" />
        <asp:Label ID="Lblstatus" runat="server" />
    </form>
</body>
</html>

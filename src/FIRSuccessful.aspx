<%@ Page Language="C#" AutoEventWireup="true" CodeFile="FIRSuccessful.aspx.cs" Inherits="FIRSuccessful" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Complaint filed</title></head>
<body>
    <form id="form1" runat="server">
        <h1>Your complaint is filed</h1>
        Your complaint number is <asp:Label ID="LblComplainNum" runat="server" />. Keep it to track your complaint.<br />
        <a href="Home.aspx">Home</a>
    </form>
</body>
</html>

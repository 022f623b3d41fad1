<%@ Page Language="C#" AutoEventWireup="true" CodeFile="ContactUs.aspx.cs" Inherits="ContactUs" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Contact Us</title></head>
<body>
    <form id="form1" runat="server">
        <h1>Contact Us</h1>
        <p>Write to us at help@complaints.example.</p>
        <a href="Home.aspx">Home</a>
    </form>
</body>
</html>

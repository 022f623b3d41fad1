<%@ Page Language="C#" AutoEventWireup="true" CodeFile="Home.aspx.cs" Inherits="Home" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Home</title></head>
<body>
    <form id="form1" runat="server">
        <h1>Online stolen mobile complaint</h1>
        <p>Report a stolen mobile phone and track the status of your complaint.</p>
        <a href="Complain.aspx">Complain</a> | <a href="Login.aspx">Login</a> | <a href="AboutUs.aspx">About Us</a> | <a href="ContactUs.aspx">Contact Us</a>
    </form>
</body>
</html>

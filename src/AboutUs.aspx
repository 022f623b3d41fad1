<%@ Page Language="C#" AutoEventWireup="true" CodeFile="AboutUs.aspx.cs" Inherits="AboutUs" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>About Us</title></head>
<body>
    <form id="form1" runat="server">
        <h1>About Us</h1>
        <p>We record complaints of stolen mobile phones and keep you informed of their status.</p>
        <a href="Home.aspx">Home</a>
    </form>
</body>
</html>

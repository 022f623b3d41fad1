<%@ Page Language="C#" AutoEventWireup="true" CodeFile="Login.aspx.cs" Inherits="Login" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Login</title></head>
<body>
    <form id="form1" runat="server">
        <a href="Home.aspx">Home</a>
        <h1>Login</h1>
        <asp:Label ID="loginPageStatus" runat="server" Text="Log in to complain a stolen mobile and to track your complaint." />
        <asp:Panel ID="LoginForm" runat="server">
            User name <asp:TextBox ID="TextBoxUN" runat="server" /><br />
            Password <asp:TextBox ID="TextBoxPass" runat="server" TextMode="Password" /><br />
            <asp:Button ID="ButtonLog" runat="server" Text="Login" OnClick="ButtonLog_Click" />
            <asp:Button ID="ButtonCancel" runat="server" Text="Cancel" OnClick="ButtonCancel_Click" />
            <asp:Label ID="Label6" runat="server" />
        </asp:Panel>
        <asp:TextBox ID="txtInput" runat="server" placeholder="Complaint number" />
        <asp:TextBox ID="TextBox1" runat="server" placeholder="Full name" />
        <asp:Button ID="getUpdate" runat="server" Text="Track complaint" OnClick="getUpdate_Click" />
        <asp:Label ID="Status" runat="server" />
        <asp:Panel ID="statusVisibility" runat="server">
            <asp:GridView ID="GridViewStatus" runat="server" DataSourceID="SqlDataSourceStatus" />
            <asp:SqlDataSource ID="SqlDataSourceStatus" runat="server" ConnectionString="<%$ ConnectionStrings:OnlineFIRegistrationDataBaseConnectionString %>"
                SelectCommand="SELECT UpStatus FROM UpdateStatus WHERE ComplainNum = @ComplainNum AND FullName = @FullName">
                <SelectParameters>
                    <asp:ControlParameter Name="ComplainNum" ControlID="txtInput" PropertyName="Text" />
                    <asp:ControlParameter Name="FullName" ControlID="TextBox1" PropertyName="Text" />
                </SelectParameters>
            </asp:SqlDataSource>
        </asp:Panel>
    </form>
</body>
</html>

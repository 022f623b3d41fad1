<%@ Page Language="C#" AutoEventWireup="true" CodeFile="Complain.aspx.cs" Inherits="Complain" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Complain</title></head>
<body>
    <form id="form1" runat="server">
        <a href="Home.aspx">Home</a>
        <h1>Complain a stolen mobile</h1>
        <asp:Label ID="LogInStatus" runat="server" />
        <asp:Button ID="Redirectbut" runat="server" Text="Login" PostBackUrl="~/Login.aspx" />
        <asp:Panel ID="loginPageStatus" runat="server">
            Full name <asp:TextBox ID="TextBoxFN" runat="server" /><br />
            Date of birth <asp:TextBox ID="TextBoxDOB" runat="server" /><br />
            Gender <asp:DropDownList ID="DropDownListGender" runat="server">
                <asp:ListItem>--------Select Gender--------</asp:ListItem><asp:ListItem>Male</asp:ListItem><asp:ListItem>Female</asp:ListItem>
            </asp:DropDownList><br />
            Email <asp:TextBox ID="TextBoxEM" runat="server" /><br />
            ID proof <asp:DropDownList ID="DropDownListID" runat="server">
                <asp:ListItem>--------Select ID Proof--------</asp:ListItem><asp:ListItem>Aadhaar Card</asp:ListItem><asp:ListItem>Pan Card</asp:ListItem><asp:ListItem>Driving Licence</asp:ListItem><asp:ListItem>Passport</asp:ListItem>
            </asp:DropDownList><br />
            ID number <asp:TextBox ID="TextBoxIDNum" runat="server" /><br />
            Alternate mobile <asp:TextBox ID="TextBoxAltMob" runat="server" /><br />
            Address <asp:TextBox ID="TextBoxAdd" runat="server" /><br />
            State <asp:DropDownList ID="DropDownListState" runat="server">
                <asp:ListItem>--------Select State--------</asp:ListItem><asp:ListItem>Maharashtra</asp:ListItem><asp:ListItem>Karnataka</asp:ListItem>
            </asp:DropDownList><br />
            City <asp:DropDownList ID="DropDownListCity" runat="server">
                <asp:ListItem>--------Select City--------</asp:ListItem><asp:ListItem>Mumbai</asp:ListItem><asp:ListItem>Pune</asp:ListItem><asp:ListItem>Bengaluru</asp:ListItem>
            </asp:DropDownList><br />
            Pin <asp:TextBox ID="TextBoxPin" runat="server" /><br />
            Date of occurrence <asp:TextBox ID="TextBoxDOO" runat="server" /><br />
            Place of occurrence <asp:TextBox ID="TextBoxPOO" runat="server" /><br />
            State of occurrence <asp:DropDownList ID="DropDownListStateO" runat="server">
                <asp:ListItem>--------Select State--------</asp:ListItem><asp:ListItem>Maharashtra</asp:ListItem><asp:ListItem>Karnataka</asp:ListItem>
            </asp:DropDownList><br />
            City of occurrence <asp:DropDownList ID="DropDownListCityO" runat="server">
                <asp:ListItem>--------Select City--------</asp:ListItem><asp:ListItem>Mumbai</asp:ListItem><asp:ListItem>Pune</asp:ListItem><asp:ListItem>Bengaluru</asp:ListItem>
            </asp:DropDownList><br />
            Mobile company <asp:TextBox ID="TextBoxCompany" runat="server" /><br />
            Model <asp:TextBox ID="TextBoxModel" runat="server" /><br />
            IMEI <asp:TextBox ID="TextBoxIMEI" runat="server" /><br />
            Mobile number <asp:TextBox ID="TextBoxMob" runat="server" /><br />
            Service provider <asp:TextBox ID="TextBoxSPN" runat="server" /><br />
            Description <asp:TextBox ID="TextBoxDes" runat="server" TextMode="MultiLine" /><br />
            <asp:CheckBox ID="CheckBox1" runat="server" Text="I declare that the details above are true." />
            <asp:Label ID="CheckStatus" runat="server" /><br />
            <asp:Label ID="lblstatus" runat="server" /><br />
            <asp:Button ID="ButSubmit" runat="server" Text="Submit" OnClick="ButSubmit_Click" />
            <asp:Button ID="Butcancel" runat="server" Text="Cancel" OnClick="Butcancel_Click" />
        </asp:Panel>
    </form>
</body>
</html>

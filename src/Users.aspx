<%@ Page Language="C#" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Complaints</title></head>
<body>
    <form id="form1" runat="server">
        <h1>Complaints</h1>
        <asp:GridView ID="GridViewComplaints" runat="server" DataSourceID="SqlDataSourceComplaints" AutoGenerateColumns="false">
            <Columns>
                <asp:BoundField DataField="ComplainNum" HeaderText="Complaint number" />
                <asp:BoundField DataField="FullName" HeaderText="Name" />
                <asp:BoundField DataField="Mobile" HeaderText="Mobile" />
                <asp:BoundField DataField="Subject" HeaderText="Subject" />
                <asp:HyperLinkField Text="Update status" DataNavigateUrlFields="ComplainID" DataNavigateUrlFormatString="SelectedComplain.aspx?ComplainID={0}" />
            </Columns>
        </asp:GridView>
        <asp:SqlDataSource ID="SqlDataSourceComplaints" runat="server" ConnectionString="<%$ ConnectionStrings:OnlineFIRegistrationDataBaseConnectionString %>"
            SelectCommand="SELECT ComplainID, ComplainNum, FullName, Mobile, Subject FROM ComplaintData" />
    </form>
</body>
</html>

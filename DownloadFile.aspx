<%@ Page Language="C#" Inherits="DownloadFile" %>
<html>
<body>
    <form runat="server">
        <asp:Label ID="lblDisplayFilesError" runat="server" />
    </form>
</body>
</html>

<%@ Page Language="C#" Inherits="EvbeVex.FileManager_Default" %>
<html>
<head id="Head1" runat="server">
  <title>File Manager</title>
</head>
<body>
  <form id="form1" runat="server">
    <object data="data:application/x-silverlight-2," type="application/x-silverlight-2" width="100%" height="100%">
      <param name="source" value="<%= SilverlightApplication %>" />
    </object>
  </form>
</body>
</html>

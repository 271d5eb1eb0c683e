<%@ Page Language="C#" Inherits="ProyectoCrudWS.Account.Confirm" %>
<html>
<body>
    <asp:PlaceHolder runat="server" ID="successPanel">
        <p>Gracias por confirmar su cuenta. Haga clic <asp:HyperLink ID="login" runat="server" NavigateUrl="~/Account/Login">aquí</asp:HyperLink> para iniciar sesión.</p>
    </asp:PlaceHolder>
    <asp:PlaceHolder runat="server" ID="errorPanel" Visible="false">
        <p>Se ha producido un error.</p>
    </asp:PlaceHolder>
</body>
</html>

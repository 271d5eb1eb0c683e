<%@ Page Language="C#" Inherits="ProyectoCrudWS.Account.Login" %>
<%@ Register Src="~/Account/OpenAuthProviders.ascx" TagPrefix="uc" TagName="OpenAuthProviders" %>
<html>
<body>
    <form runat="server">
        <h2>Iniciar sesión</h2>
        <asp:PlaceHolder runat="server" ID="ErrorMessage" Visible="false">
            <p><asp:Literal runat="server" ID="FailureText" /></p>
        </asp:PlaceHolder>
        <p>
            Correo electrónico
            <asp:TextBox runat="server" ID="Email" />
            <asp:RequiredFieldValidator runat="server" ControlToValidate="Email" ErrorMessage="El campo de correo electrónico es obligatorio." />
        </p>
        <p>
            Contraseña
            <asp:TextBox runat="server" ID="Password" TextMode="Password" />
            <asp:RequiredFieldValidator runat="server" ControlToValidate="Password" ErrorMessage="El campo de contraseña es obligatorio." />
        </p>
        <p><asp:CheckBox runat="server" ID="RememberMe" Text="¿Recordar cuenta?" /></p>
        <p><asp:Button runat="server" ID="LogInButton" OnClick="LogIn" Text="Iniciar sesión" /></p>
        <p><asp:HyperLink runat="server" ID="RegisterHyperLink">Registrarse como nuevo usuario</asp:HyperLink></p>
        <uc:OpenAuthProviders runat="server" ID="OpenAuthLogin" />
    </form>
</body>
</html>

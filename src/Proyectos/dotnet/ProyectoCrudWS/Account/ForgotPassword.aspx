<%@ Page Language="C#" Inherits="ProyectoCrudWS.Account.ForgotPassword" %>
<html>
<body>
    <form runat="server">
        <asp:PlaceHolder ID="loginForm" runat="server">
            <h2>¿Olvidó su contraseña?</h2>
            <asp:PlaceHolder runat="server" ID="ErrorMessage" Visible="false">
                <p><asp:Literal runat="server" ID="FailureText" /></p>
            </asp:PlaceHolder>
            <p>
                Correo electrónico
                <asp:TextBox runat="server" ID="Email" />
                <asp:RequiredFieldValidator runat="server" ControlToValidate="Email" ErrorMessage="El campo de correo electrónico es obligatorio." />
            </p>
            <p><asp:Button runat="server" ID="ForgotButton" OnClick="Forgot" Text="Vínculo de correo electrónico" /></p>
        </asp:PlaceHolder>
        <asp:PlaceHolder runat="server" ID="DisplayEmail" Visible="false">
            <p>Revise su correo electrónico para restablecer su contraseña.</p>
        </asp:PlaceHolder>
    </form>
</body>
</html>

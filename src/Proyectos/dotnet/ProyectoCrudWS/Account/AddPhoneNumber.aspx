<%@ Page Language="C#" Inherits="ProyectoCrudWS.Account.AddPhoneNumber" %>
<html>
<body>
    <form runat="server">
        <h2>Agregar un número de teléfono</h2>
        <p><asp:Literal runat="server" ID="ErrorMessage" /></p>
        <p>
            Número de teléfono
            <asp:TextBox runat="server" ID="PhoneNumber" />
        </p>
        <p><asp:Button runat="server" ID="SendButton" OnClick="PhoneNumber_Click" Text="Enviar código" /></p>
    </form>
</body>
</html>

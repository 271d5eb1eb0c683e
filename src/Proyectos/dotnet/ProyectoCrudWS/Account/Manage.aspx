<%@ Page Language="C#" Inherits="ProyectoCrudWS.Account.Manage" %>
<html>
<body>
    <form runat="server">
        <h2>Administrar cuenta</h2>
        <asp:PlaceHolder runat="server" ID="successMessage" Visible="false">
            <p><%: SuccessMessage %></p>
        </asp:PlaceHolder>
        <dl>
            <dt>Contraseña:</dt>
            <dd>
                <asp:HyperLink NavigateUrl="/Account/ManagePassword" Text="[Cambiar]" Visible="false" ID="ChangePassword" runat="server" />
                <asp:HyperLink NavigateUrl="/Account/ManagePassword" Text="[Crear]" Visible="false" ID="CreatePassword" runat="server" />
            </dd>
            <dt>Número de teléfono:</dt>
            <% if (HasPhoneNumber) { %>
            <dd><asp:HyperLink NavigateUrl="/Account/AddPhoneNumber" runat="server" Text="[Agregar]" /></dd>
            <% } else { %>
            <dd>
                <asp:Label Text="" ID="PhoneNumber" runat="server" />
                <asp:Button ID="RemovePhoneButton" Text="Quitar" OnClick="RemovePhone_Click" runat="server" />
            </dd>
            <% } %>
            <dt>Autenticación en dos fases:</dt>
            <dd>
                <% if (TwoFactorEnabled) { %>
                Habilitado <asp:Button ID="TwoFactorDisableButton" Text="Deshabilitar" OnClick="TwoFactorDisable_Click" runat="server" />
                <% } else { %>
                Deshabilitado <asp:Button ID="TwoFactorEnableButton" Text="Habilitar" OnClick="TwoFactorEnable_Click" runat="server" />
                <% } %>
            </dd>
        </dl>
    </form>
</body>
</html>

<%@ Control Language="C#" Inherits="ProyectoCrudWS.Account.OpenAuthProviders" %>
<p>No hay servicios de autenticación externos configurados.</p>

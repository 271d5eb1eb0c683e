<%@ Page Language="C#" Inherits="ProyectoCrudWS.Account.Lockout" %>
<html>
<body>
    <h1>Bloqueado.</h1>
    <h2>Esta cuenta se ha bloqueado. Inténtelo de nuevo más tarde.</h2>
</body>
</html>

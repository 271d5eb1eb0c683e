<%@ WebService Language="C#" Class="ProyectoCrudWS.CrudWS.CrudWS" %>

<%@ WebService Language="C#" Class="HBWebService_GL.LORROVEXWebService" %>

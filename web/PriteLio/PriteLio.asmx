<%@ WebService Language="C#" Class="PriteLio.PriteLio" %>

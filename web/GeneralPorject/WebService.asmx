<%@ WebService Language="C#" Class="CityServer.GeneralPorject.WebService" %>

<%@ WebService Language="C#" Class="Hotline2GISInterface.Hotline2GisWebService" %>

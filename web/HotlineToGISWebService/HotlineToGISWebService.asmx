<%@ WebService Language="C#" Class="HotlineToGISWebService.HotlineToGISWebService" %>

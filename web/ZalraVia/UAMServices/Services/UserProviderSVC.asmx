<%@ WebService Language="C#" Class="ZalraVia.UAMServices.Services.UserProviderSVC" %>

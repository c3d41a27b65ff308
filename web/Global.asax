<%@ Application Language="C#" Inherits="ZalraVia.WebFx.EbpGlobal" %>

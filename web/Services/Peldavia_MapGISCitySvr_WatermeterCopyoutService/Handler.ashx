<%@ WebHandler Language="C#" Class="Peldavia.MapGISCitySvr.WatermeterCopyoutService.Handler" %>

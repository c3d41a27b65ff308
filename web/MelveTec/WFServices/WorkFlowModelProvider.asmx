<%@ WebService Language="C#" Class="MelveTec.WFServices.WorkFlowModelProvider" %>

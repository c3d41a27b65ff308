<%@ WebService Language="C#" Class="MelveTec.WFServices.WorkFlowQuery" %>

<%@ WebService Language="C#" Class="MelveTec.WFServices.WorkFlowEngine" %>

<%@ WebService Language="C#" Class="MelveTec.WFServices.WorkMethodCaller" %>

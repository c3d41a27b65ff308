<%@ WebHandler Language="C#" Class="MelveTec.WFServices.CaseBoxDoing" %>

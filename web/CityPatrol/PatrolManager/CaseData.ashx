<%@ WebHandler Language="C#" Class="CityPatrol.PatrolManager.CaseData" %>

<%@ WebHandler Language="C#" Class="CityPatrol.PatrolManager.PatrolSetData" %>

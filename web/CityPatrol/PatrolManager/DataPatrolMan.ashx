<%@ WebHandler Language="C#" Class="CityPatrol.PatrolManager.DataPatrolMan" %>

<%@ WebHandler Language="C#" Class="CityPatrol.OldPatrol.OldPatrolData" %>

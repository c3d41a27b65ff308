<%@ WebHandler Language="C#" Class="CityPatrol.PatrolManager.CivPatrolTaskReportOper" %>

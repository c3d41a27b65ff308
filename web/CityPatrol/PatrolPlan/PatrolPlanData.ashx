<%@ WebHandler Language="C#" Class="CityPatrol.PatrolPlan.PatrolPlanData" %>

<%@ WebHandler Language="C#" Class="CityPatrol.PatrolStatistic.PatrolStatisticData2" %>

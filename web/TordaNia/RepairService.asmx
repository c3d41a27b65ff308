<%@ WebService Language="C#" Class="TordaNia.RepairService" %>

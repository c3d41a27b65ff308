<%@ WebHandler Language="C#" Class="CityPatrol.UserManager.UserManagerData" %>

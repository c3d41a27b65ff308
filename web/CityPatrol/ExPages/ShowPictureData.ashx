<%@ WebHandler Language="C#" Class="CityPatrol.ExPages.ShowPictureData" %>

/*
 * Models a circle as a centre x, y and a radius, and lets it be copied, read from JSON and written
 * to JSON along with the spatial-reference fields handled by the base Geometry.
 */
using System;
using MapGIS.WMC;
using System.Json;

namespace CityServer.OMS.CaseManager
{
    public class Circle : Geometry
    {
        public double x, y, radius;

        public override Geometry Clone()
        {
            Circle g = new Circle();
            g.x = x; g.y = y; g.radius = radius;
            return g;
        }

        public override void readJson(System.Json.JsonObject jo)
        {
            // Each JSON value converts implicitly to double, and the spatial reference is read
            // after the three numbers.
            x = jo["x"]; y = jo["y"]; radius = jo["radius"];
            srFromJson(jo);
        }

        public override System.Json.JsonObject toJson()
        {
            JsonObject jo = new JsonObject();
            jo["x"] = x; jo["y"] = y; jo["radius"] = radius;
            srToJson(jo);
            return jo;
        }

        public override string Type
        {
            get { return CIRCLE; }
        }
    }
}

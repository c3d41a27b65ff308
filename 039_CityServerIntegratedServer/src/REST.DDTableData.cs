/*
 * Builds a fixed tree of monitoring points for water plants, booster pressure points, flowmeters,
 * water-level points and water-quality sampling sites. It fills each point with its latest reading
 * from the SCADA database and returns the tree as a JSON HTTP response. The layout, labels and
 * sensor IDs are hard-coded, and the alarm table and the latest readings for a fixed ID list are
 * read into two DataTables. Five nested loop passes look up every SensorData by ID, round its
 * value by its precision text and attach time, name and limits. Query and per-sensor failures are
 * swallowed, so the tree still goes out with the affected values unset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Services;
using System.Web.Script.Serialization;
using System.Data;

using System.ServiceModel;
using System.ServiceModel.Web;
using System.ServiceModel.Activation;

using System.Data.OracleClient;
using CityServer.Lawer;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using CityServer.WorkFlow;
using CityServer.AICares;
using CityServer.IntegratedServer.supportClasses;
using CityServer.IntegratedServer.GarteRel.supportClasses;

namespace CityServer.IntegratedServer
{
    public partial class REST : IREST
    {
        /// <summary>
        /// Takes no arguments and keeps nothing between calls. Each request rebuilds the whole
        /// tree, opens its own connections and serializes its own copy, so two requests never see
        /// each other's values. The work runs in three phases in strict order: build the layout,
        /// load the alarm table, then load the readings and fill. The fill phase depends on both
        /// earlier phases having already run.
        /// </summary>
        public System.ServiceModel.Channels.Message GetDDTableData()
        {
            // jcTable is the only object serialized at the end. All five of its branches are
            // assigned below before any reading is looked up, and the fill loops read each
            // branch's data list without a null check. A branch left unassigned would throw inside
            // the outer try, and that catch would stop every later branch from being filled while
            // the response still went out.
            DDTableData jcTable = new DDTableData();
            // The plant branch is a flat grid. Each StationData is one plant row, and each
            // SensorsData in its sensors list is one cell. A cell's data list holds one or more
            // sensors that belong to that cell.
            jcTable.factory = new WaterFactory();
            // These seven labels are the column headers of the plant grid: pressure, water level,
            // turbidity, residual chlorine, pH, flow rate and pump status. Every SensorsData.field
            // in the plant rows below repeats one of them character for character. Rows are not
            // padded to this list, so a plant lacking a column simply has fewer cells. Cell
            // position matches header position only for plants with all seven columns, and the
            // field text is the dependable key.
            jcTable.factory.fields = new List<string>() { "压力(MPa)", "水位(m)", "浊度(NTU)", "余氯(mg/L)", "pH值", "流速(m³/h)","开泵情况" };
            // A List keeps insertion order and Json.NET writes lists in that order, so the
            // sequence of Add calls below is the row order the response carries.
            jcTable.factory.data = new List<StationData>();
            // First plant: all seven columns are present and emergency is fixed at false. Every
            // SensorData starts with only sensorID and, for measured columns, a precision string.
            // lastValue, lastTime, sensorName, upperLimit and lowerLimit are set later, and only
            // if the readings table has a row for that ID; otherwise they stay unset.
            jcTable.factory.data.Add( new StationData
            {
                stationName = "虹桥水厂",
                emergency = false,
                sensors = new List<SensorsData>
                {
                    new SensorsData
                    {
                        // field ties this cell to a header above. style is a fixed text tag copied
                        // into the JSON: throughout the plant grid, measured columns carry 标签 and
                        // the pump column carries 泵. precision is text and the fill loops compare
                        // it as text. "2" rounds to two decimals and "0" to a whole number; any
                        // other value, including none, passes the database value through
                        // unchanged.
                        field = "压力(MPa)",
                        style = "标签",
                        unit = "MPa",
                        data = new List<SensorData>{ new SensorData { sensorID = 100101 , precision = "2" } }
                    },
                    new SensorsData
                    {
                        field = "水位(m)",
                        style = "标签",
                        unit = "m",
                        data = new List<SensorData>{ new SensorData { sensorID = 100102 , precision = "2" } }
                    },
                    new SensorsData
                    {
                        field = "浊度(NTU)",
                        style = "标签",
                        unit = "NTU",
                        data = new List<SensorData>{ new SensorData { sensorID = 100104 , precision = "2" } }
                    },
                    new SensorsData
                    {
                        field = "余氯(mg/L)",
                        style = "标签",
                        unit = "mg/L",
                        data = new List<SensorData>{ new SensorData { sensorID = 100103 , precision = "2" } }
                    },
                    new SensorsData
                    {
                        field = "pH值",
                        style = "标签",
                        unit = "",
                        data = new List<SensorData>{ new SensorData { sensorID = 100105 , precision = "2" } }
                    },
                    new SensorsData
                    {
                        field = "流速(m³/h)",
                        style = "标签",
                        unit = "m³/h",
                        data = new List<SensorData>{
                            new SensorData { sensorID = 100106 , precision = "0" },
                            new SensorData { sensorID = 100107 , precision = "0" }
                        }
                    },
                    new SensorsData
                    {
                        field = "开泵情况",
                        style = "泵",
                        unit = "",
                        data = new List<SensorData>{
                            new SensorData { sensorID = 100110 },
                            new SensorData { sensorID = 100111 },
                            new SensorData { sensorID = 100112 }
                        }
                    }
                }
            });

            // Second plant: emergency is a hard-coded true. Nothing in this method reads alarms or
            // readings to set or clear it, so the flag reaches the JSON exactly as written here,
            // whatever values are filled in later. Its pump cell holds four sensors, one more than
            // the first plant.
            jcTable.factory.data.Add(new StationData
            {
                stationName = "城北水厂",
                emergency = true,
                sensors = new List<SensorsData>
                {
                    new SensorsData
                    {
                        // As in every pH column of the plant grid, the pH cell in this row sets
                        // unit to an empty string. Its JSON unit is therefore an empty string,
                        // while the other columns carry their unit text.
                        field = "压力(MPa)",
                        style = "标签",
                        unit = "MPa",
                        data = new List<SensorData>{ new SensorData { sensorID = 100201 , precision = "2" } }
                    },
                    new SensorsData
                    {
                        field = "水位(m)",
                        style = "标签",
                        unit = "m",
                        data = new List<SensorData>{ new SensorData { sensorID = 100202 , precision = "2" } }
                    },
                    new SensorsData
                    {
                        field = "浊度(NTU)",
                        style = "标签",
                        unit = "NTU",
                        data = new List<SensorData>{ new SensorData { sensorID = 100204 , precision = "2" } }
                    },
                    new SensorsData
                    {
                        field = "余氯(mg/L)",
                        style = "标签",
                        unit = "mg/L",
                        data = new List<SensorData>{ new SensorData { sensorID = 100203 , precision = "2" } }
                    },
                    new SensorsData
                    {
                        field = "pH值",
                        style = "标签",
                        unit = "",
                        data = new List<SensorData>{ new SensorData { sensorID = 100205 , precision = "2" } }
                    },
                    new SensorsData
                    {
                        field = "流速(m³/h)",
                        style = "标签",
                        unit = "m³/h",
                        data = new List<SensorData>{
                            new SensorData { sensorID = 100206 , precision = "0" },
                            new SensorData { sensorID = 100207 , precision = "0" }
                        }
                    },
                    new SensorsData
                    {
                        field = "开泵情况",
                        style = "泵",
                        unit = "",
                        data = new List<SensorData>{
                            new SensorData { sensorID = 100210 },
                            new SensorData { sensorID = 100211 },
                            new SensorData { sensorID = 100212 },
                            new SensorData { sensorID = 100213 }
                        }
                    }
                }
            });

            // Third plant: all seven columns, emergency false and four pump sensors. The pump
            // SensorData entries carry no precision, so the fill loops send them to the branch
            // that copies the raw lastvalue text without any numeric conversion.
            jcTable.factory.data.Add(new StationData
            {
                stationName = "临城水厂",
                emergency = false,
                sensors = new List<SensorsData>
                {
                    new SensorsData
                    {
                        // Each measured cell holds exactly one sensor except flow, which holds
                        // two. Each flow sensor is rounded separately and gets its own lastValue,
                        // and no combined figure for the cell is computed in this method.
                        field = "压力(MPa)",
                        style = "标签",
                        unit = "MPa",
                        data = new List<SensorData>{ new SensorData { sensorID = 103701 , precision = "2" } }
                    },
                    new SensorsData
                    {
                        field = "水位(m)",
                        style = "标签",
                        unit = "m",
                        data = new List<SensorData>{ new SensorData { sensorID = 103702 , precision = "2" } }
                    },
                    new SensorsData
                    {
                        field = "浊度(NTU)",
                        style = "标签",
                        unit = "NTU",
                        data = new List<SensorData>{ new SensorData { sensorID = 103704 , precision = "2" } }
                    },
                    new SensorsData
                    {
                        field = "余氯(mg/L)",
                        style = "标签",
                        unit = "mg/L",
                        data = new List<SensorData>{ new SensorData { sensorID = 103703 , precision = "2" } }
                    },
                    new SensorsData
                    {
                        field = "pH值",
                        style = "标签",
                        unit = "",
                        data = new List<SensorData>{ new SensorData { sensorID = 103705 , precision = "2" } }
                    },
                    new SensorsData
                    {
                        field = "流速(m³/h)",
                        style = "标签",
                        unit = "m³/h",
                        data = new List<SensorData>{
                            new SensorData { sensorID = 103706 , precision = "0" },
                            new SensorData { sensorID = 103707 , precision = "0" }
                        }
                    },
                    new SensorsData
                    {
                        field = "开泵情况",
                        style = "泵",
                        unit = "",
                        data = new List<SensorData>{
                            new SensorData { sensorID = 103708 },
                            new SensorData { sensorID = 103709 },
                            new SensorData { sensorID = 113618 },
                            new SensorData { sensorID = 113619 }
                        }
                    }
                }
            });

            // Fourth plant: the same seven-column shape as the previous rows, emergency false,
            // four pump sensors.
            jcTable.factory.data.Add(new StationData
            {
                stationName = "岛北水厂",
                emergency = false,
                sensors = new List<SensorsData>
                {
                    new SensorsData
                    {
                        // Sensor IDs are plain ints and are matched later by numeric equality
                        // against the sensorid column of the readings query. An ID typed here must
                        // also appear in that query's IN list, or this cell will never receive a
                        // value.
                        field = "压力(MPa)",
                        style = "标签",
                        unit = "MPa",
                        data = new List<SensorData>{ new SensorData { sensorID = 113943 , precision = "2" } }
                    },
                    new SensorsData
                    {
                        field = "水位(m)",
                        style = "标签",
                        unit = "m",
                        data = new List<SensorData>{ new SensorData { sensorID = 113944 , precision = "2" } }
                    },
                    new SensorsData
                    {
                        field = "浊度(NTU)",
                        style = "标签",
                        unit = "NTU",
                        data = new List<SensorData>{ new SensorData { sensorID = 113946 , precision = "2" } }
                    },
                    new SensorsData
                    {
                        field = "余氯(mg/L)",
                        style = "标签",
                        unit = "mg/L",
                        data = new List<SensorData>{ new SensorData { sensorID = 113945 , precision = "2" } }
                    },
                    new SensorsData
                    {
                        field = "pH值",
                        style = "标签",
                        unit = "",
                        data = new List<SensorData>{ new SensorData { sensorID = 113947 , precision = "2" } }
                    },
                    new SensorsData
                    {
                        field = "流速(m³/h)",
                        style = "标签",
                        unit = "m³/h",
                        data = new List<SensorData>{
                            new SensorData { sensorID = 113948 , precision = "0" },
                            new SensorData { sensorID = 113950 , precision = "0" }
                        }
                    },
                    new SensorsData
                    {
                        field = "开泵情况",
                        style = "泵",
                        unit = "",
                        data = new List<SensorData>{
                            new SensorData { sensorID = 113952 },
                            new SensorData { sensorID = 113953 },
                            new SensorData { sensorID = 113954 },
                            new SensorData { sensorID = 113955 }
                        }
                    }
                }
            });

            // Fifth plant: all seven columns and emergency false. Its pump cell holds five
            // sensors, the most of any plant in the grid.
            jcTable.factory.data.Add(new StationData
            {
                stationName = "平阳浦水厂",
                emergency = false,
                sensors = new List<SensorsData>
                {
                    new SensorsData
                    {
                        // Worked example for a two-decimal cell: a stored lastvalue of 0.3456
                        // becomes Math.Round(0.3456, 2) = 0.35 and is stored as the text "0.35".
                        // The text follows the current thread culture, so a culture with a comma
                        // decimal separator would give "0,35".
                        field = "压力(MPa)",
                        style = "标签",
                        unit = "MPa",
                        data = new List<SensorData>{ new SensorData { sensorID = 100301 , precision = "2" } }
                    },
                    new SensorsData
                    {
                        field = "水位(m)",
                        style = "标签",
                        unit = "m",
                        data = new List<SensorData>{ new SensorData { sensorID = 100302 , precision = "2" } }
                    },
                    new SensorsData
                    {
                        field = "浊度(NTU)",
                        style = "标签",
                        unit = "NTU",
                        data = new List<SensorData>{ new SensorData { sensorID = 100304 , precision = "2" } }
                    },
                    new SensorsData
                    {
                        field = "余氯(mg/L)",
                        style = "标签",
                        unit = "mg/L",
                        data = new List<SensorData>{ new SensorData { sensorID = 100303 , precision = "2" } }
                    },
                    new SensorsData
                    {
                        field = "pH值",
                        style = "标签",
                        unit = "",
                        data = new List<SensorData>{ new SensorData { sensorID = 100305 , precision = "2" } }
                    },
                    new SensorsData
                    {
                        field = "流速(m³/h)",
                        style = "标签",
                        unit = "m³/h",
                        data = new List<SensorData>{
                            new SensorData { sensorID = 100306 , precision = "0" },
                            new SensorData { sensorID = 111429 , precision = "0" }
                        }
                    },
                    new SensorsData
                    {
                        field = "开泵情况",
                        style = "泵",
                        unit = "",
                        data = new List<SensorData>{
                            new SensorData { sensorID = 100310 },
                            new SensorData { sensorID = 100311 },
                            new SensorData { sensorID = 100312 },
                            new SensorData { sensorID = 100313 },
                            new SensorData { sensorID = 100315 }
                        }
                    }
                }
            });

            // Sixth plant: all seven columns, emergency false, four pump sensors.
            jcTable.factory.data.Add(new StationData
            {
                stationName = "岱山水厂",
                emergency = false,
                sensors = new List<SensorsData>
                {
                    new SensorsData
                    {
                        // Worked example for a whole-number flow cell: Math.Round uses
                        // round-half-to-even by default. A lastvalue of 1234.5 becomes 1234,
                        // 1235.5 becomes 1236, and 987.4 becomes 987; the result is then turned
                        // into text.
                        field = "压力(MPa)",
                        style = "标签",
                        unit = "MPa",
                        data = new List<SensorData>{ new SensorData { sensorID = 112791 , precision = "2" } }
                    },
                    new SensorsData
                    {
                        field = "水位(m)",
                        style = "标签",
                        unit = "m",
                        data = new List<SensorData>{ new SensorData { sensorID = 113973 , precision = "2" } }
                    },
                    new SensorsData
                    {
                        field = "浊度(NTU)",
                        style = "标签",
                        unit = "NTU",
                        data = new List<SensorData>{ new SensorData { sensorID = 112793, precision = "2" } }
                    },
                    new SensorsData
                    {
                        field = "余氯(mg/L)",
                        style = "标签",
                        unit = "mg/L",
                        data = new List<SensorData>{ new SensorData { sensorID = 112792, precision = "2" } }
                    },
                    new SensorsData
                    {
                        field = "pH值",
                        style = "标签",
                        unit = "",
                        data = new List<SensorData>{ new SensorData { sensorID = 113179 , precision = "2" } }
                    },
                    new SensorsData
                    {
                        field = "流速(m³/h)",
                        style = "标签",
                        unit = "m³/h",
                        data = new List<SensorData>{
                            new SensorData { sensorID = 112804 , precision = "0" },
                            new SensorData { sensorID = 113975 , precision = "0" }
                        }
                    },
                    new SensorsData
                    {
                        field = "开泵情况",
                        style = "泵",
                        unit = "",
                        data = new List<SensorData>{
                            new SensorData { sensorID = 112801 },
                            new SensorData { sensorID = 112802 },
                            new SensorData { sensorID = 112803 },
                            new SensorData { sensorID = 113971 }
                        }
                    }
                }
            });

            // Seventh plant: emergency true and only six columns, because it has no pH cell. From
            // the pH position onward, its cells sit one place earlier than the seven headers. It
            // has a single flow sensor and three pump sensors.
            jcTable.factory.data.Add(new StationData
            {
                stationName = "金塘水厂",
                emergency = true,
                sensors = new List<SensorsData>
                {
                    new SensorsData
                    {
                        // A column with one sensor still uses a one-element list. Every cell
                        // therefore has the same JSON shape, an array of sensor objects, even when
                        // there is only one sensor.
                        field = "压力(MPa)",
                        style = "标签",
                        unit = "MPa",
                        data = new List<SensorData>{ new SensorData { sensorID = 101002 , precision = "2" } }
                    },
                    new SensorsData
                    {
                        field = "水位(m)",
                        style = "标签",
                        unit = "m",
                        data = new List<SensorData>{ new SensorData { sensorID = 101001 , precision = "2" } }
                    },
                    new SensorsData
                    {
                        field = "浊度(NTU)",
                        style = "标签",
                        unit = "NTU",
                        data = new List<SensorData>{ new SensorData { sensorID = 101004 , precision = "2" } }
                    },
                    new SensorsData
                    {
                        field = "余氯(mg/L)",
                        style = "标签",
                        unit = "mg/L",
                        data = new List<SensorData>{ new SensorData { sensorID = 101003 , precision = "2" } }
                    },
                    new SensorsData
                    {
                        field = "流速(m³/h)",
                        style = "标签",
                        unit = "m³/h",
                        data = new List<SensorData>{ new SensorData { sensorID = 101006 , precision = "0" } }
                    },
                    new SensorsData
                    {
                        field = "开泵情况",
                        style = "泵",
                        unit = "",
                        data = new List<SensorData>{
                            new SensorData { sensorID = 101010 },
                            new SensorData { sensorID = 101011 },
                            new SensorData { sensorID = 101012 }
                        }
                    }
                }
            });

            // Eighth plant: emergency true and no pressure column. Its first cell is water level
            // and every cell sits one position earlier than its header. It keeps pH, one flow
            // sensor and three pump sensors.
            jcTable.factory.data.Add(new StationData
            {
                stationName = "普陀山水厂",
                emergency = true,
                sensors = new List<SensorsData>
                {
                    new SensorsData
                    {
                        field = "水位(m)",
                        style = "标签",
                        unit = "m",
                        data = new List<SensorData>{ new SensorData { sensorID = 112208 , precision = "2" } }
                    },
                    new SensorsData
                    {
                        field = "浊度(NTU)",
                        style = "标签",
                        unit = "NTU",
                        data = new List<SensorData>{ new SensorData { sensorID = 113977 , precision = "2" } }
                    },
                    new SensorsData
                    {
                        field = "余氯(mg/L)",
                        style = "标签",
                        unit = "mg/L",
                        data = new List<SensorData>{ new SensorData { sensorID = 113976 , precision = "2" } }
                    },
                    new SensorsData
                    {
                        field = "pH值",
                        style = "标签",
                        unit = "",
                        data = new List<SensorData>{ new SensorData { sensorID = 113978 , precision = "2" } }
                    },
                    new SensorsData
                    {
                        field = "流速(m³/h)",
                        style = "标签",
                        unit = "m³/h",
                        data = new List<SensorData>{ new SensorData { sensorID = 113979 , precision = "0" } }
                    },
                    new SensorsData
                    {
                        field = "开泵情况",
                        style = "泵",
                        unit = "",
                        data = new List<SensorData>{
                            new SensorData { sensorID = 115104 },
                            new SensorData { sensorID = 115105 },
                            new SensorData { sensorID = 115106 }
                        }
                    }
                }
            });

            // Ninth plant: emergency true, with neither pressure nor pH. That leaves five cells:
            // level, turbidity, chlorine, one flow sensor and two pump sensors.
            jcTable.factory.data.Add(new StationData
            {
                stationName = "南洞水厂",
                emergency = true,
                sensors = new List<SensorsData>
                {
                    new SensorsData
                    {
                        field = "水位(m)",
                        style = "标签",
                        unit = "m",
                        data = new List<SensorData>{ new SensorData { sensorID = 115098 , precision = "2" } }
                    },
                    new SensorsData
                    {
                        field = "浊度(NTU)",
                        style = "标签",
                        unit = "NTU",
                        data = new List<SensorData>{ new SensorData { sensorID = 111639 , precision = "2" } }
                    },
                    new SensorsData
                    {
                        field = "余氯(mg/L)",
                        style = "标签",
                        unit = "mg/L",
                        data = new List<SensorData>{ new SensorData { sensorID = 115097 , precision = "2" } }
                    },
                    new SensorsData
                    {
                        field = "流速(m³/h)",
                        style = "标签",
                        unit = "m³/h",
                        data = new List<SensorData>{ new SensorData { sensorID = 113183 , precision = "0" } }
                    },
                    new SensorsData
                    {
                        field = "开泵情况",
                        style = "泵",
                        unit = "",
                        data = new List<SensorData>{
                            new SensorData { sensorID = 115099 },
                            new SensorData { sensorID = 115100 }
                        }
                    }
                }
            });

            // Last plant row: emergency true and only two cells, turbidity and a single flow
            // sensor, with no pump cell at all. It is the shortest row in the grid.
            jcTable.factory.data.Add(new StationData
            {
                stationName = "展茅水厂",
                emergency = true,
                sensors = new List<SensorsData>
                {
                    new SensorsData
                    {
                        field = "浊度(NTU)",
                        style = "标签",
                        unit = "NTU",
                        data = new List<SensorData>{ new SensorData { sensorID = 102101 , precision = "2" } }
                    },
                    new SensorsData
                    {
                        field = "流速(m³/h)",
                        style = "标签",
                        unit = "m³/h",
                        data = new List<SensorData>{ new SensorData { sensorID = 115287 , precision = "0" } }
                    }
                }
            });

            // The booster branch is grouped rather than flat. PipePressureArea holds region
            // headers, and each PipePressureStation is one region whose data is a list of groups.
            // Each group is a small table with its own header list and station rows. Every station
            // in this branch has one pressure cell with one sensor.
            jcTable.booster = new PipePressureArea();
            // Six region headers. The region entries below are added in this same order, each with
            // one of these texts as its field.
            jcTable.booster.fields = new List<string>() { "定海", "普陀", "临城", "岛北", "金塘", "岱山" };
            jcTable.booster.data = new List<PipePressureStation>();
            // First region: two groups, of four and three stations. Splitting a region into groups
            // only changes the JSON nesting; every station is still filled by the same ID lookup.
            jcTable.booster.data.Add( new PipePressureStation {
                field = "定海",
                data = new List<PipePressureData>() {
                    new PipePressureData {
                        // The group header is the single column 压力 (pressure), and each station's
                        // one cell uses that same text as its field. This differs from the 压力(MPa)
                        // header of the plant grid; here the unit is carried separately as MPa.
                        fields = new List<string>() { "压力" },
                        data = new List<StationData>() {
                            new StationData {
                                // stationName here is the location label of one pressure point.
                                // Its single sensor has two-decimal precision, so after filling, a
                                // raw 0.2843 reads "0.28".
                                stationName = "新桥路",
                                sensors = new List<SensorsData>() {
                                    new SensorsData {
                                        field = "压力",
                                        style = "标签",
                                        unit = "MPa",
                                        data = new List<SensorData>() {
                                            new SensorData {
                                                sensorID = 101201,
                                                precision = "2"
                                            }
                                        }
                                    }
                                }
                            },
                            new StationData {
                                stationName = "解放路",
                                sensors = new List<SensorsData>() {
                                    new SensorsData {
                                        field = "压力",
                                        style = "标签",
                                        unit = "MPa",
                                        data = new List<SensorData>() {
                                            new SensorData {
                                                sensorID = 100701,
                                                precision = "2"
                                            }
                                        }
                                    }
                                }
                            },
                            new StationData {
                                stationName = "昌国路",
                                sensors = new List<SensorsData>() {
                                    new SensorsData {
                                        field = "压力",
                                        style = "标签",
                                        unit = "MPa",
                                        data = new List<SensorData>() {
                                            new SensorData {
                                                sensorID = 100801,
                                                precision = "2"
                                            }
                                        }
                                    }
                                }
                            },
                            new StationData {
                                stationName = "甬东",
                                sensors = new List<SensorsData>() {
                                    new SensorsData {
                                        field = "压力",
                                        style = "标签",
                                        unit = "MPa",
                                        data = new List<SensorData>() {
                                            new SensorData {
                                                sensorID = 101101,
                                                precision = "2"
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    },
                    new PipePressureData {
                        fields = new List<string>() { "压力" },
                        data = new List<StationData>() {
                            new StationData {
                                stationName = "环城南路",
                                sensors = new List<SensorsData>() {
                                    new SensorsData {
                                        field = "压力",
                                        style = "标签",
                                        unit = "MPa",
                                        data = new List<SensorData>() {
                                            new SensorData {
                                                sensorID = 100601,
                                                precision = "2"
                                            }
                                        }
                                    }
                                }
                            },
                            new StationData {
                                stationName = "海院",
                                sensors = new List<SensorsData>() {
                                    new SensorsData {
                                        field = "压力",
                                        style = "标签",
                                        unit = "MPa",
                                        data = new List<SensorData>() {
                                            new SensorData {
                                                sensorID = 100901,
                                                precision = "2"
                                            }
                                        }
                                    }
                                }
                            },
                            new StationData {
                                stationName = "兴舟大道",
                                sensors = new List<SensorsData>() {
                                    new SensorsData {
                                        field = "压力",
                                        style = "标签",
                                        unit = "MPa",
                                        data = new List<SensorData>() {
                                            new SensorData {
                                                sensorID = 101401,
                                                precision = "2"
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            });
            // Second region: two groups again, of four and then three stations, each with one
            // two-decimal pressure sensor. Its later stations use the spread-out initializer
            // layout, which builds the same objects as the one-line form.
            jcTable.booster.data.Add(new PipePressureStation
            {
                field = "普陀",
                data = new List<PipePressureData>() {
                    new PipePressureData {
                        fields = new List<string>() { "压力" },
                        data = new List<StationData>() {
                            new StationData {
                                stationName = "东港",
                                sensors = new List<SensorsData>() {
                                    new SensorsData {
                                        field = "压力",
                                        style = "标签",
                                        unit = "MPa",
                                        data = new List<SensorData>() {
                                            new SensorData { sensorID = 102001 , precision = "2" }
                                        }
                                    }
                                }
                            },
                            new StationData {
                                stationName = "兴建路",
                                sensors = new List<SensorsData>() {
                                    new SensorsData {
                                        field = "压力",
                                        style = "标签",
                                        unit = "MPa",
                                        data = new List<SensorData>() {
                                            new SensorData { sensorID = 101701 , precision = "2" }
                                        }
                                    }
                                }
                            },
                            new StationData {
                                stationName = "东海路",
                                sensors = new List<SensorsData>() {
                                    new SensorsData {
                                        field = "压力",
                                        style = "标签",
                                        unit = "MPa",
                                        data = new List<SensorData>() {
                                            new SensorData { sensorID = 101801 , precision = "2" }
                                        }
                                    }
                                }
                            },
                            new StationData {
                                stationName = "滨港路",
                                sensors = new List<SensorsData>() {
                                    new SensorsData {
                                        field = "压力",
                                        style = "标签",
                                        unit = "MPa",
                                        data = new List<SensorData>() {
                                            new SensorData { sensorID = 101901 , precision = "2" }
                                        }
                                    }
                                }
                            }
                        }
                    },
                    new PipePressureData {
                        fields = new List<string>() { "压力" },
                        data = new List<StationData>() {
                            new StationData {
                                stationName = "勾山",
                                sensors = new List<SensorsData>() {
                                    new SensorsData {
                                        field = "压力",
                                        style = "标签",
                                        unit = "MPa",
                                        data = new List<SensorData>() {
                                            new SensorData {
                                                sensorID = 111506,
                                                precision = "2"
                                            }
                                        }
                                    }
                                }
                            },
                            new StationData {
                                stationName = "龙沙",
                                sensors = new List<SensorsData>() {
                                    new SensorsData {
                                        field = "压力",
                                        style = "标签",
                                        unit = "MPa",
                                        data = new List<SensorData>() {
                                            new SensorData {
                                                sensorID = 111638,
                                                precision = "2"
                                            }
                                        }
                                    }
                                }
                            },
                            new StationData {
                                stationName = "银云山庄",
                                sensors = new List<SensorsData>() {
                                    new SensorsData {
                                        field = "压力",
                                        style = "标签",
                                        unit = "MPa",
                                        data = new List<SensorData>() {
                                            new SensorData {
                                                sensorID = 102601,
                                                precision = "2"
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            });
            // Third region: a single group of four stations.
            jcTable.booster.data.Add(new PipePressureStation
            {
                field = "临城",
                data = new List<PipePressureData>() {
                    new PipePressureData
                    {
                        fields = new List<string>() { "压力" },
                        data = new List<StationData>() {
                            new StationData {
                                stationName = "临城街",
                                sensors = new List<SensorsData>() {
                                    new SensorsData {
                                        field = "压力",
                                        style = "标签",
                                        unit = "MPa",
                                        data = new List<SensorData>() {
                                            new SensorData {
                                                sensorID = 110297,
                                                precision = "2"
                                            }
                                        }
                                    }
                                }
                            },
                            new StationData {
                                stationName = "龙文",
                                sensors = new List<SensorsData>() {
                                    new SensorsData {
                                        field = "压力",
                                        style = "标签",
                                        unit = "MPa",
                                        data = new List<SensorData>() {
                                            new SensorData {
                                                sensorID = 102301,
                                                precision = "2"
                                            }
                                        }
                                    }
                                }
                            },
                            new StationData {
                                stationName = "海氏",
                                sensors = new List<SensorsData>() {
                                    new SensorsData {
                                        field = "压力",
                                        style = "标签",
                                        unit = "MPa",
                                        data = new List<SensorData>() {
                                            new SensorData {
                                                sensorID = 115101,
                                                precision = "2"
                                            }
                                        }
                                    }
                                }
                            },
                            new StationData {
                                stationName = "岙山",
                                sensors = new List<SensorsData>() {
                                    new SensorsData {
                                        field = "压力",
                                        style = "标签",
                                        unit = "MPa",
                                        data = new List<SensorData>() {
                                            new SensorData {
                                                sensorID = 112749,
                                                precision = "2"
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            });
            // Fourth region: one group of two stations.
            jcTable.booster.data.Add(new PipePressureStation { 
                field = "岛北",
                data = new List<PipePressureData>() {
                    new PipePressureData
                    {
                        fields = new List<string>() { "压力" },
                        data = new List<StationData>() {
                            new StationData {
                                stationName = "白泉",
                                sensors = new List<SensorsData>() {
                                    new SensorsData {
                                        field = "压力",
                                        style = "标签",
                                        unit = "MPa",
                                        data = new List<SensorData>() {
                                            new SensorData {
                                                sensorID = 101301,
                                                precision = "2"
                                            }
                                        }
                                    }
                                }
                            },
                            new StationData {
                                stationName = "岑港",
                                sensors = new List<SensorsData>() {
                                    new SensorsData {
                                        field = "压力",
                                        style = "标签",
                                        unit = "MPa",
                                        data = new List<SensorData>() {
                                            new SensorData {
                                                sensorID = 112737,
                                                precision = "2"
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            });
            // Fifth region: one group of two stations.
            jcTable.booster.data.Add(new PipePressureStation
            {
                field = "金塘",
                data = new List<PipePressureData>() {
                    new PipePressureData
                    {
                        fields = new List<string>() { "压力" },
                        data = new List<StationData>() {
                            new StationData {
                                stationName = "大丰",
                                sensors = new List<SensorsData>() {
                                    new SensorsData {
                                        field = "压力",
                                        style = "标签",
                                        unit = "MPa",
                                        data = new List<SensorData>() {
                                            new SensorData {
                                                sensorID = 102504,
                                                precision = "2"
                                            }
                                        }
                                    }
                                }
                            },
                            new StationData {
                                stationName = "沥港",
                                sensors = new List<SensorsData>() {
                                    new SensorsData {
                                        field = "压力",
                                        style = "标签",
                                        unit = "MPa",
                                        data = new List<SensorData>() {
                                            new SensorData {
                                                sensorID = 102901,
                                                precision = "2"
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            });
            // Sixth and last region: one group of two stations. After it, the booster region list
            // has six entries, matching the six headers.
            jcTable.booster.data.Add(new PipePressureStation
            {
                field = "岱山",
                data = new List<PipePressureData>() {
                    new PipePressureData{
                        fields = new List<string>() { "压力" },
                        data = new List<StationData>() {
                            new StationData {
                                stationName = "小毛饭店",
                                sensors = new List<SensorsData>() {
                                    new SensorsData {
                                        field = "压力",
                                        style = "标签",
                                        unit = "MPa",
                                        data = new List<SensorData>() {
                                            new SensorData {
                                                sensorID = 105001,
                                                precision = "2"
                                            }
                                        }
                                    }
                                }
                            },
                            new StationData {
                                stationName = "小浦门",
                                sensors = new List<SensorsData>() {
                                    new SensorsData {
                                        field = "压力",
                                        style = "标签",
                                        unit = "MPa",
                                        data = new List<SensorData>() {
                                            new SensorData {
                                                sensorID = 105101,
                                                precision = "2"
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            });

            // The flowmeter branch uses the same region, group and station nesting as the booster
            // branch. Its cells are flow cells whose sensors use zero-decimal precision and the
            // unit m³/h.
            jcTable.flowmeter = new FlowmeterArea();
            // Four region headers, in an order that differs from the booster header list. Each
            // area keeps its own order, and the region entries below follow this one.
            jcTable.flowmeter.fields = new List<string>() { "定海", "临城", "普陀", "岛北" };
            jcTable.flowmeter.data = new List<FlowmeterStation>();
            // First region: two groups of two stations each.
            jcTable.flowmeter.data.Add(new FlowmeterStation
            {
                field = "定海",
                data = new List<FlowmeterData>
                {
                    new FlowmeterData { fields = new List<string>() { "流速" }, data = new List<StationData> {
                        new StationData {
                            // A station may hold two flow sensors in its single cell. Each is
                            // looked up and rounded on its own; this method never adds or averages
                            // them.
                            stationName = "十六门",
                            sensors = new List<SensorsData>() {
                                new SensorsData {
                                    field = "流速",
                                    style = "标签",
                                    unit = "m³/h",
                                    data = new List<SensorData>() {
                                        new SensorData {
                                            sensorID = 110254,
                                            precision = "0"
                                        },new SensorData {
                                            sensorID = 111427,
                                            precision = "0"
                                        }
                                    }
                                }
                            }
                        },
                        new StationData {
                            stationName = "东湾泵站",
                            sensors = new List<SensorsData>() {
                                new SensorsData {
                                    field = "流速",
                                    style = "标签",
                                    unit = "m³/h",
                                    data = new List<SensorData>() {
                                        new SensorData {
                                            sensorID = 110244,
                                            precision = "0"
                                        }
                                    }
                                }
                            }
                        }
                    }},
                    new FlowmeterData { fields = new List<string>() { "流速" }, data = new List<StationData> {
                        new StationData {
                            stationName = "中海粮油",
                            sensors = new List<SensorsData>() {
                                new SensorsData {
                                    field = "流速",
                                    style = "标签",
                                    unit = "m³/h",
                                    data = new List<SensorData>() {
                                        new SensorData {
                                            sensorID = 115123,
                                            precision = "0"
                                        }
                                    }
                                }
                            }
                        },
                        new StationData {
                            stationName = "小山干",
                            sensors = new List<SensorsData>() {
                                new SensorsData {
                                    field = "流速",
                                    style = "标签",
                                    unit = "m³/h",
                                    data = new List<SensorData>() {
                                        new SensorData {
                                            sensorID = 110264,
                                            precision = "0"
                                        }
                                    }
                                }
                            }
                        }
                    }}
                }
            });
            // Second region: two groups of two stations. In the first group, each station holds
            // two flow sensors.
            jcTable.flowmeter.data.Add(new FlowmeterStation
            {
                field = "临城",
                data = new List<FlowmeterData>
                {
                    new FlowmeterData { fields = new List<string>() { "流速" }, data = new List<StationData> {
                        new StationData {
                            stationName = "荷花村",
                            sensors = new List<SensorsData>() {
                                new SensorsData {
                                    field = "流速",
                                    style = "标签",
                                    unit = "m³/h",
                                    data = new List<SensorData>() {
                                        new SensorData {
                                            sensorID = 111744,
                                            precision = "0"
                                        },new SensorData {
                                            sensorID = 111982,
                                            precision = "0"
                                        }
                                    }
                                }
                            }
                        },
                        new StationData {
                            stationName = "浙江大学",
                            sensors = new List<SensorsData>() {
                                new SensorsData {
                                    field = "流速",
                                    style = "标签",
                                    unit = "m³/h",
                                    data = new List<SensorData>() {
                                        new SensorData {
                                            sensorID = 113967,
                                            precision = "0"
                                        },new SensorData {
                                            sensorID = 113969,
                                            precision = "0"
                                        }
                                    }
                                }
                            }
                        }
                    }},
                    new FlowmeterData { fields = new List<string>() { "流速" }, data = new List<StationData> {
                        new StationData {
                            stationName = "海运学院",
                            sensors = new List<SensorsData>() {
                                new SensorsData {
                                    field = "流速",
                                    style = "标签",
                                    unit = "m³/h",
                                    data = new List<SensorData>() {
                                        new SensorData {
                                            sensorID = 101501,
                                            precision = "0"
                                        }
                                    }
                                }
                            }
                        },
                        new StationData {
                            stationName = "海氏集团",
                            sensors = new List<SensorsData>() {
                                new SensorsData {
                                    field = "流速",
                                    style = "标签",
                                    unit = "m³/h",
                                    data = new List<SensorData>() {
                                        new SensorData {
                                            sensorID = 115102,
                                            precision = "0"
                                        }
                                    }
                                }
                            }
                        }
                    }}
                }
            });
            // Third region: one group of two stations, each with one flow sensor.
            jcTable.flowmeter.data.Add(new FlowmeterStation
            {
                field = "普陀",
                data = new List<FlowmeterData>
                {
                    new FlowmeterData { fields = new List<string>() { "流速" }, data = new List<StationData> {
                        new StationData {
                            stationName = "东港泵站",
                            sensors = new List<SensorsData>() {
                                new SensorsData {
                                    field = "流速",
                                    style = "标签",
                                    unit = "m³/h",
                                    data = new List<SensorData>() {
                                        new SensorData {
                                            sensorID = 113638,
                                            precision = "0"
                                        }
                                    }
                                }
                            }
                        },
                        new StationData {
                            stationName = "观音大桥",
                            sensors = new List<SensorsData>() {
                                new SensorsData {
                                    field = "流速",
                                    style = "标签",
                                    unit = "m³/h",
                                    data = new List<SensorData>() {
                                        new SensorData {
                                            sensorID = 115292,
                                            precision = "0"
                                        }
                                    }
                                }
                            }
                        }
                    }}
                }
            });
            // Fourth region: one group holding a single station, so a group can be as small as one
            // row.
            jcTable.flowmeter.data.Add(new FlowmeterStation
            {
                field = "岛北",
                data = new List<FlowmeterData>
                {
                    new FlowmeterData { fields = new List<string>() { "流速" }, data = new List<StationData> {
                        new StationData {
                            stationName = "沙峧村",
                            sensors = new List<SensorsData>() {
                                new SensorsData {
                                    field = "流速",
                                    style = "标签",
                                    unit = "m³/h",
                                    data = new List<SensorData>() {
                                        new SensorData {
                                            sensorID = 113197,
                                            precision = "0"
                                        }
                                    }
                                }
                            }
                        }
                    }}
                }
            });

            // The water-level branch uses the same nesting, with one catch-all region whose header
            // says the points are not divided by region. That region holds a single group of two
            // level points.
            jcTable.waterlevel = new HighWaterArea();
            jcTable.waterlevel.fields = new List<string>() { "不分区域" };
            jcTable.waterlevel.data = new List<HighWaterStation>();
            jcTable.waterlevel.data.Add(new HighWaterStation
            {
                field = "不分区域",
                data = new List<HighWaterData> {
                    new HighWaterData { fields = new List<string>() { "水位" }, data = new List<StationData> {
                        new StationData {
                            // Level points use two-decimal precision and the unit m, matching the
                            // level column of the plant grid.
                            stationName = "东港水位",
                            sensors = new List<SensorsData>() {
                                new SensorsData {
                                    field = "水位",
                                    style = "标签",
                                    unit = "m",
                                    data = new List<SensorData>() {
                                        new SensorData {
                                            sensorID = 102801,
                                            precision = "2"
                                        }
                                    }
                                }
                            }
                        },
                        new StationData {
                            stationName = "缪山水位",
                            sensors = new List<SensorsData>() {
                                new SensorsData {
                                    field = "水位",
                                    style = "标签",
                                    unit = "m",
                                    data = new List<SensorData>() {
                                        new SensorData {
                                            sensorID = 102701,
                                            precision = "2"
                                        }
                                    }
                                }
                            }
                        }
                    } }
                }
            });

            // The water-quality branch is transposed compared with the other branches. Inside each
            // group, each StationData row is a measured quantity (turbidity, residual chlorine or
            // pH) named in stationName. Each SensorsData cell is a sampling site, and its field
            // repeats one of the group's site headers.
            jcTable.waterquality = new WaterSampleQualityArea();
            // Three region headers. Each region's single group uses its list of sampling sites as
            // the group header.
            jcTable.waterquality.fields = new List<string>() { "定海", "临城", "普陀" };
            jcTable.waterquality.data = new List<WaterSampleQualityStation>();
            // First region: three sites. The turbidity and chlorine rows have a cell for every
            // site.
            jcTable.waterquality.data.Add(new WaterSampleQualityStation
            {
                field = "定海",
                data = new List<WaterSampleQualityData> {
                    new WaterSampleQualityData { fields = new List<string>() { "解放路", "香荷园", "文化路" }, data = new List<StationData> {
                        new StationData {
                            // stationName reuses a plant-grid header text, unit included, because
                            // here the row itself names the quantity.
                            stationName = "浊度(NTU)",
                            sensors = new List<SensorsData>{
                                new SensorsData {
                                    // unit is empty for every water-quality cell; the unit only
                                    // shows through the row's stationName text.
                                    field = "解放路",
                                    style = "标签",
                                    unit = "",
                                    data = new List<SensorData>() {
                                        new SensorData {
                                            sensorID = 100704,
                                            precision = "2"
                                        }
                                    }
                                },
                                new SensorsData {
                                    field = "香荷园",
                                    style = "标签",
                                    unit = "",
                                    data = new List<SensorData>() {
                                        new SensorData {
                                            sensorID = 103904,
                                            precision = "2"
                                        }
                                    }
                                },
                                new SensorsData {
                                    field = "文化路",
                                    style = "标签",
                                    unit = "",
                                    data = new List<SensorData>() {
                                        new SensorData {
                                            sensorID = 103804,
                                            precision = "2"
                                        }
                                    }
                                }
                            }
                        },
                        new StationData {
                            stationName = "余氯(mg/L)",
                            sensors = new List<SensorsData>{
                                new SensorsData {
                                    field = "解放路",
                                    style = "标签",
                                    unit = "",
                                    data = new List<SensorData>() {
                                        new SensorData {
                                            sensorID = 100705,
                                            precision = "2"
                                        }
                                    }
                                },
                                new SensorsData {
                                    field = "香荷园",
                                    style = "标签",
                                    unit = "",
                                    data = new List<SensorData>() {
                                        new SensorData {
                                            sensorID = 103905,
                                            precision = "2"
                                        }
                                    }
                                },
                                new SensorsData {
                                    field = "文化路",
                                    style = "标签",
                                    unit = "",
                                    data = new List<SensorData>() {
                                        new SensorData {
                                            sensorID = 103805,
                                            precision = "2"
                                        }
                                    }
                                }
                            }
                        },
                        new StationData {
                            stationName = "pH值",
                            sensors = new List<SensorsData>{
                                new SensorsData {
                                    // The pH row in this region has one cell only, for the first
                                    // site. The other two sites get no pH entry at all, so a row
                                    // can be shorter than its group's header list.
                                    field = "解放路",
                                    style = "标签",
                                    unit = "",
                                    data = new List<SensorData>() {
                                        new SensorData {
                                            sensorID = 100706,
                                            precision = "2"
                                        }
                                    }
                                }
                            }
                        }
                    } }
                }
            });
            // Second region: two sites, and all three quantity rows have a cell for both.
            jcTable.waterquality.data.Add(new WaterSampleQualityStation {
                field = "临城",
                data = new List<WaterSampleQualityData> {
                    new WaterSampleQualityData { fields = new List<string>() { "未来城", "海洲华府" }, data = new List<StationData> {
                        new StationData {
                            stationName = "浊度(NTU)",
                            sensors = new List<SensorsData>{
                                new SensorsData {
                                    field = "未来城",
                                    style = "标签",
                                    unit = "",
                                    data = new List<SensorData>() {
                                        new SensorData {
                                            sensorID = 112007,
                                            precision = "2"
                                        }
                                    }
                                },
                                new SensorsData {
                                    field = "海洲华府",
                                    style = "标签",
                                    unit = "",
                                    data = new List<SensorData>() {
                                        new SensorData {
                                            sensorID = 112010,
                                            precision = "2"
                                        }
                                    }
                                }
                            }
                        },
                        new StationData {
                            stationName = "余氯(mg/L)",
                            sensors = new List<SensorsData>{
                                new SensorsData {
                                    field = "未来城",
                                    style = "标签",
                                    unit = "",
                                    data = new List<SensorData>() {
                                        new SensorData {
                                            sensorID = 112008,
                                            precision = "2"
                                        }
                                    }
                                },
                                new SensorsData {
                                    field = "海洲华府",
                                    style = "标签",
                                    unit = "",
                                    data = new List<SensorData>() {
                                        new SensorData {
                                            sensorID = 112011,
                                            precision = "2"
                                        }
                                    }
                                }
                            }
                        },
                        new StationData {
                            stationName = "pH值",
                            sensors = new List<SensorsData>{
                                new SensorsData {
                                    field = "未来城",
                                    style = "标签",
                                    unit = "",
                                    data = new List<SensorData>() {
                                        new SensorData {
                                            sensorID = 112009,
                                            precision = "2"
                                        }
                                    }
                                },
                                new SensorsData {
                                    field = "海洲华府",
                                    style = "标签",
                                    unit = "",
                                    data = new List<SensorData>() {
                                        new SensorData {
                                            sensorID = 112012,
                                            precision = "2"
                                        }
                                    }
                                }
                            }
                        }
                    } }
                }
            });
            // Third region: three sites, with full turbidity and chlorine rows.
            jcTable.waterquality.data.Add(new WaterSampleQualityStation
            {
                field = "普陀",
                data = new List<WaterSampleQualityData> {
                    new WaterSampleQualityData { fields = new List<string>() { "东海路", "东港", "龙沙" }, data = new List<StationData> {
                        new StationData {
                            stationName = "浊度(NTU)",
                            sensors = new List<SensorsData>{
                                new SensorsData {
                                    field = "东海路",
                                    style = "标签",
                                    unit = "",
                                    data = new List<SensorData>() {
                                        new SensorData {
                                            sensorID = 101804,
                                            precision = "2"
                                        }
                                    }
                                },
                                new SensorsData {
                                    field = "东港",
                                    style = "标签",
                                    unit = "",
                                    data = new List<SensorData>() {
                                        new SensorData {
                                            sensorID = 102004,
                                            precision = "2"
                                        }
                                    }
                                },
                                new SensorsData {
                                    field = "龙沙",
                                    style = "标签",
                                    unit = "",
                                    data = new List<SensorData>() {
                                        new SensorData {
                                            sensorID = 111637,
                                            precision = "2"
                                        }
                                    }
                                }
                            }
                        },
                        new StationData {
                            stationName = "余氯(mg/L)",
                            sensors = new List<SensorsData>{
                                new SensorsData {
                                    field = "东海路",
                                    style = "标签",
                                    unit = "",
                                    data = new List<SensorData>() {
                                        new SensorData {
                                            sensorID = 101805,
                                            precision = "2"
                                        }
                                    }
                                },
                                new SensorsData {
                                    field = "东港",
                                    style = "标签",
                                    unit = "",
                                    data = new List<SensorData>() {
                                        new SensorData {
                                            sensorID = 102005,
                                            precision = "2"
                                        }
                                    }
                                },
                                new SensorsData {
                                    field = "龙沙",
                                    style = "标签",
                                    unit = "",
                                    data = new List<SensorData>() {
                                        new SensorData {
                                            sensorID = 113760,
                                            precision = "2"
                                        }
                                    }
                                }
                            }
                        },
                        new StationData {
                            stationName = "pH值",
                            sensors = new List<SensorsData>{
                                new SensorsData {
                                    // As in the first region, the pH row here covers only the
                                    // first site of the three.
                                    field = "东海路",
                                    style = "标签",
                                    unit = "",
                                    data = new List<SensorData>() {
                                        new SensorData {
                                            sensorID = 101806,
                                            precision = "2"
                                        }
                                    }
                                }
                            }
                        }
                    } }
                }
            });

            // dt holds the whole alarm table and is read by every GetUpperLimit/GetLowerLimit call
            // in the fill loops. It is created outside the try, so if the alarm query fails it
            // stays an empty, non-null table, and those calls still receive a table to search.
            DataTable dt = new DataTable();
            // A failure in this step is tolerated on its own. The readings step below runs whether
            // or not the alarm table loaded.
            try
            {
                // Every row and column of AlarmInfo is loaded once, up front, so the limit lookups
                // in the fill loops search memory instead of issuing one query per sensor. The
                // query has no filter, so the table's size follows the whole alarm table, not this
                // tree.
                string strcmd = "select * from AlarmInfo";
                // Both queries in this method use the SCADA connection string, each on its own
                // connection, disposed by its using block before the next step.
                using (System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(CityServer.Lawer.ConnectionStringManager.SCADAConnectionString))
                {
                    // The connection has to be open before the command runs. Leaving the using
                    // block closes it even when Fill throws.
                    conn.Open();
                    using (System.Data.SqlClient.SqlCommand mycmd = conn.CreateCommand())
                    {
                        mycmd.CommandText = strcmd;
                        using (System.Data.SqlClient.SqlDataAdapter sda = new System.Data.SqlClient.SqlDataAdapter(mycmd))
                        {
                            // Fill runs on the already open connection and adds one DataRow per
                            // AlarmInfo row, with columns named after the result set.
                            sda.Fill(dt);
                        }
                    }
                }
            }
            catch { } //此异常失败后面的逻辑还可继续进行

            // This outer try guards the readings query and all five fill passes together. A
            // failure in the connection, the column checks or the query skips every fill, and the
            // tree is returned with its layout and IDs only.
            try
            {
                // The IN list is the set of IDs whose readings are fetched. The comma join on
                // t1.SensorID = t2.id keeps only readings that also have a Sensor row, and it
                // yields sensorid, lastvalue, lasttime and the sensor name. An ID added to the
                // tree above must be added here too, because the fill passes only ever see rows
                // returned by this query. The text ends with the join condition, so the optional
                // filters built below can follow with a leading and.
                string strcmd = @"select t1.sensorid, t1.lastvalue, t1.lasttime, t2.name from SensorRealTime t1, Sensor t2 where t1.SensorID in(
                                    100101,100201,103701,113943,100301,112791,101002,
                                    100102,100104,100103,100105,100106,100107,100110,100111,100112,100202,100204,100203,
                                    100205,100206,100207,100210,100211,100212,100213,103702,103704,103703,103705,103706,
                                    103707,103708,103709,113618,113619,113944,113946,113945,113947,113948,113950,113952,
                                    113953,113954,113955,100302,100304,100303,100305,100306,111429,100310,100311,100312,
                                    100313,100315,113973,112793,112792,113179,112804,113975,112801,112802,112803,113971,
                                    101001,101004,101003,101006,101010,101011,101012,112208,113977,113976,113978,113979,
                                    115104,115105,115106,115098,111639,115097,113183,115099,115100,102101,115287,101201,
                                    100701,100801,101101,100601,100901,101401,102001,101701,101801,101901,111506,111638,
                                    102601,110297,102301,115101,112749,101301,112737,102504,102901,105001,105101,110254,
                                    111427,110244,115123,110264,111744,111982,113967,113969,101501,115102,113638,106204,
                                    115292,113197,102801,102701,100704,100705,100706,103904,103905,103804,103805,101804,
                                    101805,101806,102004,102005,111637,113760,112007,112008,112009,112010,112011,112012
                                    ) and t1.SensorID = t2.id";
                // dtjc receives the reading rows. The fill passes only search it and never change
                // it.
                DataTable dtjc = new DataTable();
                using (System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(CityServer.Lawer.ConnectionStringManager.SCADAConnectionString))
                {
                    // This connection is separate from the alarm one, which is already closed by
                    // this point. It serves the two column checks and then the readings query, in
                    // turn.
                    conn.Open();
                    using (System.Data.SqlClient.SqlCommand mycmd = conn.CreateCommand())
                    {
                        // strwhere collects the optional filters and starts empty. On a database
                        // without the disable columns, the readings query therefore runs with only
                        // the IN list and the join.
                        string strwhere = "";
                        // The syscolumns count is 1 when the Sensor table has a 是否停用 (disabled
                        // flag) column and 0 when it does not. The filter below is added only
                        // where the column exists, so the query never names a missing column.
                        mycmd.CommandText = "select count(*) from syscolumns where id =  OBJECT_ID('Sensor') and name = '是否停用'";
                        // When the column exists, readings are kept for sensors whose flag is 0 or
                        // NULL, and any other flag value drops them. For example, three sensors
                        // flagged 0, NULL and 1 keep only the first two readings.
                        if (Convert.ToInt32(mycmd.ExecuteScalar()) > 0)
                            strwhere += " and (t2.是否停用 = 0 or t2.是否停用 is NULL) ";
                        // The same command object is reused by changing CommandText. Each
                        // ExecuteScalar completes before the next assignment, so the two checks do
                        // not interfere.
                        mycmd.CommandText = "select count(*) from syscolumns where id =  OBJECT_ID('Station') and name = '是否停用'";
                        // If Station has the flag column, a reading is also dropped when its
                        // sensor's stationID belongs to a station whose flag equals 1. Sensors on
                        // stations flagged 0 or NULL stay in.
                        if (Convert.ToInt32(mycmd.ExecuteScalar()) > 0)
                            strwhere += " and t2.stationID not in (select ID from Station where 是否停用 = 1) ";

                        // The filters are appended only after both checks have run, because each
                        // check overwrote CommandText. Each fragment starts with a space and
                        // "and", so it continues the join condition directly.
                        mycmd.CommandText = strcmd + strwhere;
                        using (System.Data.SqlClient.SqlDataAdapter sda = new System.Data.SqlClient.SqlDataAdapter(mycmd))
                        {
                            // Readings filtered out above are simply absent from dtjc. Their
                            // sensors then behave in the fill passes exactly like IDs that have no
                            // reading at all.
                            sda.Fill(dtjc);
                        }
                    }
                }
                // Filling runs only when at least one reading came back. With an empty result, the
                // tree is returned with every value field unset.
                if (dtjc != null && dtjc.Rows.Count > 0)
                {
                    // The first fill pass walks plant rows, their cells and each cell's sensors.
                    // The four passes after it repeat the same per-sensor body over the other
                    // branches, so any change to how a sensor is filled has to be made in all five
                    // places.
                    foreach (StationData s1 in jcTable.factory.data)
                    {
                        // A plant row has between two and seven cells, and the loop treats each
                        // the same way, so missing columns need no special case.
                        foreach (SensorsData s2 in s1.sensors)
                        {
                            // Cells with several sensors, such as flow and pump cells, are visited
                            // one sensor at a time.
                            foreach (SensorData s3 in s2.data)
                            {
                                // Each sensor gets its own try. A bad row, such as a non-numeric
                                // value, only leaves that sensor unfilled, and the loop moves on
                                // to the next one.
                                try
                                {
                                    // The filter compares the sensorid column with the ID as a
                                    // numeric literal, for example "sensorid = 100101". Select
                                    // scans dtjc and returns every matching row; if the join
                                    // returned more than one, only the first is used below.
                                    DataRow[] rows = dtjc.Select("sensorid = " + s3.sensorID.ToString());
                                    // Select returns an empty array, not null, when nothing
                                    // matches. For an ID with no reading, rows[0] then throws, and
                                    // the catch leaves every field of that sensor untouched.
                                    if (rows != null)
                                    {
                                        // The precision text selects the rounding, and the
                                        // comparison is exact: a value such as "2 " or "02" would
                                        // take the raw-text branch.
                                        if (s3.precision == "2")
                                        {
                                            s3.lastValue = Math.Round(Convert.ToDouble(rows[0]["lastvalue"].ToString()), 2).ToString();
                                        }
                                        else if (s3.precision == "0")
                                        {
                                            // Whole-number rounding: for example, 86.7 becomes the
                                            // text "87", and the rounded double prints with no
                                            // decimal part.
                                            s3.lastValue = Math.Round(Convert.ToDouble(rows[0]["lastvalue"].ToString()), 0).ToString();
                                        }
                                        else
                                        {
                                            // Pump sensors, and any other entry whose precision is
                                            // not "2" or "0", copy the stored value text without
                                            // parsing. A NULL reading here yields an empty string
                                            // instead of throwing.
                                            s3.lastValue = rows[0]["lastvalue"].ToString();
                                        }
                                        // lasttime and the joined Sensor name are copied as text
                                        // without parsing, so neither can raise a format error.
                                        s3.lastTime = rows[0]["lasttime"].ToString();
                                        s3.sensorName = rows[0]["name"].ToString();
                                        // The limits come from the preloaded alarm table dt,
                                        // searched by the sensor ID as text. These calls run after
                                        // the value, time and name are set, so an exception inside
                                        // either one leaves a sensor with a value but without its
                                        // limits.
                                        s3.upperLimit = GetUpperLimit(dt, s3.sensorID.ToString());
                                        s3.lowerLimit = GetLowerLimit(dt, s3.sensorID.ToString());
                                    }
                                } catch { }
                            }
                        }
                    }
                    // The second pass walks the booster branch through regions, groups and
                    // stations before reaching the same per-sensor body.
                    foreach (PipePressureStation sPPS1 in jcTable.booster.data)
                    {
                        // Groups inside a region are visited in list order. Grouping has no effect
                        // on how a sensor is filled.
                        foreach (PipePressureData sPPS2 in sPPS1.data)
                        {
                            foreach (StationData staData in sPPS2.data)
                            {
                                foreach (SensorsData s2 in staData.sensors)
                                {
                                    foreach (SensorData s3 in s2.data)
                                    {
                                        try
                                        {
                                            // This is the same lookup as in the plant pass, so an
                                            // ID used in more than one branch would be filled from
                                            // the same row in each place.
                                            DataRow[] rows = dtjc.Select("sensorid = " + s3.sensorID.ToString());
                                            if (rows != null)
                                            {
                                                if (s3.precision == "2")
                                                {
                                                    s3.lastValue = Math.Round(Convert.ToDouble(rows[0]["lastvalue"].ToString()), 2).ToString();
                                                }
                                                else if (s3.precision == "0")
                                                {
                                                    s3.lastValue = Math.Round(Convert.ToDouble(rows[0]["lastvalue"].ToString()), 0).ToString();
                                                }
                                                else
                                                {
                                                    s3.lastValue = rows[0]["lastvalue"].ToString();
                                                }
                                                s3.lastTime = rows[0]["lasttime"].ToString();
                                                s3.sensorName = rows[0]["name"].ToString();
                                                s3.upperLimit = GetUpperLimit(dt, s3.sensorID.ToString());
                                                s3.lowerLimit = GetLowerLimit(dt, s3.sensorID.ToString());
                                            }
                                        }
                                        catch { }
                                    }
                                }
                            }
                        }
                    }
                    // The third pass covers the flowmeter branch, with the same region, group and
                    // station nesting.
                    foreach (FlowmeterStation sFS1 in jcTable.flowmeter.data)
                    {
                        foreach (FlowmeterData sF1 in sFS1.data)
                        {
                            foreach (StationData sF2 in sF1.data)
                            {
                                foreach (SensorsData s2 in sF2.sensors)
                                {
                                    foreach (SensorData s3 in s2.data)
                                    {
                                        try
                                        {
                                            // Two-sensor flow cells get two independent lookups
                                            // here, each with its own zero-decimal rounding.
                                            DataRow[] rows = dtjc.Select("sensorid = " + s3.sensorID.ToString());
                                            if (rows != null)
                                            {
                                                if (s3.precision == "2")
                                                {
                                                    s3.lastValue = Math.Round(Convert.ToDouble(rows[0]["lastvalue"].ToString()), 2).ToString();
                                                }
                                                else if (s3.precision == "0")
                                                {
                                                    s3.lastValue = Math.Round(Convert.ToDouble(rows[0]["lastvalue"].ToString()), 0).ToString();
                                                }
                                                else
                                                {
                                                    s3.lastValue = rows[0]["lastvalue"].ToString();
                                                }
                                                s3.lastTime = rows[0]["lasttime"].ToString();
                                                s3.sensorName = rows[0]["name"].ToString();
                                                s3.upperLimit = GetUpperLimit(dt, s3.sensorID.ToString());
                                                s3.lowerLimit = GetLowerLimit(dt, s3.sensorID.ToString());
                                            }
                                        }
                                        catch { }
                                    }
                                }
                            }
                        }
                    }
                    // The fourth pass covers the water-level branch. With one region and one
                    // group, it visits only two sensors.
                    foreach (HighWaterStation sFS1 in jcTable.waterlevel.data)
                    {
                        foreach (HighWaterData sF1 in sFS1.data)
                        {
                            foreach (StationData staData in sF1.data)
                            {
                                foreach (SensorsData s2 in staData.sensors)
                                {
                                    foreach (SensorData s3 in s2.data)
                                    {
                                        try
                                        {
                                            DataRow[] rows = dtjc.Select("sensorid = " + s3.sensorID.ToString());
                                            if (rows != null)
                                            {
                                                if (s3.precision == "2")
                                                {
                                                    s3.lastValue = Math.Round(Convert.ToDouble(rows[0]["lastvalue"].ToString()), 2).ToString();
                                                }
                                                else if (s3.precision == "0")
                                                {
                                                    s3.lastValue = Math.Round(Convert.ToDouble(rows[0]["lastvalue"].ToString()), 0).ToString();
                                                }
                                                else
                                                {
                                                    s3.lastValue = rows[0]["lastvalue"].ToString();
                                                }
                                                s3.lastTime = rows[0]["lasttime"].ToString();
                                                s3.sensorName = rows[0]["name"].ToString();
                                                s3.upperLimit = GetUpperLimit(dt, s3.sensorID.ToString());
                                                s3.lowerLimit = GetLowerLimit(dt, s3.sensorID.ToString());
                                            }
                                        }
                                        catch { }
                                    }
                                }
                            }
                        }
                    }
                    // The last pass covers the water-quality branch, where the loop's stations are
                    // quantity rows and its cells are sampling sites. The per-sensor handling is
                    // unchanged.
                    foreach (WaterSampleQualityStation sFS1 in jcTable.waterquality.data)
                    {
                        foreach (WaterSampleQualityData sF1 in sFS1.data)
                        {
                            // Each quantity row is walked through its site cells, so a pH row with
                            // a single site cell costs a single lookup.
                            foreach (StationData staData in sF1.data)
                            {
                                foreach (SensorsData s2 in staData.sensors)
                                {
                                    foreach (SensorData s3 in s2.data)
                                    {
                                        try
                                        {
                                            DataRow[] rows = dtjc.Select("sensorid = " + s3.sensorID.ToString());
                                            if (rows != null)
                                            {
                                                if (s3.precision == "2")
                                                {
                                                    s3.lastValue = Math.Round(Convert.ToDouble(rows[0]["lastvalue"].ToString()), 2).ToString();
                                                }
                                                else if (s3.precision == "0")
                                                {
                                                    s3.lastValue = Math.Round(Convert.ToDouble(rows[0]["lastvalue"].ToString()), 0).ToString();
                                                }
                                                else
                                                {
                                                    s3.lastValue = rows[0]["lastvalue"].ToString();
                                                }
                                                s3.lastTime = rows[0]["lasttime"].ToString();
                                                s3.sensorName = rows[0]["name"].ToString();
                                                s3.upperLimit = GetUpperLimit(dt, s3.sensorID.ToString());
                                                s3.lowerLimit = GetLowerLimit(dt, s3.sensorID.ToString());
                                            }
                                        }
                                        catch { }
                                    }
                                }
                            }
                        }
                    }
                }
                    
            } catch {}
            // The tree, filled or not, is serialized with Json.NET's default settings and written
            // as the response body with a JSON content type. CreateTextResponse goes through the
            // current web operation context, so this method has to run inside a WCF web request.
            return WebOperationContext.Current.CreateTextResponse(Newtonsoft.Json.JsonConvert.SerializeObject(jcTable), "application/json; charset=utf-8");
        }
    }
}

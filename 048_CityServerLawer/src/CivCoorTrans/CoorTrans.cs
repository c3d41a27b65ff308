/*
 * Converts between geodetic latitude and longitude in degrees and projected plane coordinates. It
 * uses one of two shared static configurations built when the class is first used:
 * coorTransConfig, read from a JSON file under the config center, and coorTransConfig_app, built
 * from parameters fetched through BizCommon. The forward methods turn degrees into radians, pick a
 * path by the transform parameter's type string (seven-parameter, four-parameter or plain
 * projection), run Gauss projection through CoorTransUtils and add the target DX/DY offsets. The
 * backward methods undo those steps in reverse order and return degrees. Either configuration is
 * null when its loading fails, and the _App wrappers throw in that case.
 */
using System;
using System.Linq;
using System.IO;
using System.Security.Cryptography;
using CityServer.Lawer.CivCoorTrans.supportClasses;
using CityServer.LogManager;
using Newtonsoft.Json;

namespace CityServer.Lawer.CivCoorTrans
{
    public class CoorTrans
    {
        /// <summary>
        /// Loaded once by the type initializer. It is null when neither JSON file exists or reading
        /// fails, and then the forward and backward methods that fall back to it throw a
        /// NullReferenceException.
        /// </summary>
        public static CoorTransConfig coorTransConfig = ReLoad();

        /// <summary>
        /// Built from the first item returned by BizCommon. It is null when the call does not
        /// return code 200, returns no items or throws, which is why CoordinateTrans_App and
        /// CoorTransBackward_APP check it before use.
        /// </summary>
        public static CoorTransConfig coorTransConfig_app = LoadAndroidConfig();

        /// <summary>
        /// Builds a fixed configuration without remote or file input: both sides use WGS84 with
        /// central meridian 111, and the TwoParam is left at its default values.
        /// </summary>
        public static CoorTransConfig LoadAndroidConfigOld()
        {
            CoorTransConfig cfg = new CoorTransConfig();
            ProjectInfo ptInfo = new CityServer.Lawer.CivCoorTrans.supportClasses.ProjectInfo();
            ptInfo.L0 = 111;
            ptInfo.EllipsoidType = "WGS84";
            ProjectInfo ptInfo2 = new CityServer.Lawer.CivCoorTrans.supportClasses.ProjectInfo();
            ptInfo2.L0 = 111;
            ptInfo2.EllipsoidType = "WGS84";
            cfg.sourceProjectInfo = ptInfo;
            cfg.targetProjectInfo = ptInfo2;
            TwoParam p2 = new CityServer.Lawer.CivCoorTrans.supportClasses.TwoParam();
            cfg.transParam = p2;
            return cfg;
        }
        /// <summary>
        /// Maps the first MobileTransParams record to a configuration in which source and target
        /// share the same ellipsoid and central meridian, so only the transform parameters move
        /// coordinates. ellipseType 1 and 2 select BeiJin54 and XiAn80, and any other value selects
        /// WGS84. transType 1, 3 and 5 fill four-, seven- and two-parameter sets, and any other
        /// value leaves transParam unset. Any exception is swallowed and yields null, for example a
        /// missing four_param or seven_two object.
        /// </summary>
        public static CoorTransConfig LoadAndroidConfig()
        {
            try
            {
                ResultData<MobileTransParams> resultData = BizCommon.GetTransParamsConfig("");
                if (resultData.ResultCode != 200 || resultData.DataList.Count < 1)
                {
                    return null;
                }
                CoorTransConfig cfg = new CoorTransConfig();
                MobileTransParams param = resultData.DataList[0];
                ProjectInfo sourceInfo = new ProjectInfo();
                string ellipsType = "CGCS2000";

                if (param.ellipseType == 1)
                {
                    ellipsType = "BeiJin54";
                }
                else if (param.ellipseType == 2)
                {
                    ellipsType = "XiAn80";
                }
                else
                {
                    ellipsType = "WGS84";
                }

                sourceInfo.L0 = param.middleLine;
                sourceInfo.EllipsoidType = ellipsType;

                ProjectInfo targetInfo = new ProjectInfo();
                targetInfo.L0 = param.middleLine;
                targetInfo.EllipsoidType = ellipsType;
                cfg.sourceProjectInfo = sourceInfo;
                cfg.targetProjectInfo = targetInfo;
                if (param.transType == 1)
                {
                    FourParam p4 = new FourParam();
                    p4.DX = DBTool.ToDouble(param.four_param.x_off);
                    p4.DY = DBTool.ToDouble(param.four_param.y_off);
                    p4.K = DBTool.ToDouble(param.four_param.m);
                    // The angle arrives in arc seconds and is stored in radians: 3600 seconds
                    // times π/180/3600 gives π/180, about 0.01745. On this path m is stored as K
                    // directly.
                    p4.T = DBTool.ToDouble(param.four_param.angle) * Math.PI / 180 / 3600;
                    cfg.transParam = p4;
                }
                else if (param.transType == 3)
                {
                    SevenParam p7 = new SevenParam();
                    p7.DX = DBTool.ToDouble(param.seven_two.seven_param.x_off);
                    p7.DY = DBTool.ToDouble(param.seven_two.seven_param.y_off);
                    p7.DZ = DBTool.ToDouble(param.seven_two.seven_param.z_off);
                    // Each rotation is converted from arc seconds to radians in the same way as
                    // the four-parameter angle.
                    p7.WX = DBTool.ToDouble(param.seven_two.seven_param.x_angle) * Math.PI / 180 / 3600;
                    p7.WY = DBTool.ToDouble(param.seven_two.seven_param.y_angle) * Math.PI / 180 / 3600;
                    p7.WZ = DBTool.ToDouble(param.seven_two.seven_param.z_angle) * Math.PI / 180 / 3600;
                    p7.K = DBTool.ToDouble(param.seven_two.seven_param.m);
                    cfg.transParam = p7;
                }
                else if (param.transType == 5)
                {
                    TwoParam p2 = new TwoParam();
                    p2.DX = DBTool.ToDouble(param.two_param.x_off);
                    p2.DY = DBTool.ToDouble(param.two_param.y_off);
                    cfg.transParam = p2;
                }

                return cfg;
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// Prefers trans_paramsV3.json and reads it as version 3. Only when that file is absent
        /// does it try trans_params.json as version 2. Returns null when neither file exists, and
        /// logs the error and returns null when building the path or probing the files throws.
        /// </summary>
        public static CoorTransConfig ReLoad()
        {
            try
            {
                string transConfigFile = AppHome.ConfigCenter + @"\" + AppConfigXml.SolutionName + @"\trans_paramsV3.json";
                if (!File.Exists(transConfigFile))
                {
                    transConfigFile = AppHome.ConfigCenter + @"\" + AppConfigXml.SolutionName + @"\trans_params.json";
                    if (File.Exists(transConfigFile))
                    {
                        return ReLoad(transConfigFile, 2);
                    }
                }
                else
                {
                    return ReLoad(transConfigFile, 3);
                }
            }
            catch (Exception e)
            {
               
               Logger.Append(DateTime.Now, "ReLoadtrans_paramsV3", "CoorTrans", 0, "err", e.Message, "");
            }
            return null;
        }
        /// <summary>
        /// Any version other than 3 is parsed with the V2 TransParameter layout. Errors in opening,
        /// reading or converting are logged under the same tag as the parameterless overload and
        /// yield null.
        /// </summary>
        public static CoorTransConfig ReLoad(string transConfigFile, int version)
        {
            string txt = string.Empty;
            try
            {
                if (version == 3)
                {
                    using (FileStream fs = new System.IO.FileStream(transConfigFile, FileMode.Open))
                    {
                        using (StreamReader sr = new System.IO.StreamReader(fs))
                        {

                            txt = sr.ReadToEnd();
                        }
                    }
                    // Version 3 text is handed whole to CoorTransConfig.fromJSON, with no
                    // empty-text check on this path.
                    CoorTransConfig transConfig = CoorTransConfig.fromJSON(txt);
                    return transConfig;
                }
                else
                {
                    using (FileStream fs = new System.IO.FileStream(transConfigFile, FileMode.Open))
                    {
                        using (StreamReader sr = new System.IO.StreamReader(fs))
                        {

                            txt = sr.ReadToEnd();
                        }
                    }
                    // An empty V2 file yields null without logging.
                    if (string.IsNullOrEmpty(txt))
                        return null;
                    // If the text deserializes to null, the member access below throws, and the
                    // catch logs it and returns null.
                    var transParam = Newtonsoft.Json.JsonConvert.DeserializeObject(txt, typeof(CityServer.Lawer.CivCoorTrans.supportClasses.V2.TransParameter)) as CityServer.Lawer.CivCoorTrans.supportClasses.V2.TransParameter;
                    var currentTransConfig = new CoorTransConfig();
                    currentTransConfig.sourceProjectInfo = new ProjectInfo();
                    currentTransConfig.sourceProjectInfo.L0 = transParam.middleLine;
                    currentTransConfig.sourceProjectInfo.DX = 0;
                    currentTransConfig.sourceProjectInfo.DY = 0;
                    // V2 files fix the source side to WGS84 with zero offsets; only the target
                    // ellipsoid comes from the file.
                    currentTransConfig.sourceProjectInfo.EllipsoidType = "WGS84";
                    currentTransConfig.targetProjectInfo = new ProjectInfo();
                    currentTransConfig.targetProjectInfo.L0 = transParam.middleLine;
                    currentTransConfig.targetProjectInfo.DX = 0;
                    currentTransConfig.targetProjectInfo.DY = 0;
                    // ellipseType codes 1 to 4 select BeiJin54, XiAn80, WGS84 and CGCS2000. Any
                    // other code returns null for the whole file.
                    if (transParam.ellipseType == 1)
                    {
                        currentTransConfig.targetProjectInfo.EllipsoidType = "BeiJin54";
                    }
                    else if (transParam.ellipseType == 2)
                    {
                        currentTransConfig.targetProjectInfo.EllipsoidType = "XiAn80";
                    }
                    else if (transParam.ellipseType == 3)
                    {
                        currentTransConfig.targetProjectInfo.EllipsoidType = "WGS84";
                    }
                    else if (transParam.ellipseType == 4)
                    {
                        currentTransConfig.targetProjectInfo.EllipsoidType = "CGCS2000";
                    }
                    else
                    {
                        return null;
                    }

                    // transType 1 builds four parameters, and 3 and 4 build seven parameters. Any
                    // other value leaves transParam unset.
                    if (transParam.transType == 1)
                    {
                        // Here K is 1 + m, so m is read as the scale difference from 1: m =
                        // 0.00002 gives K = 1.00002.
                        currentTransConfig.transParam = new FourParam()
                        {
                            DX = transParam.four_param.x_off,
                            DY = transParam.four_param.y_off,
                            T = transParam.four_param.angle * Math.PI / 180 / 3600,
                            K = 1 + transParam.four_param.m,
                            paramType = "civTypeFourParam",
                        };
                    }
                    else if (transParam.transType == 3)
                    {
                        currentTransConfig.transParam = new SevenParam()
                        {
                            DX = transParam.seven_param.x_off,
                            DY = transParam.seven_param.y_off,
                            DZ = transParam.seven_param.z_off,

                            WX = transParam.seven_param.x_angle * Math.PI / 180 / 3600,
                            WY = transParam.seven_param.y_angle * Math.PI / 180 / 3600,
                            WZ = transParam.seven_param.z_angle * Math.PI / 180 / 3600,

                            K = transParam.seven_param.m,
                            paramType = "civTypeSevenParam",
                        };
                    }
                    else if (transParam.transType == 4)
                    {
                        // Builds the same seven parameters as transType 3 and also copies the x
                        // and y offsets to the target DX/DY. CoorTransForward adds those offsets
                        // after projection, and CoorTransBackward subtracts them first.
                        currentTransConfig.transParam = new SevenParam()
                        {
                            DX = transParam.seven_param.x_off,
                            DY = transParam.seven_param.y_off,
                            DZ = transParam.seven_param.z_off,

                            WX = transParam.seven_param.x_angle * Math.PI / 180 / 3600,
                            WY = transParam.seven_param.y_angle * Math.PI / 180 / 3600,
                            WZ = transParam.seven_param.z_angle * Math.PI / 180 / 3600,

                            K = transParam.seven_param.m,
                            paramType = "civTypeSevenParam",
                        };

                        currentTransConfig.targetProjectInfo.DX = transParam.seven_param.x_off;
                        currentTransConfig.targetProjectInfo.DY = transParam.seven_param.y_off;
                    }

                    return currentTransConfig;
                }



            }
            catch (Exception e)
            {
               
                Logger.Append(DateTime.Now, "ReLoadtrans_paramsV3", "CoorTrans", 0,"err",e.Message, "");
            }
            return null;

        }

        /// <summary>
        /// Writes coorTransConfig to the V3 file path whichever file it was loaded from, so
        /// afterwards ReLoad() finds the V3 file and reads it as version 3. Does nothing when the
        /// configuration is null; write errors reach the caller.
        /// </summary>
        public static void SaveConfig()
        {
            if (coorTransConfig != null)
            {
                string transConfigFile = AppHome.ConfigCenter + @"\" + AppConfigXml.SolutionName + @"\trans_paramsV3.json";
                string txt = Newtonsoft.Json.JsonConvert.SerializeObject(coorTransConfig, Formatting.Indented);
                System.IO.File.WriteAllText(transConfigFile, txt);
            }
        }

        /// <summary>
        /// B and L are latitude and longitude in degrees. Throws instead of falling back to the
        /// file configuration when the app configuration is null.
        /// </summary>
        public static void CoordinateTrans_App(double B, double L, out double X, out double Y)
        {
            if (coorTransConfig_app == null)
            {
                throw new InvalidOperationException("App transformation config is not loaded.");
            }
            CoorTransForward(B, L, out X, out Y, coorTransConfig_app);
        }

        /// <summary>
        /// Passes null explicitly, so the five-argument overload falls back to coorTransConfig.
        /// </summary>
        public static void CoorTransForward(double B, double L, out double X, out double Y)
        {
            CoorTransForward(B, L, out X, out Y, null);
        }
        /// <summary>
        /// Takes latitude B and longitude L in degrees and returns plane X and Y. The path is
        /// chosen by comparing GetParamType() with fixed strings, so a transform whose type string
        /// is neither the seven- nor the four-parameter one gets plain Gauss projection.
        /// </summary>
        public static void CoorTransForward(double B, double L, out double X, out double Y, CoorTransConfig coorTransConfigDefault = null)
        {

            // The CoorTransUtils routines here take radians: 30 degrees becomes π/6, about 0.5236.
            B = B * Math.PI / 180;
            L = L * Math.PI / 180;
            if (coorTransConfigDefault == null)
            {
                coorTransConfigDefault = coorTransConfig;
            }
            if (coorTransConfigDefault.transParam.GetParamType() == "civTypeSevenParam")
            {
                double px_0, py_0, pz_0;
                Ellipsoid pEllipsoid = Ellipsoid.GetEllipsoid(coorTransConfigDefault.sourceProjectInfo.EllipsoidType);
                // Height is fixed at 0, so the seven-parameter shift is applied to a point on the
                // source ellipsoid surface, and the resulting height h1 is discarded.
                CoorTransUtils.BLH2XYZ(pEllipsoid, B, L, 0, out px_0, out py_0, out pz_0);

                double px_1, py_1, pz_1;
                CoorTransUtils.SevenParamTrans((SevenParam)coorTransConfigDefault.transParam, px_0, py_0, pz_0, out px_1, out py_1, out pz_1);

                double b1, l1, h1;
                Ellipsoid pEllipsoidResult = Ellipsoid.GetEllipsoid(coorTransConfigDefault.targetProjectInfo.EllipsoidType);
                CoorTransUtils.XYZ2BLH(pEllipsoidResult, px_1, py_1, pz_1, out b1, out l1, out h1);

                double xTmp, yTmp;
                // This path projects on the target ellipsoid and central meridian, while the other
                // paths use the source ones. With L0 = 111 the meridian is 111·π/180, about 1.937
                // radians.
                double Lprime = coorTransConfigDefault.targetProjectInfo.L0 * Math.PI / 180;
                CoorTransUtils.GaussProjectForward(pEllipsoidResult, b1, l1, Lprime, out xTmp, out yTmp);

                // When an expression is set, it replaces the projected value. It is evaluated with
                // both projected coordinates, so X can depend on Y as well.
                if (string.IsNullOrEmpty(coorTransConfigDefault.targetProjectInfo.DXExpression))
                {
                    X = xTmp;
                }
                else
                {
                    X = CoorTransUtils.EvalExpression(xTmp, yTmp, coorTransConfigDefault.targetProjectInfo.DXExpression);
                }

                if (string.IsNullOrEmpty(coorTransConfigDefault.targetProjectInfo.DYExpression))
                {
                    Y = yTmp;
                }
                else
                {
                    Y = CoorTransUtils.EvalExpression(xTmp, yTmp, coorTransConfigDefault.targetProjectInfo.DYExpression);
                }
            }
            else if (coorTransConfigDefault.transParam.GetParamType() == "civTypeFourParam")
            {
                double x1, y1;
                double lprime = coorTransConfigDefault.sourceProjectInfo.L0 * Math.PI / 180;
                Ellipsoid ellipsoid = Ellipsoid.GetEllipsoid(coorTransConfigDefault.sourceProjectInfo.EllipsoidType);
                CoorTransUtils.GaussProjectForward(ellipsoid, B, L, lprime, out x1, out y1);
                // The four-parameter shift works in the plane, so it is applied after projecting
                // on the source ellipsoid.
                CoorTransUtils.FourParamTrans((FourParam)coorTransConfigDefault.transParam, x1, y1, out X, out Y);
            }
            else
            {
                double x1, y1;
                double lprime = coorTransConfigDefault.sourceProjectInfo.L0 * Math.PI / 180;
                Ellipsoid ellipsoid = Ellipsoid.GetEllipsoid(coorTransConfigDefault.sourceProjectInfo.EllipsoidType);
                CoorTransUtils.GaussProjectForward(ellipsoid, B, L, lprime, out x1, out y1);
                X = x1;
                Y = y1;
            }
            // The target offsets are added on every path; for V2 transType 4 they hold the
            // seven-parameter x and y offsets.
            X += coorTransConfigDefault.targetProjectInfo.DX;
            Y += coorTransConfigDefault.targetProjectInfo.DY;
        }


        /// <summary>
        /// Inverse of CoordinateTrans_App: takes plane X and Y and returns latitude and longitude
        /// in degrees. Throws when the app configuration is null.
        /// </summary>
        public static void CoorTransBackward_APP(double X, double Y, out double B, out double L)
        {
            if (coorTransConfig_app == null)
            {
                throw new InvalidOperationException("App transformation config is not loaded.");
            }
            CoorTransBackward(X, Y, out B, out L, coorTransConfig_app);
        }

        /// <summary>
        /// Like the forward overload, passes null so that coorTransConfig is used.
        /// </summary>
        public static void CoorTransBackward(double X, double Y, out double B, out double L)
        {
            CoorTransBackward(X, Y, out B, out L, null);
        }
        /// <summary>
        /// Undoes CoorTransForward step by step in reverse order: first the target offsets, then
        /// the expressions, the projection and the datum shift. The same type strings select the
        /// path as in the forward direction.
        /// </summary>
        public static void CoorTransBackward(double X, double Y, out double B, out double L, CoorTransConfig coorTransConfigDefault = null)
        {
            if (coorTransConfigDefault == null)
            {
                coorTransConfigDefault = coorTransConfig;
            }

            // The offsets are removed first because the forward direction adds them last.
            X -= coorTransConfigDefault.targetProjectInfo.DX;
            Y -= coorTransConfigDefault.targetProjectInfo.DY;

            if (coorTransConfigDefault.transParam.GetParamType() == "civTypeSevenParam")
            {
                // Both reverse expressions are evaluated from the same shifted X and Y, held apart
                // in tx and ty, so the Y expression never sees an already converted X.
                double tx = X;
                double ty = Y;
                if (!string.IsNullOrEmpty(coorTransConfigDefault.targetProjectInfo.DXReverseExpression))
                {
                    //这里逆反需要目标的DX，DY，然后才能计算
                    tx = CoorTransUtils.EvalExpression(X, Y, coorTransConfigDefault.targetProjectInfo.DXReverseExpression);
                }

                if (!string.IsNullOrEmpty(coorTransConfigDefault.targetProjectInfo.DYReverseExpression))
                {
                    ty = CoorTransUtils.EvalExpression(X, Y, coorTransConfigDefault.targetProjectInfo.DYReverseExpression);
                }

                X = tx;
                Y = ty;

                double xTmp, yTmp;
                double Lprime = coorTransConfigDefault.targetProjectInfo.L0 * Math.PI / 180;
                Ellipsoid pEllipsoidResult = Ellipsoid.GetEllipsoid(coorTransConfigDefault.targetProjectInfo.EllipsoidType);
                // The inverse projection returns latitude and longitude in radians, stored in xTmp
                // and yTmp. These feed BLH2XYZ with height 0.
                CoorTransUtils.GaussProjectBackward(pEllipsoidResult, X, Y, Lprime, out xTmp, out yTmp);

                double px_0, py_0, pz_0;
                CoorTransUtils.BLH2XYZ(pEllipsoidResult, xTmp, yTmp, 0, out px_0, out py_0, out pz_0);

                double px_1, py_1, pz_1;
                SevenParam transParam = ((SevenParam)coorTransConfigDefault.transParam);
                // The parameters from GetInverse map target-datum Cartesian coordinates back to
                // the source datum, which are then turned into latitude and longitude on the
                // source ellipsoid.
                CoorTransUtils.SevenParamTrans(transParam.GetInverse(), px_0, py_0, pz_0, out px_1, out py_1, out pz_1);

                double b, l, h;
                Ellipsoid pEllipsoid = Ellipsoid.GetEllipsoid(coorTransConfigDefault.sourceProjectInfo.EllipsoidType);
                CoorTransUtils.XYZ2BLH(pEllipsoid, px_1, py_1, pz_1, out b, out l, out h);
                B = b;
                L = l;
            }
            else if (coorTransConfigDefault.transParam.GetParamType() == "civTypeFourParam")
            {
                double x1, y1;
                FourParam param = null;
                // A stored transParamInverse is applied with the forward routine. Without one,
                // FourParamTransInverse inverts transParam directly.
                if (coorTransConfigDefault.transParamInverse != null)
                {
                    param = (FourParam)coorTransConfigDefault.transParamInverse;
                    CoorTransUtils.FourParamTrans(param, X, Y, out x1, out y1);
                }
                else
                {
                    param = (FourParam)coorTransConfigDefault.transParam;
                    CoorTransUtils.FourParamTransInverse(param, X, Y, out x1, out y1);
                }
                double lprime = coorTransConfigDefault.sourceProjectInfo.L0 * Math.PI / 180;
                Ellipsoid pEllipsoidResult = Ellipsoid.GetEllipsoid(coorTransConfigDefault.sourceProjectInfo.EllipsoidType);
                CoorTransUtils.GaussProjectBackward(pEllipsoidResult, x1, y1, lprime, out B, out L);
            }
            else
            {
                double lprime = coorTransConfigDefault.sourceProjectInfo.L0 * Math.PI / 180;
                Ellipsoid pEllipsoidResult = Ellipsoid.GetEllipsoid(coorTransConfigDefault.sourceProjectInfo.EllipsoidType);
                CoorTransUtils.GaussProjectBackward(pEllipsoidResult, X, Y, lprime, out B, out L);
            }

            // Every path leaves B and L in radians, so both are converted back to degrees: π/6
            // becomes 30.
            B = B / Math.PI * 180;
            L = L / Math.PI * 180;
        }
    }
}

/*
 * Backs three login-related operations with a shared pattern: a user's phone number is looked up
 * by employee number to send an SMS code, and a four-character image captcha is generated and
 * cached under a fresh GUID key. DoubleCheckLogin checks the SMS code cached for that phone, and
 * VerificationCodeCheckLogin checks the captcha cached under the client-supplied key. Both then
 * RSA-decrypt the credentials with keyID and hand them to the REST token generator. Both login
 * methods return failures as a JSON error body with code 1004 built through
 * WebOperationContext.Current, so they must run inside a WCF web request.
 */
using CityServer.AlSMSService;
using CityServer.CaseCenter.Model;
using CityServer.DataTypes;
using CityServer.FileDownload;
using CityServer.Lawer;
using CityServer.Lawer.Redis;
using CityServer.Services;
using System;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using NPOI.HSSF.UserModel;
using NPOI.Util;
using NPOI.XSSF.UserModel;
using NPOI.SS.UserModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;

namespace CityServer.CaseCenter.DAL
{
    public class LoginOper
    {
        public string SendMessageByUserName(string loginName)
        {
            string result = "";
            // Single quotes are doubled so the name stays inside the SQL string literal; a null
            // name is queried as an empty one.
            string sql = "select PHONE from flow_users where 工号 = '" + (loginName ?? "").Replace("'", "''") + "'";
            string phone = CityServer.Lawer.DBTool.ToString(DataBaseHelper.ExecuteScalar(sql));
            // With no bound phone the method returns the message at once and no code is generated
            // or sent.
            if (string.IsNullOrWhiteSpace(phone))
            {
                return "获取当前用户的手机号码失败，请确定该用户是否绑定手机！";
            }
            string code = ShortMessageService.CreateValidateCode(4);
            // A new code is created on every call and passed with the phone to the SMS service;
            // the caller learns success or failure only from the errMsg text returned.
            Status objStatus = new ShortMessageService().SendSmsVerificationCode(phone, code);
            result = objStatus.errMsg;
            return result;
        }
        /// <summary>
        /// 登录--多重验证-验证码模式
        /// </summary>
        /// <param name="username"></param>
        /// <param name="password"></param>
        /// <param name="expiration"></param>
        /// <param name="code"></param>
        /// <param name="keyID"></param>
        /// <param name="client"></param>
        /// <param name="referer"></param>
        /// <returns></returns>
        public Message DoubleCheckLogin(string username, string password, string expiration, string code, string keyID, string client, string referer)
        {
            string result = "";
            //获取用户电话
            string sql = "select PHONE from flow_users where 工号 = '" + (username ?? "").Replace("'", "''") + "'";
            string phone = CityServer.Lawer.DBTool.ToString(DataBaseHelper.ExecuteScalar(sql));
            // Phone and code are both checked before the cache is read, so an unknown user and a
            // missing code give the same error.
            if (string.IsNullOrWhiteSpace(phone) || string.IsNullOrWhiteSpace(code))
            {
                result = "errMsg:手机号或验证码不能为空！";
                return System.ServiceModel.Web.WebOperationContext.Current.CreateTextResponse("{\"error\":{\"message\":\"" + result + "\",\"code\":\"1004\"}}", "application/json; charset=utf-8");
            }
            // The code is looked up per phone, so it must have been cached under this key when it
            // was sent; unlike the captcha flow, the entry is not removed here and can be checked
            // again while the cache keeps it.
            string key = "SmsVerificationCode_Login_" + phone;
            string redisCode = CityServer.Lawer.Redis.Cache.GetT<string>(key);
            if (string.IsNullOrWhiteSpace(redisCode))
            {
                result = "errMsg;验证码超时或无效";
                return System.ServiceModel.Web.WebOperationContext.Current.CreateTextResponse("{\"error\":{\"message\":\"" + result + "\",\"code\":\"1004\"}}", "application/json; charset=utf-8");
            }
            if (!redisCode.Equals(code))
            {
                result = "errMsg:验证码错误";
                return System.ServiceModel.Web.WebOperationContext.Current.CreateTextResponse("{\"error\":{\"message\":\"" + result + "\",\"code\":\"1004\"}}", "application/json; charset=utf-8");
            }
            try
            {
                // The password arrives RSA-encrypted with the key pair chosen by keyID; a
                // decryption or token failure lands in the catch, whose exception message is
                // returned in the same 1004 error shape.
                string dPassword = CityServer.Services.Cryptography.RSADecrypt(password, keyID);
                // The token service's Message is returned unchanged, so success responses come
                // entirely from GenerateToken.
                return new CityServer.Services.REST().GenerateToken(username, dPassword, client, referer, "", expiration, "", "1");
            }
            catch (Exception ex)
            {                
                return System.ServiceModel.Web.WebOperationContext.Current.CreateTextResponse("{\"error\":{\"message\":\"" + ex.Message + "\",\"code\":\"1004\"}}", "application/json; charset=utf-8");
            }

        }

        /// <summary>
        /// Draws four bytes from a cryptographic generator and reads them as an Int32; masking with
        /// int.MaxValue clears the sign bit so the modulo steps below never see a negative value,
        /// e.g. 0xFFFFFFFB (-5) becomes 2147483643.
        /// </summary>
        private static int NextSecureInt()
        {
            byte[] buffer = new byte[4];
            using (System.Security.Cryptography.RNGCryptoServiceProvider rng = new System.Security.Cryptography.RNGCryptoServiceProvider())
            {
                rng.GetBytes(buffer);
            }
            return BitConverter.ToInt32(buffer, 0) & int.MaxValue;
        }

        public VerificationCodeModal GetVerificationCode()
        {
            VerificationCodeModal result = new VerificationCodeModal();
            int iNum;
            string sNum;
            string key = Guid.NewGuid().ToString();
            StringBuilder sb = new StringBuilder();
            // Each character's value decides its kind by parity: 42 is even and gives the digit 42
            // % 10 = 2, while 37 is odd and gives the letter 'A' + 37 % 26 = 'L'.
            for (int i = 0; i < 4; i++)
            {
                iNum = NextSecureInt();
                if (iNum % 2 == 0)
                {
                    sb.Append((char)('0' + (ushort)(iNum % 10)));
                }
                else
                {
                    sb.Append((char)('A' + (ushort)(iNum % 26)));
                }
            }
            sNum = sb.ToString();
            // Width grows with code length at 12.5 pixels per character, so four characters give
            // ceil(50.0) = 50 by 22 pixels.
            Bitmap image = new Bitmap((int)Math.Ceiling(sNum.Length * 12.5), 22); //创建图片
            Graphics g = Graphics.FromImage(image);//创建画布
            // The finally block disposes the canvas and bitmap on every path, including the early
            // return from the catch.
            try
            {
                //生成随机生成器
                Random random = new Random();
                //清空图片背景色
                g.Clear(Color.White);
                //画图片的干扰线
                int x1 = 0, x2 = 0, y1 = 0, y2 = 0;
                for (int i = 0; i < 25; i++)
                {
                    x1 = random.Next(image.Width);
                    x2 = random.Next(image.Width);
                    y1 = random.Next(image.Height);
                    y2 = random.Next(image.Height);
                    g.DrawLine(new Pen(Color.Silver), x1, y1, x2, y2);
                }
                //验证码字体
                Font font = new System.Drawing.Font("Arial", 11, FontStyle.Bold | FontStyle.Italic);
                //创建线性渐变画刷
                Brush brush = new System.Drawing.Drawing2D.LinearGradientBrush(new Rectangle(0, 0, image.Width, image.Height),
                 Color.Red, Color.RoyalBlue, 1.5f, true);
                //画验证码
                g.DrawString(sNum, font, brush, 2, 2);
                //画图片的前景干扰点
                int x = 0, y = 0;
                for (int i = 0; i < 100; i++)
                {
                    x = random.Next(image.Width);
                    y = random.Next(image.Height);

                    // random.Next() is non-negative, so the packed ARGB value keeps its alpha byte
                    // between 0 and 127 and the noise pixels vary in transparency.
                    image.SetPixel(x, y, Color.FromArgb(random.Next()));
                }
                //画图片的边框线
                g.DrawRectangle(new Pen(Color.Silver), 0, 0, image.Width - 1, image.Height - 1);
                //保存图片数据
                MemoryStream stream = new MemoryStream();
                // The image is encoded as GIF in memory and sent to the client as Base64 text, not
                // as a file.
                image.Save(stream, ImageFormat.Gif);
                byte[] memStream = stream.ToArray();
                //将获取到的图片转换成Base64编码
                string base64Code = Convert.ToBase64String(memStream);
                // The plain code is cached for two minutes under the GUID; that GUID, returned as
                // key, is what the client must send back to VerificationCodeCheckLogin.
                CityServer.Lawer.Redis.Cache.InsertT<string>("VerificationCode_" + key, sNum, DateTime.Now.AddMinutes(2));
                result.code = base64Code;
                result.key = key;
                result.message = "";
                return result;
            }
            catch (Exception e)
            {
                // code and key are assigned only after the cache insert succeeds, so on failure
                // the caller gets just this message.
                result.message = "获取验证码失败！异常信息为：" + e.Message;
                return result;
            }
            finally
            {
                g.Dispose();
                image.Dispose();
            }
        }
        /// <summary>
        /// Passing rsaUser as "1" tells the method that the username is RSA-encrypted with the same
        /// keyID as the password.
        /// </summary>
        public Message VerificationCodeCheckLogin(string username, string password, string expiration, string code, string keyID, string client, string referer, string key, string rsaUser = "")
        {
            string result = "";
            if (string.IsNullOrWhiteSpace(code) || string.IsNullOrWhiteSpace(key))
            {
                result = "errMsg:验证码不能为空！";
                return System.ServiceModel.Web.WebOperationContext.Current.CreateTextResponse("{\"error\":{\"message\":\"" + result + "\",\"code\":\"1004\"}}", "application/json; charset=utf-8");
            }
            string redisCode = CityServer.Lawer.Redis.Cache.GetT<string>("VerificationCode_" + key);
            // The entry is removed before the codes are compared, so a wrong guess also uses up
            // the key and the client must fetch a new image.
            CityServer.Lawer.Redis.Cache.Remove("VerificationCode_" + key);
            if (string.IsNullOrWhiteSpace(redisCode))
            {
                result = "errMsg;验证码超时或无效";
                return System.ServiceModel.Web.WebOperationContext.Current.CreateTextResponse("{\"error\":{\"message\":\"" + result + "\",\"code\":\"1004\"}}", "application/json; charset=utf-8");
            }
            // The comparison is case-sensitive, so lowercase input fails against the uppercase
            // letters in the image, and the cached code is cleared once it has been read.
            if (!redisCode.Equals(code))
            {
                result = "errMsg:验证码错误";
                return System.ServiceModel.Web.WebOperationContext.Current.CreateTextResponse("{\"error\":{\"message\":\"" + result + "\",\"code\":\"1004\"}}", "application/json; charset=utf-8");
            }
            try
            {
                // Only the exact value "1" triggers username decryption; any other value uses the
                // username as sent.
                if (!string.IsNullOrWhiteSpace(rsaUser) && rsaUser == "1")
                {
                    username = CityServer.Services.Cryptography.RSADecrypt(username, keyID);
                }
                string dPassword = CityServer.Services.Cryptography.RSADecrypt(password, keyID);
                return new CityServer.Services.REST().GenerateToken(username, dPassword, client, referer, "", expiration, "", "1");
            }
            catch (Exception ex)
            {                
                return System.ServiceModel.Web.WebOperationContext.Current.CreateTextResponse("{\"error\":{\"message\":\"" + ex.Message + "\",\"code\":\"1004\"}}", "application/json; charset=utf-8");
            }

        }

    }
}

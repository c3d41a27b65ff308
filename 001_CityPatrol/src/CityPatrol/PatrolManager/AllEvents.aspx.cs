/*
 * Receives uploaded event pictures and keeps only the files that decode as images. Each kept file
 * is saved under a new GUID name, and the list of saved names is passed to
 * PatrolManagerDb.GetZipFromPics. Page_Load calls GetImageExtension for each posted file. After
 * GetZipFromPics returns a name, the page writes a script that fills the hidden path field and
 * enables the report button in the frame the user is viewing.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using System.IO;
using MapgisCity.PatrolManager;
using Newtonsoft.Json;
namespace CityPatrol.PatrolManager
{
    public partial class AllEvents : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            string savepath = Directory.GetParent(Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + "\\BufFile\\OutFiles\\UpLoadFiles\\EventPics\\";
            if (!Directory.Exists(savepath))
            {
                Directory.CreateDirectory(savepath);
            }

            if (Request.Files.Count >= 1)
            {
                HttpPostedFile hpf = Request.Files[0];
                string fn = "";
                string fn_new = "";
                string fstr = "";
                string fnsreal = "";
                string pfn = "";
                for (int i = 0; i < Request.Files.Count; i++)
                {
                    hpf = Request.Files[i];
                    fn = Path.GetFileName(hpf.FileName);

                    // Files with no name, or that do not decode as an image, are skipped. A saved
                    // file keeps the checked extension, for example a GUID followed by .png.
                    string ext = fn != "" ? GetImageExtension(hpf, fn) : null;
                    if (ext != null)
                    {
                        fnsreal = Guid.NewGuid().ToString();
                        fn_new = fnsreal + ext;

                        hpf.SaveAs(savepath + fn_new);

                        fstr += fn_new + ",";
                    }
                }
                // fstr is a comma-separated list of saved names, such as "a.png,b.jpg". If nothing
                // was saved, the hidden field is cleared and the report button is left as it was.
                fstr = fstr.TrimEnd(',');
                if (fstr == "")
                {
                    iptFilePath.Value = "";
                    return;
                }

                PatrolManagerDb patrolMagr = new PatrolManagerDb();

                pfn = patrolMagr.GetZipFromPics(savepath, savepath, fstr);

                iptFilePath.Value = pfn;
                btnReport.Enabled = true;

                // Backslashes in the returned path are doubled so they survive inside the
                // JavaScript string literal. The script then sets the same field and button in the
                // document of the framedivshow iframe.
                Response.Write("<script type='text/javascript' src='../js/lib/jquery-1.7.2.min.js'></script><script type='text/javascript' src='../js/AllEvents.js'></script><script type='text/javascript'>var showdivid = $(\"div[class='framedivshow'] iframe\",top.document)[0].id;var cframedoc = top.document.getElementById(showdivid).contentWindow.document;$(cframedoc).find('#iptFilePath').val('" + pfn.Replace("\\", "\\\\") + "');$(cframedoc).find('#btnReport').removeAttr('disabled');alert('文件上传成功');</script>");
            }
            else {
                iptFilePath.Value = "";
                btnReport.Enabled = true;
            }


               
        }

        /// <summary>
        /// Returns the extension to save an upload under, or null if the file does not decode as an
        /// image or no decoder matches its format. If the file's own extension is one the matching
        /// decoder lists, it is kept as written. Otherwise the decoder's first extension is
        /// lowercased and used, so a PNG uploaded as photo.jpg is saved as .png.
        /// </summary>
        private static string GetImageExtension(HttpPostedFile hpf, string fn)
        {
            try
            {
                using (System.Drawing.Image img = System.Drawing.Image.FromStream(hpf.InputStream))
                {
                    foreach (System.Drawing.Imaging.ImageCodecInfo codec in System.Drawing.Imaging.ImageCodecInfo.GetImageDecoders())
                    {
                        if (codec.FormatID != img.RawFormat.Guid || String.IsNullOrEmpty(codec.FilenameExtension))
                        {
                            continue;
                        }
                        string[] codecExts = codec.FilenameExtension.Split(';');
                        string ext = Path.GetExtension(fn);
                        foreach (string codecExt in codecExts)
                        {
                            if (String.Equals(codecExt.Trim().TrimStart('*'), ext, StringComparison.OrdinalIgnoreCase))
                            {
                                return ext;
                            }
                        }
                        return codecExts[0].Trim().TrimStart('*').ToLowerInvariant();
                    }
                }
            }
            catch (ArgumentException)
            {
            }
            finally
            {
                // Rewinds the upload stream that decoding read, so later reads of InputStream
                // start from the first byte.
                hpf.InputStream.Position = 0;
            }
            return null;
        }
    }
}

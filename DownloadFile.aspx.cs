/*
 * Serves a file from the site's Files folder as a download when the page loads. Page_Load reads a
 * folder and a file name from the query string and builds a path under that folder. It refuses any
 * path that resolves outside the folder, then sends the whole file as an attachment, with a
 * content type that GetContentType picks from the extension. Any exception is shown HTML-encoded
 * in a label.
 */
using System;
using System.IO;
using System.Net.Mime;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
public partial class DownloadFile : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        string strFileName = Request.QueryString["FileName"];
        string strFilePath = Request.QueryString["FilePath"];
        // The download runs only when neither query value equals the empty string.
        if (strFileName != "" && strFilePath != "")
        {
            FileStream fileStream;
            try
            {
                string strPathToCheck = MapPath("~/Files/");
                // Stripping ".." turns a FilePath such as "..\x" into "\x" before the two parts
                // are joined.
                strFilePath = strFilePath.Replace("..", "");
                strFileName = strFileName.Replace("..", "");
                string filePath = Path.Combine(strPathToCheck + strFilePath, strFileName);
                // Both sides are expanded to absolute paths and compared without regard to case,
                // and a target outside the Files root ends the request without writing anything.
                if (!Path.GetFullPath(filePath).StartsWith(Path.GetFullPath(strPathToCheck), StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }
                fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                Response.ClearHeaders();
                ContentDisposition contentDisposition = new ContentDisposition();
                contentDisposition.DispositionType = DispositionTypeNames.Attachment;
                // Only the last path segment is sent as the suggested name, so folder names stay
                // out of the header.
                contentDisposition.FileName = Path.GetFileName(filePath);
                Response.AddHeader("content-disposition", contentDisposition.ToString()); //'To Open with save/cancel dialog box
                Response.ClearContent();
                Response.ContentEncoding = System.Text.Encoding.UTF8;
                Response.ContentType = GetContentType(Path.GetExtension(filePath));
                long FileSize;
                FileSize = fileStream.Length;
                // The buffer is sized to the whole file, so the file is held in memory at once
                // before it is written to the response.
                byte[] byteBuffer = new byte[(int)FileSize];
                fileStream.Read(byteBuffer, 0, (int)fileStream.Length);
                fileStream.Close();
                Response.BinaryWrite(byteBuffer);
                Response.Flush();
                Response.Close();
            }
            catch (Exception ex)
            {
                lblDisplayFilesError.Text = HttpUtility.HtmlEncode(ex.Message);
            }
        }
    }

    #region Content Type
    /// <summary>
    /// Matches the lower-cased extension, including its leading dot, so ".JPG" maps like ".jpg",
    /// and an unlisted one such as ".rar" gets application/octet-stream.
    /// </summary>
    public string GetContentType(string strextension)
    {
        string strReturn = "";
        switch (strextension.ToLower())
        {
            case ".gif":
                strReturn = "image/gif";
                break;
            case ".jpg":
            case ".jpeg":
                strReturn = "image/jpeg";
                break;
            case ".png":
                strReturn = "image/png";
                break;
            case ".doc":
                strReturn = "application/ms-word";
                break;
            case ".docx":
                strReturn = "application/vnd.ms-word.document.12";
                break;
            case ".pdf":
                strReturn = "application/pdf";
                break;
            case ".xls":
                strReturn = "application/vnd.ms-excel";
                break;
            case ".ppt":
                strReturn = "application/vnd.ms-powerpoint";
                break;
            case ".zip":
                strReturn = "application/zip";
                break;
            case ".txt":
                strReturn = "text/plain";
                break;
            default:
                strReturn = "application/octet-stream";
                break;
        }
        
         return strReturn;
    }
    #endregion


}

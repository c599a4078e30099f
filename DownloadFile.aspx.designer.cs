public partial class DownloadFile
{
    protected global::System.Web.UI.WebControls.Label lblDisplayFilesError;
}

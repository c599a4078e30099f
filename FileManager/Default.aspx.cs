/*
 * On each load, stores a Silverlight package path in a public field and registers a script include
 * for the page.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace EvbeVex
{
  public class FileManager_Default : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
  {
    protected HtmlHead Head1;
    protected HtmlForm form1;

    protected System.Web.Profile.DefaultProfile Profile
    {
      get
      {
        return (System.Web.Profile.DefaultProfile)Context.Profile;
      }
    }

    protected System.Web.HttpApplication ApplicationInstance
    {
      get
      {
        return Context.ApplicationInstance;
      }
    }

    public String SilverlightApplication;

    protected void Page_Load(object sender, EventArgs e)
    {
      SilverlightApplication = "ClientBin/IXTETORFileManager.xap";
      // The type-and-key pair makes ASP.NET emit this script tag only once per page, and the path
      // is built from the page's own template directory.
      this.Page.ClientScript.RegisterClientScriptInclude(this.GetType(), "SilverlightJS", this.TemplateSourceDirectory + "/Silverlight.js");
    }

  }

}

/*
 * Serves listings of the application's ~/Files/ directory as a web service, using the two data
 * types declared here. GetLocalFolders returns the top-level folders sorted by name, each with an
 * empty subfolder collection. GetLocalFiles takes a folder path relative to ~/Files/, resolves it
 * to a full path, rejects it if it lies outside the base folder, and returns that folder's files
 * sorted by name with download links. WithTrailingSeparator puts both paths into the same form so
 * that the prefix check compares whole directory names.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.IO;
using System.Collections.ObjectModel;

namespace EvbeVex
{
    [Serializable]
    public class SilverlightFolder
    {
        private ObservableCollection<SilverlightFolder> _SubFolders;
        public ObservableCollection<SilverlightFolder> SubFolders
        {
            get
            {
                // Created on first read, so the getter never returns null, even after the setter
                // was given null.
                if (_SubFolders == null)
                { _SubFolders = new ObservableCollection<SilverlightFolder>(); }
                return _SubFolders;
            }
            set { _SubFolders = value; }
        }
        public string FolderName { get; set; }
        public string FullPath { get; set; }
    }

    [Serializable]
    public class SilverlightFile
    {
        public string FileName { get; set; }
        public string FilePath { get; set; }
    }

    [WebService(Namespace = "http://RalriNo.net/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    public class WebService : System.Web.Services.WebService
    {
        [WebMethod(Description="GetLocalFolders")]
        public ObservableCollection<SilverlightFolder> GetLocalFolders()
        {
            string filesFolderPath = Context.ApplicationInstance.Server.MapPath("~/Files/");

            ObservableCollection<SilverlightFolder> silverlightFolders = new ObservableCollection<SilverlightFolder>();

            DirectoryInfo dirInfo = new DirectoryInfo(filesFolderPath);

            // Only direct children are listed; deeper levels are not read.
            foreach (DirectoryInfo directoryInfo in dirInfo.EnumerateDirectories().OrderBy(x => x.Name))
            {
                silverlightFolders.Add(new SilverlightFolder
                {
                    FolderName = directoryInfo.Name,
                    FullPath = directoryInfo.FullName,
                    SubFolders = new ObservableCollection<SilverlightFolder>()
                });
            }
            return silverlightFolders;
        }

        [WebMethod(Description = "GetLocalFiles")]
        public ObservableCollection<SilverlightFile> GetLocalFiles(string FolderPath)
        {
            // Strips every ".." sequence before the path is joined to ~/Files/ and mapped.
            FolderPath = FolderPath.Replace("..", "");
            string baseFolder = WithTrailingSeparator(Path.GetFullPath(Context.ApplicationInstance.Server.MapPath("~/Files/")));
            FolderPath = Path.GetFullPath(Context.ApplicationInstance.Server.MapPath("~/Files/" + FolderPath));
            // Both sides end in one separator, so a sibling such as C:\site\FilesOld\ does not
            // match base C:\site\Files\. Case is ignored.
            if (!WithTrailingSeparator(FolderPath).StartsWith(baseFolder, StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException("The folder is not inside the Files folder.", "FolderPath");
            }
            ObservableCollection<SilverlightFile> silverlightFiles = new ObservableCollection<SilverlightFile>();

            DirectoryInfo dirInfo = new DirectoryInfo(FolderPath);
            // Relative part of the folder, URL-encoded: C:\site\Files\docs becomes "docs\" after
            // the base is removed, then "docs". The base folder itself gives an empty string.
            string folderUnderFiles = HttpUtility.UrlEncode(WithTrailingSeparator(FolderPath).Substring(baseFolder.Length).TrimEnd(Path.DirectorySeparatorChar));

            foreach (FileInfo fileInfo in dirInfo.EnumerateFiles().OrderBy(x => x.Name))
            {
                silverlightFiles.Add(
                    new SilverlightFile { FileName = fileInfo.Name,
                        FilePath = System.Web.HttpContext.Current.Request.Url.AbsoluteUri.Replace("WebService.asmx", "DownloadFile.aspx") + "?FilePath=" + folderUnderFiles + "&FileName=" + HttpUtility.UrlEncode(fileInfo.Name) });
            }

            return silverlightFiles;
        }

        private static string WithTrailingSeparator(string path)
        {
            // Removes any trailing separators of either kind and then adds exactly one, so "C:\x"
            // and "C:\x\\" both become "C:\x\".
            return path.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
        }
    }
}

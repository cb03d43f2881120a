// Stand-in for the Welririx framework (Welririx.Core.DataInput / DataOutput): the file and folder dialogs.
namespace Welririx.Core.DataInput
{
    using System.IO;
    using Welririx.Core.UI.Web;

    /// <summary>Picks a file; closes with its name and absolute path.</summary>
    public class DirectoryFileSearchApplet : DialogApplet
    {
        public Result InitView(string p_sStartFolder, bool p_bFilesOnly, string p_sPathMode)
        {
            return OpenModalWindow("", 400, 300, "Select a file (" + p_sStartFolder + ", " + p_sPathMode + ")");
        }

        public override Result Choose(string p_sPath)
        {
            return File.Exists(p_sPath)
                ? CloseModalView(true, Path.GetFileName(p_sPath), Path.GetFullPath(p_sPath))
                : new Result(this, 0, ResultSeverity.Error, "No such file: " + p_sPath);
        }
    }
}

namespace Welririx.Core.DataOutput
{
    using System.IO;
    using Welririx.Core.UI.Web;

    /// <summary>Picks a folder; closes with its path.</summary>
    public class DirectoryFolderPathSearchApplet : DialogApplet
    {
        public Result InitView(string p_sStartFolder)
        {
            return OpenModalWindow("", 400, 300, "Select a folder (" + p_sStartFolder + ")");
        }

        public override Result Choose(string p_sPath)
        {
            return Directory.Exists(p_sPath)
                ? CloseModalView(true, Path.GetFullPath(p_sPath))
                : new Result(this, 0, ResultSeverity.Error, "No such folder: " + p_sPath);
        }
    }
}

// Stand-in for the Welririx framework (Welririx.Core): the server's components, strings, date and user.
namespace Welririx.Core
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Resources;

    public static class ServerApplication
    {
        #region Declarations

        private static readonly LocalStrings m_Strings = new LocalStrings();

        #endregion

        public static LocalStrings Strings
        {
            get { return m_Strings; }
        }

        /// <summary>Creates the component whose class has the given full name, loading its assembly from the program's folder when needed.</summary>
        public static object NewComponent(string p_sMoniker, User p_User)
        {
            Type l_type = FindType(p_sMoniker);
            if (l_type == null)
            {
                foreach (string l_sFile in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dll"))
                {
                    try
                    {
                        l_type = Assembly.LoadFrom(l_sFile).GetType(p_sMoniker);
                    }
                    catch (BadImageFormatException)
                    {
                    }
                    if (l_type != null)
                    {
                        break;
                    }
                }
            }
            return l_type == null ? null : Activator.CreateInstance(l_type);
        }

        public static DateTime GetDateToday()
        {
            return DateTime.Today;
        }

        internal static Type FindType(string p_sName)
        {
            return AppDomain.CurrentDomain.GetAssemblies()
                .Select(l_assembly => l_assembly.GetType(p_sName))
                .FirstOrDefault(l_type => l_type != null);
        }
    }

    /// <summary>The strings of the loaded modules: every "*.Strings.resources" resource of their assemblies.</summary>
    public class LocalStrings
    {
        public string LoadLocalString(string p_sID)
        {
            string l_sText = Find(p_sID);
            return l_sText ?? p_sID;
        }

        public string LoadLocalString(string p_sID, object p_Owner)
        {
            return LoadLocalString(p_sID);
        }

        public string LoadLocalString(string p_sID, object p_Owner, params object[] p_Args)
        {
            return string.Format(CultureInfo.InvariantCulture, LoadLocalString(p_sID), p_Args);
        }

        public Result LoadLocalString(ref string p_sText, object p_Owner, string p_sID)
        {
            Result result = Result.Success;
            string l_sText = Find(p_sID);
            if (l_sText != null)
            {
                p_sText = l_sText;
            }
            else
            {
                result += new Result(this, 0, ResultSeverity.Error, "String not found: " + p_sID);
            }
            return result;
        }

        private static string Find(string p_sID)
        {
            foreach (Assembly l_assembly in AppDomain.CurrentDomain.GetAssemblies().Where(l_assembly => !l_assembly.IsDynamic))
            {
                foreach (string l_sResource in l_assembly.GetManifestResourceNames().Where(l_name => l_name.EndsWith(".Strings.resources")))
                {
                    string l_sText = new ResourceManager(l_sResource.Substring(0, l_sResource.Length - ".resources".Length), l_assembly)
                        .GetString(p_sID, CultureInfo.InvariantCulture);
                    if (l_sText != null)
                    {
                        return l_sText;
                    }
                }
            }
            return null;
        }
    }

    /// <summary>The signed-in user. This one has purchased no licence.</summary>
    public class User
    {
        public bool HasPurchasedServerLicense(string p_sLicense)
        {
            return false;
        }
    }
}

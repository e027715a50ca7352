/*
 * Static helpers for a WPF program that work in three areas: splitting backslash-separated path
 * strings, showing modal message and question boxes, and reading or writing typed values under a
 * subkey of HKEY_CURRENT_USER. The path helpers only search the string for its last '\\' or '.'
 * and never touch the file system. Each registry reader opens the key read-only and returns "", 0
 * or false when the key or value is absent. On an exception it shows the exception text in a box
 * and returns that same default. Each writer creates the key if needed and returns true on success
 * and false otherwise.
 */
using System;
using System.Linq;
using System.Windows;
using Microsoft.Win32;

namespace dBase
{
    public class Basis
    {
        public static string getProgPath()
        {
            string progPath = "";

            string[] args = Environment.GetCommandLineArgs();
            // The first element holds the program's file name with its path, so the folder is cut
            // from it.
            progPath = args[0];
            int iPos = progPath.LastIndexOf("\\");
            // Keeps everything up to and including the last backslash: "C:\\App\\dBase.exe" gives
            // "C:\\App\\". Without a backslash iPos is -1, so Substring(0, 0) gives "".
            progPath = progPath.Substring(0, iPos + 1);
            // Only takes effect when no backslash was found; the "" from above then becomes "\\".
            if (!progPath.EndsWith("\\")) progPath += "\\";
            return progPath;
        }

        /// <summary>
        /// gets pathname from filename
        /// </summary>
        /// <param name="sPathFilename"></param>
        /// <returns></returns>
        public static string getPath(string sPathFilename)
        {
            // Returns the text before the last backslash, with no trailing backslash:
            // "C:\\a\\b.dbf" gives "C:\\a", and a name without a backslash gives "". The two
            // splitFilename overloads keep the backslash instead.
            int iPos = sPathFilename.LastIndexOf('\\');

            if (iPos >= 0)
            {
                return sPathFilename.Substring(0, iPos);
            }

            return "";
        }

        public static string getLastPath(string sPath)
        {
            // Strings of three characters or less come back unchanged, so a drive root such as
            // "C:\\" stays whole.
            if (sPath.Length <= 3) return sPath;
            if (sPath.EndsWith("\\"))
            {
                // Drops one trailing backslash so that "C:\\a\\b\\" and "C:\\a\\b" both yield "b".
                sPath = sPath.Substring(0, sPath.Length - 1);
            }
            int iPos = sPath.LastIndexOf('\\');

            if (iPos >= 0)
            {
                return sPath.Substring(iPos + 1, sPath.Length - iPos - 1);
            }

            // A string longer than three characters with no backslash gives "".
            return "";
        }
        /// <summary>
        /// Messagebox ausgeben
        /// </summary>
        /// <param name="text"></param>
        /// <param name="title"></param>
        public static void Message(string text, string title)
        {
            MessageBox.Show(text, title, MessageBoxButton.OK, MessageBoxImage.Information);
        }
        public static void ErrorMsg(string text, string title)
        {
            MessageBox.Show(text, title, MessageBoxButton.OK, MessageBoxImage.Error);
        }
        public static string getFilename(string sPathFilename)
        {
            // Returns the part after the last backslash, or the whole string when there is none.
            int iPos = sPathFilename.LastIndexOf('\\');

            if (iPos >= 0)
            {
                return sPathFilename.Substring(iPos + 1);
            }
            return sPathFilename;
        }
        public static string getFilenameExt(string sPathFilename)
        {
            // The dot is searched in the whole string, folders included; the result is lower-cased
            // and has no dot: "Data.DBF" gives "dbf".
            int iPos = sPathFilename.LastIndexOf('.');

            if (iPos >= 0)
            {
                return sPathFilename.Substring(iPos + 1).ToLower();
            }
            return "";
        }
        /// <summary>
        /// splits filenamestring in path and filename
        /// </summary>
        /// <param name="pathFilename"></param>
        /// <param name="path"></param>
        /// <param name="filename"></param>
        public static void splitFilename(string pathFilename, out string path, out string filename)
        {
            // The path part keeps its trailing backslash: "C:\\a\\b.dbf" gives "C:\\a\\" and
            // "b.dbf".
            int iPos = pathFilename.LastIndexOf("\\");
            if (iPos >= 0)
            {
                path = pathFilename.Substring(0, iPos + 1);
                filename = pathFilename.Substring(iPos + 1);
            }
            else
            {
                filename = pathFilename;
                path = "";
            }
        }
        /// <summary>
        /// splits filenamestring in path, name and file extension (with point)
        /// </summary>
        /// <param name="sPathFilename"></param>
        /// <param name="path"></param>
        /// <param name="name"></param>
        /// <param name="ext"></param>
        public static void splitFilename(string sPathFilename, out string path, out string name, out string ext)
        {
            string help = sPathFilename;
            // The path keeps its trailing backslash, and help then holds only the file part.
            int iPos = help.LastIndexOf('\\');

            if (iPos >= 0)
            {
                path = sPathFilename.Substring(0, iPos + 1);
                help = help.Substring(iPos + 1);
            }
            else
                path = "";

            // The dot is searched only in the file part, so dots in folder names are ignored.
            // "C:\\a.b\\c.tar.gz" gives "C:\\a.b\\", "c.tar" and ".gz". The extension keeps its
            // dot.
            iPos = help.LastIndexOf('.');
            if (iPos >= 0)
            {
                name = help.Substring(0, iPos);
                ext = help.Substring(iPos);
            }
            else
            {
                name = help;
                ext = "";
            }
        }
        /// <summary>
        /// changes the fileext of a filestring
        /// </summary>
        /// <param name="sPathFilename"></param>
        /// <param name="sExt"></param>
        /// <returns></returns>
        public static string changeFilenameExt(string sPathFilename, string sExt)
        {
            // Keeps everything up to and including the last dot and appends sExt, so sExt is
            // passed without a dot: ("x.dbf", "txt") gives "x.txt". With no dot the string is
            // returned unchanged, with no extension added.
            int iPos = sPathFilename.LastIndexOf('.');
            if (iPos >= 0)
            {
                return sPathFilename.Substring(0, iPos + 1) + sExt;
            }

            return sPathFilename;
        }
        /// <summary>
        /// Bestätigungsabfrage
        /// </summary>
        /// <param name="message"></param>
        /// <param name="title"></param>
        /// <returns></returns>
        public static MessageBoxResult readYesNoCancel(string message, string title)
        {
            // Returns the raw button result, so callers can tell Yes, No and Cancel apart.
            return MessageBox.Show(message, title, MessageBoxButton.YesNoCancel, MessageBoxImage.Question);
        }
        public static bool readYesNo(string message, string title)
        {
            // True only for Yes; any other result gives false.
            return (MessageBox.Show(message, title, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes);
        }
        /// <summary>
        /// liest Schlüssel aus der Registry
        /// </summary>
        /// <param name="root"></param>
        /// <param name="KeyName"></param>
        /// <returns></returns>
        public static string ReadRegString(string root, string KeyName)
        {
            // root is a subkey path below HKEY_CURRENT_USER. A missing key or value gives "". A
            // value of any other kind is turned into text with ToString.
            try
            {
                string result;
                RegistryKey rk = Registry.CurrentUser.OpenSubKey(root);
                if (rk == null)
                {
                    return "";
                }
                else
                {
                    if (rk.GetValue(KeyName) == null) result = "";
                    else
                    {
                        result = rk.GetValue(KeyName).ToString();
                    }
                }
                return result;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.ToString(),
                    "Writing registry " + KeyName.ToUpper());
                return "";
            }
        }

        /// <summary>
        /// The value is read back as text and parsed with Convert.ToInt64, so both a numeric value
        /// and a numeric string work. Text that does not parse throws, ends in the catch, shows the
        /// box and returns 0.
        /// </summary>
        public static long ReadRegLong(string root, string KeyName)
        {
            try
            {
                long result;
                string help;
                RegistryKey rk = Registry.CurrentUser.OpenSubKey(root);
                if (rk == null)
                {
                    return 0;
                }
                else
                {
                    if (rk.GetValue(KeyName) == null) result = 0;
                    else
                    {
                        help = rk.GetValue(KeyName).ToString();
                        result = Convert.ToInt64(help);
                    }
                }
                return result;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.ToString(),
                    "Reading registry long" + KeyName.ToUpper());
                return 0;
            }
        }

        /// <summary>
        /// Same scheme as ReadRegLong with Convert.ToInt32. A value beyond int range, such as a
        /// stored 5000000000, throws OverflowException and gives 0 after the box.
        /// </summary>
        public static int ReadRegInt(string root, string KeyName)
        {
            try
            {
                int result;
                string help;
                RegistryKey rk = Registry.CurrentUser.OpenSubKey(root);
                if (rk == null)
                {
                    return 0;
                }
                else
                {
                    if (rk.GetValue(KeyName) == null) result = 0;
                    else
                    {
                        help = rk.GetValue(KeyName).ToString();
                        result = Convert.ToInt32(help);
                    }
                }
                return result;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.ToString(),
                    "Reading registry int" + KeyName.ToUpper());
                return 0;
            }
        }
        /// <summary>
        /// A QWord value comes back as a long and is parsed from its text. A value shown with a
        /// leading minus sign makes Convert.ToUInt64 throw, which shows the box and returns 0.
        /// </summary>
        public static ulong ReadRegULong(string root, string KeyName)
        {
            ulong result = 0;
            string help;
            try
            {
                RegistryKey rk = Registry.CurrentUser.OpenSubKey(root);
                if (rk == null)
                {
                    return 0;
                }
                else
                {
                    if (rk.GetValue(KeyName) == null) result = 0;
                    else
                    {
                        help = rk.GetValue(KeyName).ToString();
                        result = Convert.ToUInt64(help);
                    }
                }
                return result;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.ToString(),
                    "Reading registry double" + KeyName.ToUpper());
                return 0;
            }
        }
        public static double ReadRegDouble(string root, string KeyName)
        {
            string help;
            double result = 0.0;
            try
            {
                RegistryKey rk = Registry.CurrentUser.OpenSubKey(root);
                if (rk == null)
                {
                    return 0;
                }
                else
                {
                    if (rk.GetValue(KeyName) == null) result = 0;
                    else
                    {
                        help = rk.GetValue(KeyName).ToString();
                        result = Convert.ToDouble(help);
                    }
                }
                return result;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.ToString(),
                    "Reading registry double" + KeyName.ToUpper());
                return 0;
            }
        }

        /// <summary>
        /// CreateSubKey opens the key for writing, or creates it together with any missing parent
        /// keys. The value is stored as String. An exception shows a box and falls through to
        /// return false.
        /// </summary>
        public static bool WriteRegString(string root, string KeyName, string Value)
        {
            try
            {
                RegistryKey setting = Registry.CurrentUser.CreateSubKey(root);
                if (setting == null)
                {
                    return false;
                }
                else
                {
                    setting.SetValue(KeyName, Value, RegistryValueKind.String);
                    return true;
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.ToString(),
                    "Writing registry string" + KeyName.ToUpper());
            }
            return false;
        }

        /// <summary>
        /// The ulong is written as a 64-bit QWord, so values up to long.MaxValue can be stored this
        /// way; ReadRegULong reads it back through its text form.
        /// </summary>
        public static bool WriteRegULong(string root, string KeyName, ulong Value)
        {
            try
            {
                // An exception from this block, including one raised by SetValue, shows a box and
                // leads to return false.
                RegistryKey setting = Registry.CurrentUser.CreateSubKey(root);
                if (setting == null)
                {
                    return false;
                }
                else
                {
                    setting.SetValue(KeyName, Value, RegistryValueKind.QWord);
                    return true;
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.ToString(),
                    "Writing registry long" + KeyName.ToUpper());
            }
            return false;
        }

        public static bool WriteRegInt(string root, string KeyName, int Value)
        {
            try
            {
                RegistryKey setting = Registry.CurrentUser.CreateSubKey(root);
                if (setting == null)
                {
                    return false;
                }
                else
                {
                    // Stored as DWord; ReadRegInt and ReadRegBool read this kind back.
                    setting.SetValue(KeyName, Value, RegistryValueKind.DWord);
                    return true;
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.ToString(),
                    "Writing registry int" + KeyName.ToUpper());
            }
            return false;
        }

        public static bool WriteRegDouble(string root, string KeyName, double Value)
        {
            try
            {
                RegistryKey setting = Registry.CurrentUser.CreateSubKey(root);
                if (setting == null)
                {
                    return false;
                }
                else
                {
                    // Stored as the current-culture text of the number, not as a binary value, and
                    // ReadRegDouble parses it back.
                    setting.SetValue(KeyName, Value.ToString(), RegistryValueKind.String);
                    return true;
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.ToString(),
                    "Writing registry double" + KeyName.ToUpper());
            }
            return false;
        }

        public static bool ReadRegBool(string root, string KeyName)
        {
            try
            {
                bool result;
                RegistryKey rk = Registry.CurrentUser.OpenSubKey(root);
                if (rk == null)
                {
                    return false;
                }
                else
                {
                    if (rk.GetValue(KeyName) == null) result = false;
                    else
                    {
                        // The boxed value is cast straight to int, so it must be a DWord, as
                        // WriteRegBool writes. A string or QWord value makes the cast throw, shows
                        // the box and returns false.
                        int res = (int)rk.GetValue(KeyName);
                        // Only 1 counts as true; 0, 2 or any other number gives false.
                        result = (res == 1);
                    }
                }
                return result;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.ToString(),
                    "Reading registry bool" + KeyName.ToUpper());
                return false;
            }
        }

        public static bool WriteRegBool(string root, string KeyName, bool Value)
        {
            try
            {
                RegistryKey setting = Registry.CurrentUser.CreateSubKey(root);
                if (setting == null)
                {
                    return false;
                }
                else
                {
                    // Writes 1 or 0 as DWord, the form ReadRegBool expects.
                    if (Value) setting.SetValue(KeyName, 1, RegistryValueKind.DWord);
                    else setting.SetValue(KeyName, 0, RegistryValueKind.DWord);
                    return true;
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.ToString(),
                    "Writing registry bool" + KeyName.ToUpper());
            }
            return false;
        }

    }
}

using System;
using System.Data;
using System.IO;
using System.Web;
using System.Text;
using System.Management;
using System.IO.Ports;
using log4net;
using System.Runtime.Serialization.Json;
using System.Collections.Generic;
using System.Net.Mail;
using System.Security.Principal;
using System.Diagnostics;
using System.Security.Cryptography;

namespace MimeRo
{
    public class HashUtil
    {
        private static string m_strProduct = "HashMemo";
        private static byte[] m_encryptBytes = { 0x01, 0x02, 0x03, 0x04, 0x05 };
        private static HUser LoggedInUser = null;
        private static HConfig HMConfiguration = null;
        /// <summary>
        /// Gets the hash memo cofiguration
        /// </summary>
        /// <returns></returns>
        public static HConfig GetHMConfiguration()
        {
            // The configuration is read from disk once and then cached until SetConfiguration saves
            // another. If loading returns null, nothing is cached and the file is read again on the
            // next call.
            if (HMConfiguration == null)
                HMConfiguration = GetConfiguration();
            return HMConfiguration;
        }

        /// <summary>
        /// Gets the logged in HUser
        /// </summary>
        /// <returns></returns>
        public static HUser GetLoggedInUser()
        {
            try
            {
                // Login happens once per process, and again after SetConfiguration. A failed login
                // leaves the field null, so the next call tries again.
                if (LoggedInUser == null)
                {
                    HConfig hConfig = GetHMConfiguration();
                    if (hConfig != null)
                    {
                        // The server URL must be set before Login, because Login is called on
                        // HashREST with no URL argument.
                        HashREST.URL = hConfig.URL;
                        LoggedInUser = HashREST.Login(hConfig.user, hConfig.password);
                    }
                }
            }
            catch (Exception)
            {
            }
            // Returns null when there is no configuration or no login has succeeded yet.
            return LoggedInUser;
        }

        /// <summary>
        /// Logins in HashMemo
        /// </summary>
        /// <returns></returns>
        public static HUser LogInUser(string strURL, string userName, string passWord)
        {
            try
            {
                HashREST.URL = strURL;
                // If Login throws, the field keeps its earlier value, so a previously logged-in
                // user may be returned.
                LoggedInUser = HashREST.Login(userName, passWord);
            }
            catch (Exception)
            {
            }
            return LoggedInUser;
        }


        /// <summary>
        /// Converts object to Json String
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="t"></param>
        /// <returns></returns>
        public static string ToJson<T>(T t)
        {
            try
            {
                // DataContractJsonSerializer uses the public member names as JSON keys. Renaming a
                // field in the model classes changes the JSON that is read or written.
                DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(T));
                MemoryStream ms = new MemoryStream();
                serializer.WriteObject(ms, t);
                // The serializer writes UTF-8, so the bytes are decoded as UTF-8 to match.
                string retVal = Encoding.UTF8.GetString(ms.ToArray());
                ms.Close();
                return retVal;
            }
            catch (Exception)
            {
            }
            // Returns null on any serialization failure.
            return null;
        }

        /// <summary>
        /// Converts object from a Json String
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="t"></param>
        /// <returns></returns>
        public static T FromJson<T>(string jsonString)
        {
            try
            {
                DataContractJsonSerializer deserializer = new DataContractJsonSerializer(typeof(T));
                // A null jsonString throws inside the try, so the method returns default(T), which
                // is null for classes.
                MemoryStream ms = new MemoryStream(Encoding.UTF8.GetBytes(jsonString));
                T retVal = (T)deserializer.ReadObject(ms);
                return retVal;
            }
            catch (Exception)
            {
            }
            return default(T);
        }
        /// <summary>
        /// Converts string representation of boolean to a typed boolean variable.
        /// </summary>
        /// <param name="strBool"></param>
        /// <returns></returns>
        public static bool StringToBoolean(string strBool)
        {
            bool bReturn = false;
            // Matching ignores case and surrounding spaces, so " yes " gives true. Any other text,
            // including "0", gives false. A null argument throws.
            string strbool = strBool.ToUpper().Trim();
            if (strbool == "1")
                bReturn = true;
            else if (strbool == "TRUE")
                bReturn = true;
            else if (strbool == "YES")
                bReturn = true;
            return bReturn;
        }
        /// <summary>
        /// Converts string representation of integer to a typed int variable.
        /// </summary>
        /// <param name="strInt"></param>
        /// <returns></returns>
        public static int StringToInteger(string strInt)
        {
            try
            {
                // An empty string gives 0. Null, non-numeric text or an overflowing value also
                // give 0 through the catch, so 0 cannot be told apart from a parse failure.
                if (strInt.Length <= 0)
                    return 0;
                int nInt = 0;
                nInt = int.Parse(strInt);
                return nInt;
            }
            catch (Exception)
            {
            }
            return 0;
        }
        /// <summary>
        /// Converts string representation of integer to a typed long variable.
        /// </summary>
        /// <param name="strLong"></param>
        /// <returns></returns>
        public static long StringToLong(string strLong)
        {
            try
            {
                // The same rules as StringToInteger apply, within the long range.
                if (strLong.Length <= 0)
                    return 0;
                long nLong = 0;
                nLong = long.Parse(strLong);
                return nLong;
            }
            catch (Exception)
            {
            }
            return 0;
        }

        /// <summary>
        /// Converts string representation of a number to a typed double variable.
        /// </summary>
        /// <param name="strDouble"></param>
        /// <returns></returns>
        public static double StringToDouble(string strDouble)
        {
            try
            {
                // Parsing follows the current culture, so "1.5" and "1,5" can parse differently
                // depending on the machine.
                if (strDouble.Length <= 0)
                    return 0;
                double dValue = 0;
                dValue = double.Parse(strDouble);
                return dValue;
            }
            catch (Exception)
            {
            }
            return 0;
        }

        /// <summary>
        /// Gets date in DD/MM/YYYY format
        /// </summary>
        /// <param name="strText"></param>
        /// <returns></returns>
        public static string GetDateInDDMMYY(string strText)
        {
            try
            {
                // The input is parsed with the current culture. An unparsable value gives an empty
                // string.
                DateTime d = DateTime.Parse(strText);
                return d.ToString("dd/MM/yyyy");
            }
            catch (Exception)
            {
            }
            return String.Empty;
        }

        /// <summary>
        /// Gets date in MM/DD/YYYY format
        /// </summary>
        /// <param name="strText"></param>
        /// <returns></returns>
        public static string GetDateInMMDDYY(string strText)
        {
            try
            {
                DateTime d = DateTime.Parse(strText);
                return d.ToString("MM/dd/yyyy");
            }
            catch (Exception)
            {
            }
            return String.Empty;
        }

        /// <summary>
        /// Returns the whole days elapsed from d2 to now, as text.
        /// </summary>
        public static string GetDateDiffByCurrent(System.DateTime d2)
        {
            try
            {
                DateTime d1 = System.DateTime.Now;
                TimeSpan diff = d1 - d2;
                // The cast truncates toward zero. A difference of 1.9 days gives "1", and a date
                // 1.9 days in the future gives "-1".
                int days = (int)diff.TotalDays;
                return days.ToString();
            }
            catch (Exception)
            {
            }
            return String.Empty;
        }
        /// <summary>
        /// Converts string representation of date to a DateTime variable.
        /// </summary>
        /// <param name="strDate"></param>
        /// <returns></returns>
        public static DateTime StringToDate(string strDate)
        {
            // On a parse failure the result stays at DateTime.MinValue, so check for that value to
            // detect bad input.
            DateTime d = new DateTime();
            try
            {
                d = DateTime.Parse(strDate);
            }
            catch (Exception)
            {
            }
            return d;
        }

        /// <summary>
        /// Converts string representation of date to a DateTime variable.
        /// </summary>
        /// <param name="strDate"></param>
        /// <param name="sformat"></param>
        /// <returns></returns>
        public static DateTime StringToDate(string strDate, string sformat)
        {

            DateTime d = new DateTime();
            try
            {
                // A null provider means the current culture. The input must match sformat exactly.
                d = DateTime.ParseExact(strDate, sformat, null);
            }
            catch (Exception)
            {
            }
            return d;
        }

        /// <summary>
        /// Converts boolean variable to string.
        /// </summary>
        /// <param name="bBool"></param>
        /// <returns></returns>
        public static string BooleanToString(bool bBool)
        {
            // The output is uppercase, matching the "TRUE"/"FALSE" strings used by the model
            // classes and accepted by StringToBoolean.
            if (bBool)
                return "TRUE";
            return "FALSE";
        }

        /// <summary>
        /// Validate a Date Value
        /// </summary>
        /// <param name="strValue"></param>
        /// <returns></returns>
        public static bool IsValidDate(string strValue)
        {
            try
            {
                DateTime.Parse(strValue);
                return true;
            }
            catch (Exception)
            {
            }
            return false;
        }
        /// <summary>
        /// Validate an integer value
        /// </summary>
        /// <param name="strValue"></param>
        /// <returns></returns>
        public static bool IsValidInteger(string strValue)
        {
            try
            {
                int.Parse(strValue);
                return true;
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Validate a decimal value
        /// </summary>
        /// <param name="strValue"></param>
        /// <returns></returns>
        public static bool IsValidDecimal(string strValue)
        {
            try
            {
                // A comma is turned into a dot before parsing, so "1,5" is tested as "1.5".
                // Parsing still uses the current culture.
                string strV = strValue.Replace(',', '.');
                double.Parse(strV);
                return true;
            }
            catch (Exception)
            {
            }
            return false;
        }
        /// <summary>
        /// Create a folder
        /// </summary>
        /// <param name="strPath"></param>
        /// <returns></returns>
        public static bool CreateFolder(string strPath)
        {
            // A null path throws here, because this check sits outside the try.
            if (strPath.Length <= 0)
                return false;

            try
            {
                DirectoryInfo di = new DirectoryInfo(strPath);
                if (di.Exists == false)
                {
                    di.Create();
                    // Checks the same DirectoryInfo again after Create to confirm the folder now
                    // exists; Exists keeps the value read before Create until it is refreshed.
                    di.Refresh();
                    if (di.Exists == false)
                        return false;
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Gets the extension from a file name
        /// </summary>
        /// <param name="strFileName"></param>
        /// <returns></returns>
        public static string GetFileExtension(string strFileName)
        {
            string strRet = "";
            try
            {
                string strExt = strFileName.ToLower();
                // With no dot, LastIndexOf gives -1 and nPos becomes 0, so the whole lowercased
                // name comes back. "Report.PDF" gives "pdf".
                int nPos = strExt.LastIndexOf('.') + 1;
                strRet = strExt.Substring(nPos);
            }
            catch (Exception)
            {
            }
            return strRet;
        }

        /// <summary>
        /// Replaces the extension of a file name
        /// </summary>
        /// <param name="strFileName"></param>
        /// <returns></returns>
        public static string ReplaceFileExtension(string strFileName, string strExtension)
        {
            string strRet = "";
            try
            {
                // The dot is kept and strExtension is added without one. ("a.txt", "pdf") gives
                // "a.pdf". With no dot, only strExtension is returned.
                int nPos = strFileName.LastIndexOf('.') + 1;
                strRet = strFileName.Substring(0, nPos) + strExtension;
            }
            catch (Exception)
            {
            }
            return strRet;
        }
        /// <summary>
        /// Gets the name of a file from a path
        /// </summary>
        /// <param name="strFileName"></param>
        /// <returns></returns>
        public static string GetFileName(string strFileName)
        {
            string strRet = "";
            try
            {
                string strName = strFileName.Trim();
                // Splits only on backslash. "C:\x\y.doc" gives "y.doc", and a name without a
                // backslash comes back whole.
                int nPos = strName.LastIndexOf('\\') + 1;
                strRet = strName.Substring(nPos);
            }
            catch (Exception)
            {
            }
            return strRet;
        }

        /// <summary>
        /// Gets the name of a file from a path
        /// </summary>
        /// <param name="strFileName"></param>
        /// <returns></returns>
        public static string GetFileName(string strFileName, char pathChar)
        {
            string strRet = "";
            try
            {
                string strName = strFileName.Trim();
                // A trailing separator is dropped first, so "a/b/" with '/' gives "b". An empty
                // string throws here, and the result is "".
                if (strName[strName.Length - 1] == pathChar)
                    strName = strName.Substring(0, (strName.Length - 1));
                int nPos = strName.LastIndexOf(pathChar) + 1;
                strRet = strName.Substring(nPos);
            }
            catch (Exception)
            {
            }
            return strRet;
        }

        /// <summary>
        /// Appends '\' to folder path passed in
        /// </summary>
        /// <param name="inString"></param>
        /// <returns></returns>
        public static string AppendSlash(string inString)
        {
            // An empty input gives just "\". A path already ending in a backslash is returned
            // unchanged.
            string retValStr = @"\";
            if (inString.Length > 0)
            {
                retValStr = inString;
                if (inString[inString.Length - 1] != '\\')
                    retValStr = retValStr + @"\";
            }
            return retValStr;
        }

        /// <summary>
        /// Appends a character to path passed in
        /// </summary>
        /// <param name="inString"></param>
        /// <param name="appChar"></param>
        /// <returns></returns>
        public static string AppendChar(string inString, char appChar)
        {
            // An empty input gives appChar alone. The character is never doubled.
            string retValStr = appChar.ToString();
            if (inString.Length > 0)
            {
                retValStr = inString;
                if (inString[inString.Length - 1] != appChar)
                    retValStr = retValStr + appChar.ToString();
            }
            return retValStr;
        }

        /// <summary>
        /// Checks whether a value is a valid numeric string
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public static bool isNumeric(string val)
        {
            try
            {
                double retNum;
                // NumberStyles.Integer allows a sign and surrounding spaces but no decimal point
                // or thousands separator. "-3" is true and "1.5" is false.
                return Double.TryParse(val, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.CurrentCulture, out retNum);
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Gets the file size of a file
        /// </summary>
        /// <param name="strFileName"></param>
        /// <returns></returns>
        public static long GetFileSize(string strFileName)
        {
            try
            {
                FileInfo f = new FileInfo(strFileName);
                if (f.Exists)
                    return f.Length;
                return 0;
            }
            catch (Exception eX)
            {
                // Only the message of the inner exception is kept in the new one.
                throw new Exception("Error while gettting file size. " + eX.Message);
            }
        }

        /// <summary>
        /// Safely Deletes a file
        /// </summary>
        /// <param name="strFileName"></param>
        public static void SafeDeleteFile(string strFileName)
        {
            try
            {
                FileInfo f = new FileInfo(strFileName);
                if (f.Exists)
                    f.Delete();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Safely Deletes a folder
        /// </summary>
        /// <param name="strFolderName"></param>
        public static void SafeDeleteFolder(string strFolderName)
        {
            try
            {
                DirectoryInfo d = new DirectoryInfo(strFolderName);
                if (d.Exists)
                    d.Delete(true);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Saferly copies a file
        /// </summary>
        /// <param name="strSrcName"></param>
        /// <param name="strDestFile"></param>
        /// <returns></returns>
        public static bool SafeCopyFile(string strSrcName, string strDestFile)
        {
            try
            {
                FileInfo f = new FileInfo(strSrcName);
                if (f.Exists)
                {
                    // CopyTo does not overwrite, so an existing destination makes this return
                    // false.
                    f.CopyTo(strDestFile);
                    return true;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Safely checks whether file exists
        /// </summary>
        /// <param name="strFileName"></param>
        /// <returns></returns>
        public static bool DoesFileExist(string strFileName)
        {
            try
            {
                return File.Exists(strFileName);
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Saferly moves a file
        /// </summary>
        /// <param name="strSrcName"></param>
        /// <param name="strDestFile"></param>
        /// <returns></returns>
        public static bool SafeMoveFile(string strSrcName, string strDestFile)
        {
            try
            {
                FileInfo f = new FileInfo(strSrcName);
                if (f.Exists)
                {
                    // A missing source or an existing destination gives false.
                    f.MoveTo(strDestFile);
                    return true;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Gets current windows user
        /// </summary>
        /// <returns></returns>
        public static string GetWindowsUser()
        {
            try
            {
                return WindowsIdentity.GetCurrent().Name;
            }
            catch (Exception)
            {
            }
            return String.Empty;
        }

        /// <summary>
        /// Gets the application working folder name.
        /// </summary>
        /// <returns></returns>
        public static string GetHashWorkingFolder()
        {
            // Every application folder sits under <TEMP>\HashMemo\ and is created on demand, so
            // callers can write to the returned path at once.
            string strPath = AppendSlash(GetTempFolder()) + m_strProduct + "\\";
            CreateFolder(strPath);
            return strPath;
        }

        /// <summary>
        /// Gets the application db folder name.
        /// </summary>
        /// <returns></returns>
        public static string GetApplicationDatabaseFolder()
        {
            string strPath = GetHashWorkingFolder() + "DB\\";
            CreateFolder(strPath);
            return strPath;
        }

        /// <summary>
        /// Gets the application cache folder name.
        /// </summary>
        /// <returns></returns>
        public static string GetApplicationCacheFolder()
        {
            string strPath = GetHashWorkingFolder() + "Cache\\";
            CreateFolder(strPath);
            return strPath;
        }

        /// <summary>
        /// Gets the application temp folder name.
        /// </summary>
        /// <returns></returns>
        public static string GetApplicationTempFolder()
        {
            string strPath = GetHashWorkingFolder() + "Temp\\";
            CreateFolder(strPath);
            return strPath;
        }

        /// <summary>
        /// Generates a temporary file name
        /// </summary>
        /// <param name="strExtension"></param>
        /// <returns></returns>
        public static string GetApplicationTempFile(string strExtension)
        {
            // A new GUID per call keeps names unique. strExtension is given without a leading dot.
            return GetApplicationTempFolder() + System.Guid.NewGuid().ToString() + "." + strExtension;
        }

        /// <summary>
        /// Copies a file into a unique temporary folder
        /// </summary>
        /// <param name="strFileName"></param>
        /// <returns></returns>
        public static string GetUniqueDocumentFile(string strFileName, string strDocument)
        {
            try
            {
                string strTemp = GetApplicationTempFolder();
                // Each call gets its own GUID subfolder. The file can keep its original name
                // strDocument without clashing with other copies.
                string strTempFolder = strTemp + System.Guid.NewGuid().ToString() + "\\";
                CreateFolder(strTempFolder);
                string strTempDoc = strTempFolder + strDocument;
                // The result of the copy is not checked, so the returned path may not exist if
                // copying failed.
                SafeCopyFile(strFileName, strTempDoc);
                return strTempDoc;
            }
            catch (Exception)
            {
            }
            return String.Empty;
        }

        /// <summary>
        /// Deletes a unique document folder
        /// </summary>
        /// <param name="strFileName"></param>
        /// <returns></returns>
        public static void DeleteUniqueDocumentFile(string strDocument)
        {
            try
            {
                // Everything before the last backslash is the GUID folder made by
                // GetUniqueDocumentFile, so the whole folder is removed with the file.
                string strTempFolder = strDocument.Substring(0, strDocument.LastIndexOf("\\"));
                SafeDeleteFolder(strTempFolder);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Gets the temporary folder from the environment
        /// </summary>
        /// <returns></returns>
        private static string GetTempFolder()
        {
            // Outside Windows TEMP is usually unset; the system temp folder stands for it there.
            string strTemp = Environment.GetEnvironmentVariable("TEMP") ?? Path.GetTempPath();
            // Falls back to TMP when TEMP is not an existing folder.
            if (ValidateFolder(strTemp) == false)
                strTemp = Environment.GetEnvironmentVariable("TMP");
            return strTemp;
        }

        /// <summary>
        /// Validates whether a folder exists
        /// </summary>
        /// <param name="strPath"></param>
        /// <returns></returns>
        public static bool ValidateFolder(string strPath)
        {
            if (strPath.Length <= 0)
                return false;

            try
            {
                DirectoryInfo di = new DirectoryInfo(strPath);
                if (di.Exists == false)
                {
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Validates a file name, removes wild chars
        /// </summary>
        /// <param name="strFile"></param>
        /// <returns></returns>
        public static string ValidateFileName(string strFile)
        {
            string strNewFile = strFile;

            // Each invalid file-name character is replaced by '_'. "a:b?.txt" gives "a_b_.txt".
            char[] cChars = Path.GetInvalidFileNameChars();
            foreach (char invalidChar in cChars)
                strNewFile = strNewFile.Replace(invalidChar, '_');
            return strNewFile;
        }

        /// <summary>
        /// Initialize JSON DB. Creates the DB folder and returns the JSON DB file name
        /// </summary>
        /// <param name="strPath"></param>
        /// <returns></returns>
        public static string InitializeLocalJSONDB()
        {
            try
            {
                string strPath = GetHashWorkingFolder() + "DB\\";
                CreateFolder(strPath);
                string strFile = strPath + HashUtil.m_strProduct + ".json";
                return strFile;
            }
            catch (Exception eX)
            {
                throw eX;
            }
        }

        /// <summary>
        /// Gets a document's content stream
        /// </summary>
        /// <param name="strFileName"></param>
        /// <returns></returns>
        public static byte[] GetFileStream(string strFileName, int nPosition, int nChunkSize)
        {
            try
            {
                byte[] fStream;
                FileStream fs = new FileStream(strFileName, FileMode.Open, FileAccess.Read);
                try
                {
                    BinaryReader r = new BinaryReader(fs);
                    // Reading starts at byte nPosition. Near the end of the file ReadBytes returns
                    // fewer than nChunkSize bytes, and past the end it returns an empty array.
                    r.BaseStream.Position = nPosition;
                    fStream = r.ReadBytes(nChunkSize);
                    r.Close();
                    fs.Close();
                    return fStream;
                }
                catch (Exception eX)
                {
                    fs.Close();
                    throw eX;
                }
            }
            catch (Exception eX)
            {
                throw eX;
            }
        }
        /// <summary>
        /// Gets a valid file name
        /// </summary>
        /// <param name="strFileName"></param>
        /// <returns></returns>
        public static string GetValidFileName(string strFileName)
        {
            try
            {
                // Reserved characters become '-' and ".msg" is always added. "Re: a/b?" gives "Re-
                // a-b-.msg".
                string strValid = strFileName.Replace('?', '-');
                strValid = strValid.Replace(':', '-');
                strValid = strValid.Replace('/', '-');
                strValid = strValid.Replace('\\', '-');
                strValid = strValid.Replace('*', '-');
                strValid = strValid.Replace('\"', '-');
                strValid = strValid.Replace('<', '-');
                strValid = strValid.Replace('>', '-');
                strValid = strValid.Replace('|', '-');
                strValid = strValid + ".msg";
                return strValid;
            }
            catch (Exception)
            {
            }
            // Reached only when strFileName is null.
            return "Email.msg";
        }

        /// <summary>
        /// Gets the contents of a file into a string
        /// </summary>
        /// <param name="strFileName"></param>
        /// <returns></returns>
        public static string ReadFileToString(string strFileName)
        {
            try
            {
                // Returns null when the file cannot be read.
                return File.ReadAllText(strFileName);
            }
            catch (Exception)
            {
            }
            return null;
        }


        /// <summary>
        /// Writes the string into a file
        /// </summary>
        /// <param name="strFileName"></param>
        /// <returns></returns>
        public static void SaveStringToFile(string strFileName, string strText)
        {
            try
            {
                File.WriteAllText(strFileName, strText);
            }
            catch (Exception eX)
            {
                throw eX;
            }
        }
        /// <summary>
        /// Gets a file's content stream
        /// </summary>
        /// <param name="strFileName"></param>
        /// <returns></returns>
        public static byte[] GetFileStream(string strFileName)
        {
            try
            {
                return File.ReadAllBytes(strFileName);
            }
            catch (Exception eX)
            {
                throw eX;
            }
        }
        /// <summary>
        /// Creates a temp file from byte stream, with given length. Adds GUID & given extension to the file name.
        /// </summary>
        /// <param name="fstream"></param>
        /// <param name="nLength"></param>
        /// <param name="extension"></param>
        /// <returns></returns>
        public static string CreateTempFileFromStream(byte[] fstream, int nLength, string extension)
        {
            try
            {
                string strUserFolder = GetHashWorkingFolder();
                string strTempFolder = strUserFolder + "Temp\\";
                CreateFolder(strTempFolder);
                string strTempFile = strTempFolder + System.Guid.NewGuid().ToString() + "." + extension;
                FileStream fs = new FileStream(strTempFile, FileMode.Create, FileAccess.Write);
                try
                {
                    BinaryWriter w = new BinaryWriter(fs);
                    // Only the first nLength bytes of fstream are written, so the buffer may be
                    // larger than the data.
                    w.Write(fstream, 0, nLength);
                    w.Close();
                    fs.Close();
                }
                catch (Exception eX)
                {
                    fs.Close();
                    throw eX;
                }
                return strTempFile;
            }
            catch (Exception eX)
            {
                throw eX;
            }
        }

        /// <summary>
        /// Append stream to file
        /// </summary>
        /// <param name="strFileName"></param>
        /// <param name="fstream"></param>
        /// <param name="length"></param>
        public static void AppendStreamToFile(string strFileName, byte[] fstream, int length)
        {
            try
            {
                // Append mode creates the file if it does not exist and otherwise writes after the
                // current end. This allows a file to be built up chunk by chunk.
                FileStream fs = new FileStream(strFileName, FileMode.Append, FileAccess.Write);
                try
                {
                    BinaryWriter w = new BinaryWriter(fs);
                    w.Write(fstream, 0, length);
                    w.Close();
                    fs.Close();
                }
                catch (Exception eX)
                {
                    fs.Close();
                    throw eX;
                }
            }
            catch (Exception eX)
            {
                throw eX;
            }
        }


        /// <summary>
        /// Gets all the serial ports in the system
        /// </summary>
        /// <returns></returns>
        public static string[] GetSerialPorts()
        {
            try
            {
                return SerialPort.GetPortNames();
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// GWets strings broken into delimited chars
        /// </summary>
        /// <param name="strString"></param>
        /// <param name="cDelimiter"></param>
        /// <returns></returns>
        public static List<string> GetDelimitedStrings(string strString, char cDelimiter)
        {
            List<string> listStrings = new List<string>();
            char[] delimiter = new char[] { cDelimiter };
            // An empty input gives a list with one empty string. Neighbouring delimiters give
            // empty entries.
            string[] nums = strString.Split(delimiter);
            int nlen = nums.Length;
            for (int i = 0; i < nlen; i++)
            {
                listStrings.Add(nums[i]);
            }
            return listStrings;
        }

        /// <summary>
        /// Decrypts a Base64 string
        /// </summary>
        /// <param name="strInput"></param>
        /// <returns></returns>
        public static string DecryptString(string strInput)
        {
            try
            {
                // DPAPI with CurrentUser scope means only the same Windows user can decrypt the
                // value. The entropy bytes must be the same ones EncryptString used, or Unprotect
                // fails.
                return Encoding.Unicode.GetString(ProtectedData.Unprotect(Convert.FromBase64String(strInput), m_encryptBytes, DataProtectionScope.CurrentUser));
            }
            catch (Exception)
            {
            }
            // On any failure the input comes back as is, so callers cannot tell a decrypted value
            // from an undecrypted one.
            return strInput;
        }

        /// <summary>
        /// Encrypts a string to Base64
        /// </summary>
        /// <param name="strInput"></param>
        /// <returns></returns>
        public static string EncryptString(string strInput)
        {
            try
            {
                // Unicode (UTF-16) is used to match the decoding in DecryptString. Changing the
                // encoding on one side only would corrupt stored passwords.
                return Convert.ToBase64String(ProtectedData.Protect(Encoding.Unicode.GetBytes(strInput), m_encryptBytes, DataProtectionScope.CurrentUser));
            }
            catch (Exception)
            {
            }
            // If protection fails, the plaintext is returned and would be saved as is.
            return strInput;
        }

        /// <summary>
        /// Encode to base 64
        /// </summary>
        /// <param name="plainText"></param>
        /// <returns></returns>
        public static string Base64Encode(string plainText)
        {
            byte[] plainTextBytes = System.Text.Encoding.UTF8.GetBytes(plainText);
            return System.Convert.ToBase64String(plainTextBytes);
        }

        /// <summary>
        /// Decodes from base 64
        /// </summary>
        /// <param name="base64EncodedData"></param>
        /// <returns></returns>
        public static string Base64Decode(string base64EncodedData)
        {
            byte[] base64EncodedBytes = System.Convert.FromBase64String(base64EncodedData);
            return System.Text.Encoding.UTF8.GetString(base64EncodedBytes);
        }

        /// <summary>
        /// Returns the names of running processes whose names contain strName, ignoring case, one
        /// per line. It returns an empty string when none match.
        /// </summary>
        public static string GetProcess(string strName)
        {
            Process[] processlist = Process.GetProcesses();
            string strlist = string.Empty;
            foreach (Process theprocess in processlist)
            {
                // An empty strName matches every process.
                if (theprocess.ProcessName.ToLower().Trim().Contains(strName.ToLower().Trim()))
                    strlist = strlist + theprocess.ProcessName + "\n";
            }
            return strlist;
        }

        /// <summary>
        /// Initialize Configuration
        /// </summary>
        /// <returns></returns>
        private static HConfig GetConfiguration()
        {
            try
            {
                // The file is always <TEMP>\HashMemo\DB\HashMemo.json. SetConfiguration resolves
                // the same path, so reads and writes stay in step.
                string FileName = HashUtil.InitializeLocalJSONDB();
                string strJson = ReadFileToString(FileName);
                HConfig hConfig = FromJson<HConfig>(strJson);
                // DecryptString returns its input unchanged when it cannot decrypt. A password
                // stored in the file as plain text therefore passes through as is instead of
                // failing.
                hConfig.password = DecryptString( hConfig.password );
                return hConfig;
            }
            catch (Exception)
            {
            }
            // A missing file, unreadable JSON or null fields all end up here as null.
            return null;
        }

		/// <summary>
        /// Sets Configuration
        /// </summary>
        /// <returns></returns>
        public static void SetConfiguration(HConfig hc)
        {
            if (hc == null)
                return;
			// The caller's plaintext password is kept here because the encryption below writes
			// into the same object. It is put back on both the success and failure paths, so the
			// caller's HConfig never ends up holding the encrypted text.
			string strPassword = hc.password;
            try
            {
				
                string FileName = HashUtil.InitializeLocalJSONDB();
                // Only the copy written to disk holds the encrypted password. The field is swapped
                // just long enough to serialize it.
                hc.password = EncryptString(hc.password);
                string strConfig = ToJson<HConfig>(hc);
                SaveStringToFile(FileName, strConfig);
                // The next GetHMConfiguration reads the saved file and GetLoggedInUser logs in again.
                HMConfiguration = null;
                LoggedInUser = null;
				// Restores the plaintext so the caller can go on using this object, for example to
				// log in.
				hc.password = strPassword;
            }
            catch (Exception)
            {
				// Restores the plaintext here too, in case encryption, serialization or the write
				// failed partway.
				hc.password = strPassword;
            }
        }
    }
}

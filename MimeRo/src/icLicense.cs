/*
 * Generates and checks 35-character license keys and 15-character machine serial numbers. A serial
 * scatters 12 characters into fixed slots: they come from the first 12-hex-digit MAC address, or
 * else from the disk volume serial, or else from a GUID-derived string. It also marks which source
 * was used and which product it is for. CreateLicenseKey writes six kinds of data at fixed
 * positions: type, binding and product characters, an encoded issue day, the period, and the 12
 * machine characters recovered from a serial. GetLicenseInfo and UpdateEvalInfo read and rewrite
 * those same positions, and EvaluateLicense chains unformatting, decoding, product and machine
 * checks, and day counting. The position tables and offset tables in the writer and the readers
 * must stay identical.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Management;
using System.Collections;

namespace MimeRo
{
  public class icLicense
  {
    /// <summary>
    /// Each of these four strings is the character alphabet for one license type. A key carries two
    /// characters from the same alphabet, and no character appears in two of them, so one character
    /// is enough to identify the type.
    /// </summary>
    static string _strEvalType = "EA73";
    static string _strTimeEvalType = "2C59";
    static string _strPermanentType = "04BF";
    static string _strTimePermType = "168D";

    /// <summary>
    /// Alphabets for the binding kinds, used the same way as the type alphabets: unbound, disk
    /// volume serial and MAC address. They share no character.
    /// </summary>
    static string _strNotBound = "029DB";
    static string _strHDDSerial = "A3845";
    static string _strMACAdd = "617CFE";

    /// <summary>
    /// Class-wide counter advanced on every GetKeyCharacter call, so repeated picks from one
    /// alphabet vary.
    /// </summary>
    static int _nSequence = 4637;
    protected static readonly log4net.ILog logManager = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

    /// <summary>
    /// Queries WMI Win32_LogicalDisk and returns the VolumeSerialNumber of the first disk that
    /// reports a non-empty one. It returns an empty string when no disk does or when the query
    /// throws.
    /// </summary>
    public static string GetHardDiskID()
    {
      try
      {
        ManagementClass mangnmt = new ManagementClass("Win32_LogicalDisk");
        ManagementObjectCollection mcol = mangnmt.GetInstances();
        string result = string.Empty;
        foreach (ManagementObject strt in mcol)
        {
          result = Convert.ToString(strt["VolumeSerialNumber"]);
          if (!string.IsNullOrEmpty(result)) return result;
        }
        return result;
      }
      catch (Exception ex)
      {
        logManager.Error("Exception in icLicense.GetHardDiskID(). Message: " + ex.StackTrace);
        return string.Empty;
      }
    }
    /// <summary>
    /// Returns the first adapter address that formats to exactly 12 hex digits, that is 6 bytes.
    /// Adapters with no physical address format to an empty string and are skipped. The result is
    /// empty when no adapter qualifies.
    /// </summary>
    public static string GetUnformattedMACAddress()
    {
      try
      {
        string strMACId = string.Empty;
        ArrayList macAddresses = GetMACAddresses();

        foreach (string macAddress in macAddresses)
        {
          if (macAddress.Length == 12)
          {
            strMACId = macAddress;
            break;
          }
        }
        return strMACId;
      }
      catch (Exception ex)
      {
        logManager.Error("Exception in icLicense.GetMACAddress(). Message: " + ex.StackTrace);
        return string.Empty;
      }
    }

    /// <summary>
    /// Returns the MAC Addresses of all Network Cards in Computer
    /// </summary>
    /// <returns>[ArrayList] MAC Addresses</returns>
    private static ArrayList GetMACAddresses()
    {
      // The list is created before the try block so that the catch can return whatever addresses
      // were gathered before a failure.
      ArrayList MacAddresses = new ArrayList();
      try
      {
        System.Net.NetworkInformation.IPGlobalProperties computerProperties = System.Net.NetworkInformation.IPGlobalProperties.GetIPGlobalProperties();
        System.Net.NetworkInformation.NetworkInterface[] nics = System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces();
        if (nics == null || nics.Length < 1)
        {
          return MacAddresses;
        }

        foreach (System.Net.NetworkInformation.NetworkInterface adapter in nics)
        {
          System.Net.NetworkInformation.IPInterfaceProperties properties = adapter.GetIPProperties();
          System.Net.NetworkInformation.PhysicalAddress address = adapter.GetPhysicalAddress();
          // Each byte becomes two uppercase hex digits with no separators, so a 6-byte address
          // yields a 12-character string. EvaluateBinding compares the key's machine characters
          // with this exact form.
          byte[] bytes = address.GetAddressBytes();
          string mac = "";
          for (int i = 0; i < bytes.Length; i++)
          {
            mac = mac + bytes[i].ToString("X2");
          }
          MacAddresses.Add(mac);
        }
        return MacAddresses;
      }
      catch (Exception ex)
      {
        logManager.Error("Exception in icLicense.GetMacAddresses(). Message: " + ex.Message + " Stack : " + ex.StackTrace);
        return MacAddresses;
      }
    }

    /// <summary>
    /// Reads the type from positions 7 and 22, where CreateLicenseKey writes it. Position 7 chooses
    /// the type, and position 22 must come from the same alphabet, otherwise the result is UNKNOWN.
    /// A wrong length or an exception gives -1.
    /// </summary>
    private static int GetLicenseType(string strLicenseKey)
    {
      try
      {
        // Check the key is of the correct length
        if (strLicenseKey.Length != 35) return -1;

        char chLicense1 = strLicenseKey[7];
        char chLicense2 = strLicenseKey[22];

        // The case labels 1 to 4 are compared with the enum values GetCharLicenseType returns for
        // permanent, time-permanent, evaluation and time-evaluation, in that order.
        switch (GetCharLicenseType(chLicense1))
        {
          case 1:
            if (CheckKeyType(chLicense2, _strPermanentType))
              return (int)ICConstants.LICENSETYPE_ENUM.PERMANENT;
            break;

          case 2:
            if (CheckKeyType(chLicense2, _strTimePermType))
              return (int)ICConstants.LICENSETYPE_ENUM.TIMEPERMANENT;
            break;

          case 3:
            if (CheckKeyType(chLicense2, _strEvalType))
              return (int)ICConstants.LICENSETYPE_ENUM.EVALUATION;
            break;

          case 4:
            if (CheckKeyType(chLicense2, _strTimeEvalType))
              return (int)ICConstants.LICENSETYPE_ENUM.TIMEEVALUATION;
            break;
        }
        return (int)ICConstants.LICENSETYPE_ENUM.UNKNOWN;
      }
      catch (Exception ex)
      {
        logManager.Error("Exception in icLicense.GetLicenseType(). Message: " + ex.StackTrace);
        return -1;
      }
    }
    
    /// <summary>
    /// Membership test: returns true when chType is one of the characters of strKeyType. The
    /// comparison is case-sensitive.
    /// </summary>
    private static bool CheckKeyType(char chType, string strKeyType)
    {
      try
      {
        for (int i = 0, n = strKeyType.Length; i < n; i++)
        {
          if (chType == strKeyType[i])
            return true;
        }
        return false;
      }
      catch (Exception ex)
      {
        logManager.Error("Exception in icLicense.CheckkeyType(). Message: " + ex.StackTrace);
        return false;
      }
    }

    /// <summary>
    /// Returns the type whose alphabet contains the character. Because the alphabets are disjoint,
    /// the order of the checks does not change the result.
    /// </summary>
    private static int GetCharLicenseType(char chType)
    {
      try
      {
        if (CheckKeyType(chType, _strPermanentType))
          return (int)ICConstants.LICENSETYPE_ENUM.PERMANENT;
        if (CheckKeyType(chType, _strTimePermType))
          return (int)ICConstants.LICENSETYPE_ENUM.TIMEPERMANENT;
        if (CheckKeyType(chType, _strEvalType))
          return (int)ICConstants.LICENSETYPE_ENUM.EVALUATION;
        if (CheckKeyType(chType, _strTimeEvalType))
          return (int)ICConstants.LICENSETYPE_ENUM.TIMEEVALUATION;

        return (int)ICConstants.LICENSETYPE_ENUM.UNKNOWN;
      }
      catch (Exception ex)
      {
        logManager.Error("Exception in icLicense.GetCharLicenseType(). Message: " + ex.StackTrace);
        return (int)ICConstants.LICENSETYPE_ENUM.UNKNOWN;
      }
    }

    /// <summary>
    /// Binding counterpart of GetCharLicenseType. A character outside all three binding alphabets
    /// gives UNDEFINED.
    /// </summary>
    private static int GetCharBoundTo(char chType)
    {
      try
      {
        if (CheckKeyType(chType, _strNotBound))
          return (int)ICConstants.BINDTYPE_ENUM.NOTBOUND;
        if (CheckKeyType(chType, _strMACAdd))
          return (int)ICConstants.BINDTYPE_ENUM.MACROUTER;
        if (CheckKeyType(chType, _strHDDSerial))
          return (int)ICConstants.BINDTYPE_ENUM.HDDSERIAL;
        return (int)ICConstants.BINDTYPE_ENUM.UNDEFINED;
      }
      catch (Exception ex)
      {
        logManager.Error("Exception in icLicense.GetCharBoundTo(). Message: " + ex.StackTrace);
        return (int)ICConstants.BINDTYPE_ENUM.UNDEFINED;
      }
    }

    /// <summary>
    /// Reads the binding from positions 0 and 17. Both characters must fall in the same binding
    /// alphabet, otherwise the result is UNDEFINED. A wrong length or an exception gives -1.
    /// </summary>
    private static int GetLicenseBoundTo(string strLicenseKey)
    {
      try
      {
        // Check the key is of the correct length
        if (strLicenseKey.Length != 35) return -1;

        char chBind1 = strLicenseKey[0];
        char chBind2 = strLicenseKey[17];

        switch (GetCharBoundTo(chBind1))
        {
          case 1:
            if (CheckKeyType(chBind2, _strNotBound))
              return (int)ICConstants.BINDTYPE_ENUM.NOTBOUND;
            break;

          case 2:
            if (CheckKeyType(chBind2, _strMACAdd))
              return (int)ICConstants.BINDTYPE_ENUM.MACROUTER;
            break;

          case 3:
            if (CheckKeyType(chBind2, _strHDDSerial))
              return (int)ICConstants.BINDTYPE_ENUM.HDDSERIAL;
            break;
        }
        return (int)ICConstants.BINDTYPE_ENUM.UNDEFINED;
      }
      catch (Exception ex)
      {
        logManager.Error("Exception in icLicense.GetLicenseBoundTo(). Message: " + ex.StackTrace);
        return -1;
      }
    }
       
    /// <summary>
    /// Reads the product from positions 29 and 33, where CreateLicenseKey writes the product
    /// character.
    /// </summary>
    private static int GetLicensedProduct(string strLicenseKey)
    {
      try
      {
        // Check the key is of the correct length
        if (strLicenseKey.Length != 35) return -1;

        //  Pick the characters 
        char chProd1 = strLicenseKey[29];
        char chProd2 = strLicenseKey[33];

        return GetCharProductLicensedTo(chProd1, chProd2);
      }
      catch (Exception ex)
      {
        logManager.Error("Exception in icLicense.GetLicensedProduct(). Message: " + ex.StackTrace);
        return 0;
      }
    }

    /// <summary>
    /// Builds the date segment of a key. It has 7 hex digits of offset year and day-of-year, 4 hex
    /// digits of period plus OFFSET_BIND, and 4 hex digits of balance plus OFFSET_TIEM, followed by
    /// GUID-derived characters. CreateLicenseKey uses the first 17 characters of the result.
    /// </summary>
    private static string GetTimeBasedDateString(int nEvalDays, int lictype, int bindtype)
    {
      try
      {
        // Clamps the period to 1..999: zero or negative becomes 30 and anything above 999 becomes
        // 999. Even the largest offset plus 999, 3102 + 999 = 4101 (hex 1005), still fits in four
        // hex digits.
        if (nEvalDays <= 0)
          nEvalDays = 30;

        if (nEvalDays > 999)
          nEvalDays = 999;

        // Per-type year offset. The value 602 is used for any other type. GetLicenseInfo subtracts
        // the same table, so both copies must change together.
        int OFFSET_CHAR = 602;
        switch (lictype)
        {
          case (int)ICConstants.LICENSETYPE_ENUM.PERMANENT:
            OFFSET_CHAR = 759;
            break;
          case (int)ICConstants.LICENSETYPE_ENUM.TIMEPERMANENT:
            OFFSET_CHAR = 1903;
            break;
          case (int)ICConstants.LICENSETYPE_ENUM.EVALUATION:
            OFFSET_CHAR = 815;
            break;
          case (int)ICConstants.LICENSETYPE_ENUM.TIMEEVALUATION:
            OFFSET_CHAR = 1298;
            break;
        }

        // Per-binding offsets added to the period and to the balance. The same table appears in
        // GetLicenseInfo and UpdateEvalInfo.
        int OFFSET_BIND = 98;
        int OFFSET_TIEM = 1307;
        switch(bindtype)
        {
          case (int)ICConstants.BINDTYPE_ENUM.NOTBOUND:
              OFFSET_BIND = 493;
              OFFSET_TIEM = 3102;
            break;
          case (int)ICConstants.BINDTYPE_ENUM.MACROUTER:
              OFFSET_BIND = 2043;
              OFFSET_TIEM = 1832;
            break;
          case (int)ICConstants.BINDTYPE_ENUM.HDDSERIAL:
              OFFSET_BIND = 1357;
              OFFSET_TIEM = 934;
            break;
          case (int)ICConstants.BINDTYPE_ENUM.SYSCOnfig:
              OFFSET_BIND = 1832;
              OFFSET_TIEM = 739;
            break;
        }

        // At creation the balance equals the whole period, so both fields start from the same day
        // count. For example, 30 days MAC-bound gives 2043 + 30 = 2073 (hex 0819) and 1832 + 30 =
        // 1862 (hex 0746).
        int inclBalDays = OFFSET_BIND + nEvalDays;
        int evalBalDays = OFFSET_TIEM + nEvalDays;

        DateTime currDate = DateTime.Now.Date;

        int year = currDate.Year;
        int dayofyear = currDate.DayOfYear;

        // Example: a year 15 past 2009 with type offset 759 gives 774, and 774 × 1000 plus day 45
        // gives 774045. That is hex BCF9D, padded to "00BCF9D". Keeping day-of-year below 1000
        // lets GetLicenseInfo split the value with / 1000 and % 1000.
        int year_days = (year-2009) + OFFSET_CHAR;
        year_days = (year_days * 1000) + dayofyear;

        string strYrDDD = year_days.ToString("x");
        strYrDDD = strYrDDD.PadLeft(7, '0').ToUpper();

        string strIncDays = inclBalDays.ToString("x");
        strIncDays = strIncDays.PadLeft(4, '0').ToUpper();

        string strEvlDays = evalBalDays.ToString("x");
        strEvlDays = strEvlDays.PadLeft(4, '0').ToUpper();

        string strDatStr = strYrDDD + strIncDays + strEvlDays;

        char[] sysArray = new char[50];
        Guid BoundGuid = new Guid();
        string strBoundGuid = BoundGuid.ToString();
        int nLength = strBoundGuid.Length;
        int nCntr = 0;
        // Collects digits from the second half of the GUID string and stops after two.
        for (int i = nLength / 2; i < nLength; i++)
        {
          char chr = strBoundGuid[i];
          if (Char.IsDigit(chr))
          {
            sysArray[nCntr] = chr;
            nCntr++;
            if (nCntr > 1)
            {
              break;
            }
          }
        }
        string strSys = new string(sysArray);
        strSys = strSys.PadLeft(2, 'E');

        strDatStr += strSys;

        return strDatStr;
      }
      catch (Exception ex)
      {
        logManager.Error("Exception in icLicense.GetLicensedProduct(). Message: " + ex.StackTrace);
        throw ex;
      }
    }
            
    /// <summary>
    /// Picks the character at index (sequence + current millisecond) mod alphabet length. Example:
    /// the first call has sequence 4638; at millisecond 250 that gives 4888, and 4888 mod 4 = 0, so
    /// the first character is chosen. The 9 ms sleep lets the millisecond term move between
    /// back-to-back calls.
    /// </summary>
    private static char GetKeyCharacter(string strKeyString)
    {
      System.Threading.Thread.Sleep(9);
      DateTime dtNow = DateTime.Now;
      _nSequence++;

      int nRand = _nSequence + dtNow.Millisecond;
      int nKeyLen = strKeyString.Length;

      int nIndex = (nRand % nKeyLen);

      return strKeyString[nIndex];
    }

    /// <summary>
    /// Returns a character drawn from the alphabet of the given type, or '0' for any other value.
    /// </summary>
    private static char GetLicenseTypeKeyCharacter(int licType)
    {
      switch (licType)
      {
        case (int)ICConstants.LICENSETYPE_ENUM.PERMANENT:
          return GetKeyCharacter(_strPermanentType);
        case (int)ICConstants.LICENSETYPE_ENUM.TIMEPERMANENT:
          return GetKeyCharacter(_strTimePermType);
        case (int)ICConstants.LICENSETYPE_ENUM.EVALUATION:
          return GetKeyCharacter(_strEvalType);
        case (int)ICConstants.LICENSETYPE_ENUM.TIMEEVALUATION:
          return GetKeyCharacter(_strTimeEvalType);
        default:
          return '0';
      }
    }
    
    private static char GetBindTypeKeyCharacter(int bindType)
    {
      switch (bindType)
      {
        case (int)ICConstants.BINDTYPE_ENUM.NOTBOUND:
          return GetKeyCharacter(_strNotBound);
        case (int)ICConstants.BINDTYPE_ENUM.MACROUTER:
          return GetKeyCharacter(_strMACAdd);
        case (int)ICConstants.BINDTYPE_ENUM.HDDSERIAL:
          return GetKeyCharacter(_strHDDSerial);
        default:
          return '0';
      }
    }

    /// <summary>
    /// Product characters are fixed, not drawn from an alphabet. GetCharProductLicensedTo maps them
    /// back, so the two tables must change together.
    /// </summary>
    private static char GetProductKeyCharacter(int prodType)
    {
      switch (prodType)
      {
        case (int)ICConstants.PRODTYPE_ENUM.PRODUCTIVITILITE:
          return 'E';
        case (int)ICConstants.PRODTYPE_ENUM.QLITE:
          return 'C';
        case (int)ICConstants.PRODTYPE_ENUM.QFILENET:
          return '8';
        case (int)ICConstants.PRODTYPE_ENUM.QSHAREPOINT:
          return '6';
        case (int)ICConstants.PRODTYPE_ENUM.QALFRESCO:
          return '7';
        default:
          return '0';
      }
    }

    /// <summary>
    /// An unbound key gets GetEncryptedString filler. Any other binding gets the 12 machine
    /// characters recovered from the customer's serial.
    /// </summary>
    private static string GetBindingString(int bindType, string strSerial)
    {
      if (bindType == (int)ICConstants.BINDTYPE_ENUM.NOTBOUND)
        return GetEncryptedString();
      else
        return GetEncryptedStringFromSerial(strSerial);
    }

    /// <summary>
    /// Copies up to 12 letters or digits from the second half of a GUID string into a 15-slot
    /// buffer.
    /// </summary>
    private static string GetEncryptedString()
    {
      char[] sysArray = new char[15];
      Guid BoundGuid = new Guid();
      string strBoundGuid = BoundGuid.ToString();
      int nLength = strBoundGuid.Length;
      int nCntr = 0;
      for (int i = nLength / 2; i < nLength; i++)
      {
        char chr = strBoundGuid[i];
        if (Char.IsLetterOrDigit(chr))
        {
          sysArray[nCntr] = chr;
          nCntr++;
          if (nCntr > 11)
          {
            break;
          }
        }
      }
      string strSys = new string(sysArray);
      strSys.PadLeft(12, 'B');

      return strSys;
    }

    /// <summary>
    /// Reverses the scatter CreateSerialNumber applies: serial position 8 goes back to slot 0,
    /// position 2 to slot 1, and so on, rebuilding the 12 machine characters. Marker positions 6,
    /// 11 and 13 are skipped. A serial that is not 15 characters falls back to GetEncryptedString.
    /// </summary>
    private static string GetEncryptedStringFromSerial(string strSerial)
    {
      if (strSerial.Length != 15)
        return GetEncryptedString();

      char[] sysArray = new char[12];

      sysArray[0] = strSerial[8];
      sysArray[1] = strSerial[2];
      sysArray[2] = strSerial[9];
      sysArray[3] = strSerial[14];

      sysArray[4] = strSerial[7];
      sysArray[5] = strSerial[4];
      sysArray[6] = strSerial[12];
      sysArray[7] = strSerial[10];

      sysArray[8] = strSerial[3];
      sysArray[9] = strSerial[0];
      sysArray[10] = strSerial[1];
      sysArray[11] = strSerial[5];

      return new string(sysArray);
    }

    /// <summary>
    /// Builds a 15-character serial from the first available source: the MAC address first, then
    /// the disk volume serial, then the GUID-derived string. The first 12 characters of the source
    /// are scattered into fixed slots, with the product character at 11 and 13 and a source marker
    /// at 6.
    /// </summary>
    public static string CreateSerialNumber(int prodType)
    {
      try
      {
        int nSerialType = 2; // 1 = UUID, 2 = MAC Address, 3 = HDD SERIAL.
        string strUnformattedSerial = GetUnformattedMACAddress();
        if (strUnformattedSerial.Length <= 0)
        {
          strUnformattedSerial = GetUnformattedHDDAddress();
          if (strUnformattedSerial.Length <= 0)
          {
            strUnformattedSerial = GetEncryptedString();
            nSerialType = 1;
          }
          else
          {
            nSerialType = 3;
            strUnformattedSerial.PadRight(12, 'D');
          }
        }

        // GetEncryptedStringFromSerial undoes this exact mapping, so both must change together.
        char[] chSerial = new char[15];

        chSerial[8]  = strUnformattedSerial[0];
        chSerial[2]  = strUnformattedSerial[1];
        chSerial[9]  = strUnformattedSerial[2];
        chSerial[14] = strUnformattedSerial[3];
        chSerial[7]  = strUnformattedSerial[4];
        chSerial[4]  = strUnformattedSerial[5];
        chSerial[12] = strUnformattedSerial[6];
        chSerial[10] = strUnformattedSerial[7];
        chSerial[3]  = strUnformattedSerial[8];
        chSerial[0]  = strUnformattedSerial[9];
        chSerial[1]  = strUnformattedSerial[10];
        chSerial[5]  = strUnformattedSerial[11];

        chSerial[11] = GetProductKeyCharacter(prodType);
        chSerial[13] = GetProductKeyCharacter(prodType);

        // GetBindTypeFromSerialNumber reads this marker back. 'C' lies in the MAC alphabet, '8' in
        // the disk alphabet and 'D' in the unbound alphabet.
        switch ( nSerialType )
        {
          case 1: chSerial[6] = 'D'; break;
          case 2: chSerial[6] = 'C'; break;
          case 3: chSerial[6] = '8'; break;
        }

        return new string(chSerial);      
      }
      catch (Exception ex)
      {
        logManager.Error("Exception in icLicense.CreateSerialNumber(). Message: " + ex.StackTrace);
        // Any failure gives fifteen '0' characters. For example, a source shorter than 12
        // characters throws on the scatter.
        return "000000000000000";
      }
    }

    /// <summary>
    /// Accepts only an 8-character volume serial. Its non-dash characters go into a 12-slot buffer
    /// and every unused slot becomes 'E', so an 8-digit serial yields those digits plus "EEEE". The
    /// result is empty when the serial is missing or has another length.
    /// </summary>
    private static string GetUnformattedHDDAddress()
    {
      string strHDDId = "";

      string strDiskId = GetHardDiskID();
      if (strDiskId.Length <= 0) return strHDDId;

      if (strDiskId.Length != 8) return strHDDId;

      int nLen = strDiskId.Length;
      char[] strIn = strDiskId.ToCharArray();

      char[] strOut = new char[12];
      int nCntr = 0;

      for (int i = 0; i < nLen; i++)
      {
        if (strIn[i] != '-')
        {
          strOut[nCntr] = strIn[i];
          nCntr++;
        }
        // Stops after 8 characters have been copied, leaving slots 8 to 11 for the 'E' filler.
        if (nCntr > 7)
        {
          break;
        }
      }
      strHDDId = new string(strOut);
      strHDDId = strHDDId.Replace('\x0000', 'E');
      strHDDId.PadRight(12, 'E');

      return strHDDId;
    }

    /// <summary>
    /// Returns the key in 41-character dashed form, or an empty string if anything throws.
    /// </summary>
    public static string CreateFormattedLicenseKey(int prodType, int licType, int bindType, int evalPeriod, string strSys)
    {
      try
      {
        string strLicenseKey = CreateLicenseKey(prodType, licType, bindType, evalPeriod, strSys);
        return GetFormattedLicenseKey(strLicenseKey);
      }
      catch (Exception ex)
      {
        logManager.Error("Exception in icLicense.CreateFormattedLicenseKey(). Message: " + ex.StackTrace);
        return "";
      }
    }
    /// <summary>
    /// strSys is the customer's 15-character serial. It only matters for bound keys, where the
    /// machine characters are recovered from it.
    /// </summary>
    public static string CreateLicenseKey(int prodType, int licType, int bindType, int evalPeriod, string strSys)
    {
      try
      {
        // The 35 positions hold 2 binding characters (0, 17), 2 type characters (7, 22), 2 product
        // characters (29, 33), 17 date-segment characters and 12 machine characters. Every
        // position is written exactly once.
        char[] chrLicenseKey = new char[35];

        chrLicenseKey[7] = GetLicenseTypeKeyCharacter(licType);
        chrLicenseKey[22] = GetLicenseTypeKeyCharacter(licType);

        chrLicenseKey[0] = GetBindTypeKeyCharacter(bindType);
        chrLicenseKey[17] = GetBindTypeKeyCharacter(bindType);

        chrLicenseKey[29] = GetProductKeyCharacter(prodType);
        chrLicenseKey[33] = GetProductKeyCharacter(prodType);

        string strDateKey = GetTimeBasedDateString(evalPeriod, licType, bindType);
        strDateKey = strDateKey.PadLeft(15, 'E');

        char[] chrDateKey = strDateKey.ToCharArray();

        // Date-segment characters 0 to 6 are the year/day field, 7 to 10 the period and 11 to 14
        // the balance. GetLicenseInfo and UpdateEvalInfo use these same slots.
        chrLicenseKey[26] = chrDateKey[0];
        chrLicenseKey[19] = chrDateKey[1];
        chrLicenseKey[5] = chrDateKey[2];
        chrLicenseKey[12] = chrDateKey[3];
        chrLicenseKey[9] = chrDateKey[4];
        chrLicenseKey[2] = chrDateKey[5];
        chrLicenseKey[34] = chrDateKey[6];

        chrLicenseKey[21] = chrDateKey[7];
        chrLicenseKey[10] = chrDateKey[8];
        chrLicenseKey[4] = chrDateKey[9];
        chrLicenseKey[31] = chrDateKey[10];

        chrLicenseKey[15] = chrDateKey[11];
        chrLicenseKey[24] = chrDateKey[12];
        chrLicenseKey[14] = chrDateKey[13];
        chrLicenseKey[27] = chrDateKey[14];
        chrLicenseKey[20] = chrDateKey[15];
        chrLicenseKey[6] = chrDateKey[16];

        string strSystemString = GetBindingString(bindType, strSys);

        // GetLicenseInfo reads the machine characters back from these slots in the same order.
        chrLicenseKey[18] = strSystemString[0];
        chrLicenseKey[3] = strSystemString[1];
        chrLicenseKey[30] = strSystemString[2];
        chrLicenseKey[8] = strSystemString[3];
        chrLicenseKey[28] = strSystemString[4];
        chrLicenseKey[1] = strSystemString[5];
        chrLicenseKey[23] = strSystemString[6];
        chrLicenseKey[13] = strSystemString[7];
        chrLicenseKey[32] = strSystemString[8];
        chrLicenseKey[11] = strSystemString[9];
        chrLicenseKey[25] = strSystemString[10];
        chrLicenseKey[16] = strSystemString[11];

        return new string(chrLicenseKey);
      }
      catch (Exception ex)
      {
        logManager.Error("Exception in icLicense.CreateLicenseKey(). Message: " + ex.StackTrace);
        return "";
      }
    }
    
    /// <summary>
    /// Parses the string as hex. Any parse failure, including empty or null input, yields 0.
    /// </summary>
    public static int HexStringToInt(string strIn)
    {
      try
      {
        return int.Parse(strIn, System.Globalization.NumberStyles.AllowHexSpecifier);
      }
      catch (Exception)
      {
        return 0;
      }
    }

    /// <summary>
    /// Decodes a 35-character key into its product, type, binding, issue date, period, balance and
    /// 12 machine characters. It returns false for a wrong length, out-of-range codes, or any
    /// exception, such as an unrepresentable date.
    /// </summary>
    public static bool GetLicenseInfo(string strLicKey, ref int prodType, ref int licType, ref int bindType, ref DateTime licDate, ref int evalPeriod, ref int evalBalance, ref string strSys)
    {
      try
      {
        if (strLicKey.Length != 35) return false;

        licType = GetLicenseType(strLicKey);
        bindType = GetLicenseBoundTo(strLicKey);
        prodType = GetLicensedProduct(strLicKey);

        // Each code must be greater than zero and no higher than the last enum member listed. This
        // rejects UNKNOWN, UNDEFINED and -1 results.
        if (licType <= 0 || licType > (int)ICConstants.LICENSETYPE_ENUM.TIMEEVALUATION) return false;
        if (bindType <= 0 || bindType > (int)ICConstants.BINDTYPE_ENUM.HDDSERIAL) return false;
        if (prodType <= 0 || prodType > (int)ICConstants.PRODTYPE_ENUM.QALFRESCO) return false;

        char[]  chLicense = strLicKey.ToCharArray();

        char[]  chrDaysUsed = new char[7];
        char[]  chrPeriod = new char[4];
        char[]  chrRemain = new char[4];

        int OFFSET_CHAR = 602;
        switch (licType)
        {
          case (int)ICConstants.LICENSETYPE_ENUM.PERMANENT:
            OFFSET_CHAR = 759;
            break;
          case (int)ICConstants.LICENSETYPE_ENUM.TIMEPERMANENT:
            OFFSET_CHAR = 1903;
            break;
          case (int)ICConstants.LICENSETYPE_ENUM.EVALUATION:
            OFFSET_CHAR = 815;
            break;
          case (int)ICConstants.LICENSETYPE_ENUM.TIMEEVALUATION:
            OFFSET_CHAR = 1298;
            break;
        }

        int OFFSET_BIND = 98;
        int OFFSET_TIEM = 1307;
        switch(bindType)
        {
          case (int)ICConstants.BINDTYPE_ENUM.NOTBOUND:
              OFFSET_BIND = 493;
              OFFSET_TIEM = 3102;
            break;
          case (int)ICConstants.BINDTYPE_ENUM.MACROUTER:
              OFFSET_BIND = 2043;
              OFFSET_TIEM = 1832;
            break;
          case (int)ICConstants.BINDTYPE_ENUM.HDDSERIAL:
              OFFSET_BIND = 1357;
              OFFSET_TIEM = 934;
            break;
          case (int)ICConstants.BINDTYPE_ENUM.SYSCOnfig:
              OFFSET_BIND = 1832;
              OFFSET_TIEM = 739;
            break;
        }

        chrDaysUsed[0] = chLicense[26];
        chrDaysUsed[1] = chLicense[19];
        chrDaysUsed[2] = chLicense[5];
        chrDaysUsed[3] = chLicense[12];
        chrDaysUsed[4] = chLicense[9];
        chrDaysUsed[5] = chLicense[2];
        chrDaysUsed[6] = chLicense[34];

        string strDaysUsed = new string(chrDaysUsed);

        // Example: "00BCF9D" is 774045. That splits into 774 and day 45; 774 - 759 + 2009 recovers
        // the year, and day 45 becomes index 44 from January 1.
        int nDaysUsed = HexStringToInt(strDaysUsed);
        int nYear   = nDaysUsed / 1000;
        int nDOYISO = nDaysUsed % 1000;
        // Day-of-year is 1-based, while AddDays from January 1 needs a 0-based count.
        nDOYISO--;

        nYear -= OFFSET_CHAR;
        nYear += 2009;

        DateTime dtmUsedDATE = new DateTime(nYear, 1, 1);
        DateTime dtmLICnDATE = dtmUsedDATE.AddDays(nDOYISO);

        licDate = dtmLICnDATE;

        chrPeriod[0] = chLicense[21];
        chrPeriod[1] = chLicense[10];
        chrPeriod[2] = chLicense[4];
        chrPeriod[3] = chLicense[31];

        string strPeriod = new string(chrPeriod);
        // The stored value minus OFFSET_BIND; for example, hex 0819 = 2073 minus 2043 gives 30.
        int nEvalPeriod = HexStringToInt(strPeriod);
        nEvalPeriod -= OFFSET_BIND;
        
        evalPeriod = nEvalPeriod;

        chrRemain[0] = chLicense[15];
        chrRemain[1] = chLicense[24];
        chrRemain[2] = chLicense[14];
        chrRemain[3] = chLicense[27];

        string strBalance = new string(chrRemain);
        // The stored value minus OFFSET_TIEM gives the days left as of the last check.
        int nEvalBalance = HexStringToInt(strBalance);
        nEvalBalance -= OFFSET_TIEM;

        evalBalance = nEvalBalance;

        char[] chrSys = new char[12];
        chrSys[0] = chLicense[18];
        chrSys[1] = chLicense[3];
        chrSys[2] = chLicense[30];
        chrSys[3] = chLicense[8];
        chrSys[4] = chLicense[28];
        chrSys[5] = chLicense[1];
        chrSys[6] = chLicense[23];
        chrSys[7] = chLicense[13];
        chrSys[8] = chLicense[32];
        chrSys[9] = chLicense[11];
        chrSys[10] = chLicense[25];
        chrSys[11] = chLicense[16];

        strSys = new string(chrSys);
        return true;
      }
      catch (Exception ex)
      {
        logManager.Error("Exception in icLicense.GetLicenseInfo(). Message: " + ex.StackTrace);
        return false;
      }
    }
    
    /// <summary>
    /// Inserts a dash after every fifth character except the last, so 35 characters become seven
    /// groups of five with six dashes, 41 characters in all. Any other length gives an empty
    /// string.
    /// </summary>
    public static string GetFormattedLicenseKey(string strLicenseKey)
    {
      try
      {
        if (strLicenseKey.Length != 35) return "";

        char[] chOut = new char[41];
        int nCntr = 0;
        for (int i = 0; i < 35; i++)
        {
          chOut[nCntr] = strLicenseKey[i];
          nCntr++;
          if ((i + 1) % 5 == 0 && i < 34)
          {
            chOut[nCntr] = '-';
            nCntr++;
          }
        }
        return new string(chOut);
      }
      catch (Exception ex)
      {
        logManager.Error("Exception in icLicense.GetFormattedLicenseKey(). Message: " + ex.StackTrace);
        return "";
      }
    }
    
    /// <summary>
    /// Reverses GetFormattedLicenseKey. It requires 41 characters with dashes at 5, 11, 17, 23, 29
    /// and 35, then copies the 35 characters that are not dashes.
    /// </summary>
    public static string GetUnFormattedLicenseKey(string strLicenseKey)
    {
      try
      {
        if (strLicenseKey.Length != 41) return "";

        bool bFormatOk = (strLicenseKey[5] == '-' && strLicenseKey[11] == '-' && strLicenseKey[17] == '-' && strLicenseKey[23] == '-' && strLicenseKey[29] == '-' && strLicenseKey[35] == '-') ? true : false;
        if (!bFormatOk) return "";

        char[] chInLic = new char[35];
        int nCntr = 0;
        for (int i = 0; i < 41; i++)
        {
          if (strLicenseKey[i] == '-')
            continue;

          chInLic[nCntr] = strLicenseKey[i];
          nCntr++;

          if (nCntr > 34)
          {
            break;
          }
        }

        string strInLicenseKey = new string(chInLic);
        if (strInLicenseKey.Length != 35) return "";

        return strInLicenseKey;
      }
      catch (Exception ex)
      {
        logManager.Error("Exception in icLicense.GetUnFormattedLicenseKey(). Message: " + ex.StackTrace);
        return "";
      }
    }
    
    /// <summary>
    /// Rewrites the period and/or balance fields of a time-limited key in place; a negative
    /// argument leaves that field unchanged. Example: a MAC-bound balance of 12 becomes 1832 + 12 =
    /// 1844, written as "0734" at positions 15, 24, 14 and 27. Other license types return an empty
    /// string.
    /// </summary>
    public static string UpdateEvalInfo(string strLicKey, int evalPeriod, int evalBalance)
    {
      try
      {
        if (strLicKey.Length != 35) return "";

        int licType = GetLicenseType(strLicKey);
        int bindType = GetLicenseBoundTo(strLicKey);

        if (licType != (int)ICConstants.LICENSETYPE_ENUM.TIMEPERMANENT &&
            licType != (int)ICConstants.LICENSETYPE_ENUM.TIMEEVALUATION) return "";

        char[] chLicense = strLicKey.ToCharArray();

        char[] chrPeriod = new char[4];
        char[] chrRemain = new char[4];

        int OFFSET_BIND = 98;
        int OFFSET_TIEM = 1307;
        switch (bindType)
        {
          case (int)ICConstants.BINDTYPE_ENUM.NOTBOUND:
            OFFSET_BIND = 493;
            OFFSET_TIEM = 3102;
            break;
          case (int)ICConstants.BINDTYPE_ENUM.MACROUTER:
            OFFSET_BIND = 2043;
            OFFSET_TIEM = 1832;
            break;
          case (int)ICConstants.BINDTYPE_ENUM.HDDSERIAL:
            OFFSET_BIND = 1357;
            OFFSET_TIEM = 934;
            break;
          case (int)ICConstants.BINDTYPE_ENUM.SYSCOnfig:
            OFFSET_BIND = 1832;
            OFFSET_TIEM = 739;
            break;
        }

        if ( evalPeriod >= 0 )
        {
          int nEvalPeriod = evalPeriod + OFFSET_BIND;
          string strPeriod = nEvalPeriod.ToString("x");
          strPeriod = strPeriod.PadLeft(4, '0').ToUpper();

          chLicense[21] = strPeriod[0];
          chLicense[10] = strPeriod[1];
          chLicense[4] = strPeriod[2];
          chLicense[31] = strPeriod[3];
        }

        if ( evalBalance >= 0  )
        {
          int nEvalBalance = evalBalance + OFFSET_TIEM;
          string strBalance = nEvalBalance.ToString("x");
          strBalance = strBalance.PadLeft(4, '0').ToUpper();

          chLicense[15] = strBalance[0];
          chLicense[24] = strBalance[1];
          chLicense[14] = strBalance[2];
          chLicense[27] = strBalance[3];
        }

        return new string(chLicense);
      }
      catch (Exception ex)
      {
        logManager.Error("Exception in icLicense.UpdateEvalInfo(). Message: " + ex.StackTrace);
        return "";
      }
    }
    
    /// <summary>
    /// Checks a dashed key for the requested product and returns the license type on success.
    /// Failures return -11 for an empty key, -10 for a bad format, -20 for an undecodable key, -30
    /// for an out-of-range product request, -40 for another product's key and -50 for another
    /// machine. Time-limited keys also get day checks, and the key is handed back with an updated
    /// balance.
    /// </summary>
    public static int EvaluateLicense(int nProduct, ref string strLicKey, ref string strMessage)
    {
      try
      {
        string[] strProductNames = { "Productiviti.Lite", "QConnect", "QConnect.FileNet", "QConnect.SharePoint", "QConnect.Alfresco" };

        if (strLicKey.Length <= 0)
        {
          strMessage = "No license key found";
          return -11;
        }

        string strUsedLicKey = GetUnFormattedLicenseKey(strLicKey);

        if (strUsedLicKey.Length <= 0)
        {
          strMessage = "Invalid license format";
          return -10;
        }

        // Check the key is meant for the required product
        int nProductType = 0, nLicType = 0, nBindType = 0, nPeriod = 0, nBalance = 0;
        DateTime dtLic = default(DateTime);
        string strSys = "";

        if (!GetLicenseInfo(strUsedLicKey, ref nProductType, ref nLicType, ref nBindType, ref dtLic, ref nPeriod, ref nBalance, ref strSys))
        {
          strMessage = "Invalid license key";
          return -20;
        }

        if (nProductType != nProduct)
        {
          if (nProduct < (int)ICConstants.PRODTYPE_ENUM.PRODUCTIVITILITE || nProduct > (int)ICConstants.PRODTYPE_ENUM.QALFRESCO)
          {
            strMessage = "Invalid Product Requested";
            return -30;
          }

          // The name table is indexed by nProduct minus one.
          strMessage = "Invalid " + strProductNames[nProduct - 1] + " license key";
          return -40;
        }

        // If key is bound, check for compatibility
        if ( nBindType == (int)ICConstants.BINDTYPE_ENUM.MACROUTER || nBindType == (int)ICConstants.BINDTYPE_ENUM.HDDSERIAL )
        {
          if (!EvaluateBinding(nBindType, strSys, ref strMessage))
            return -50;  // This key is bound to another machine than this
        }

        int nRetVal = nLicType;
        // Example: period 30 with a stored balance of 20 means 10 days had been used at the last
        // check. Six days after issue, 6 < 10 flags balance tampering. Forty days after issue
        // exceeds 30 and means expiry.
        if ( nLicType == (int)ICConstants.LICENSETYPE_ENUM.TIMEPERMANENT || nLicType == (int)ICConstants.LICENSETYPE_ENUM.TIMEEVALUATION ) // Check number of days
        {
          // Check current date validity
          DateTime nCurrDate = DateTime.Now;
          DateTime dtCurrdate = new DateTime(nCurrDate.Year, nCurrDate.Month, nCurrDate.Day);
          TimeSpan tsDaysUsed = dtCurrdate.Subtract(dtLic);

          int nDaysUsed = tsDaysUsed.Days;
          if ( nDaysUsed < 0 ) nRetVal = (int)ICConstants.LICENSE_RETVAL.CLOCKTAMPER;
          else if (nDaysUsed > nPeriod) nRetVal = (int)ICConstants.LICENSE_RETVAL.EVALEXPIRED;
          else if (nDaysUsed < (nPeriod - nBalance)) nRetVal = (int)ICConstants.LICENSE_RETVAL.BALANCETAMPER;

          if (nRetVal == (int)ICConstants.LICENSE_RETVAL.CLOCKTAMPER || nRetVal == (int)ICConstants.LICENSE_RETVAL.BALANCETAMPER)
          {
            strMessage = "Cannot proceed. System date might have been tampered";
          }
          else if (nRetVal == (int)ICConstants.LICENSE_RETVAL.EVALEXPIRED)
          {
            strMessage = "License key has expired";
          }

          // Update the license string with date information
          string strNewKey = UpdateEvalInfo(strUsedLicKey, -1, nPeriod - nDaysUsed);         // Only update the balance days used

          strLicKey = GetFormattedLicenseKey(strNewKey);
        }

        return nRetVal;
      }
      catch (Exception ex)
      {
        logManager.Error("Exception in icLicense.GetUnFormattedLicenseKey(). Message: " + ex.StackTrace);
        strMessage = "Unrecoverable error. Invalid license key";
        return (int)ICConstants.LICENSE_RETVAL.VALIDATEERROR;
      }
     }
    
    /// <summary>
    /// Compares a key's machine characters with this machine. A MAC binding matches against every
    /// adapter address, ignoring case. A disk binding compares the first 8 characters with
    /// GetUnformattedHDDAddress.
    /// </summary>
    private static bool EvaluateBinding(int bindType, string strSys, ref string strMessage)
    {
      try
      {
        if (bindType == (int)ICConstants.BINDTYPE_ENUM.NOTBOUND)
          return true;

        if (bindType == (int)ICConstants.BINDTYPE_ENUM.MACROUTER)
        {
          ArrayList macAddresses = GetMACAddresses();

          bool bFound = false;
          foreach (string macAddress in macAddresses)
          {
            if (macAddress.Length <= 0)
              continue;

            if (strSys.ToUpper() != macAddress.ToUpper())
              continue;

            bFound = true;
            break;
          }

          if (!bFound)
            strMessage = "Invalid license information for this installation";

          return bFound;
        }
        else if (bindType == (int)ICConstants.BINDTYPE_ENUM.HDDSERIAL)
        {
          string strHDD = GetUnformattedHDDAddress();

          if (strHDD.Length <= 0)
          {
            strMessage = "Invalid license information for this product installation";
            return false;
          }

          // Only the first 8 characters, the volume serial part, are compared; the 'E' filler
          // after them is not.
          string strSysOrder = strSys.Remove(8);

          if (strSysOrder.ToUpper() != strHDD.Remove(8).ToUpper())
          {
            strMessage = "Invalid license key for this product installation";
            return false;
          }
          return true;
        }
      }
      catch (Exception ex)
      {
        logManager.Error("Exception in icLicense.EvaluateBinding(). Message: " + ex.StackTrace);
      }
      // Reached after an exception or for any binding type not handled above.
      strMessage = "Unknown error while evaluating license";
      return false;
    }

    /// <summary>
    /// Checks that a 15-character serial belongs to the given product by its character at 11, then
    /// returns the binding named by its marker at 6. It returns -1 for a wrong length, a product
    /// mismatch or an exception.
    /// </summary>
    public static int GetBindTypeFromSerialNumber(string strSerial, int prodType)
    {
      try
      {
        if (strSerial.Length != 15) return -1;

        int nLicProd = GetCharProductLicensedTo(strSerial[11], strSerial[13]);
        if (nLicProd != prodType) return -1;

        int nBindType = GetCharBoundTo(strSerial[6]);
        return nBindType;
      }
      catch (Exception ex)
      {
        logManager.Error("Exception in icLicense.GetBindTypeFromSerialNumber(). Message: " + ex.StackTrace);
        return -1;
      }
    }

    /// <summary>
    /// Inverse of GetProductKeyCharacter applied to the first character. An unlisted character
    /// gives 0.
    /// </summary>
    private static int GetCharProductLicensedTo(char productChar, char secprodChar)
    {
      switch (productChar)
      {
        case 'E':
          return (int)ICConstants.PRODTYPE_ENUM.PRODUCTIVITILITE;
        case 'C':
          return (int)ICConstants.PRODTYPE_ENUM.QLITE;
        case '8':
          return (int)ICConstants.PRODTYPE_ENUM.QFILENET;
        case '6':
          return (int)ICConstants.PRODTYPE_ENUM.QSHAREPOINT;
        case '7':
          return (int)ICConstants.PRODTYPE_ENUM.QALFRESCO;
      }
      return 0;
    }
  }
}

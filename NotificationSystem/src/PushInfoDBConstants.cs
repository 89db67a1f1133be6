/*
 * Defines the fixed names and locations the DB uses, the ini-file wrapper that stores the two
 * installed version strings, the allowed transitions of the DB state machine, and how the base
 * directory is resolved. PIDBIni reads and writes the Version section of pidb.ini and decides
 * whether a new version number is higher than the stored one. Any transition not listed in
 * DBStateMachine is refused by TryChangeState. DBPath roots everything under
 * CommonApplicationData.
 */
using System;
using System.IO;
using Fendavel.MSystemHlp;
using Fendavel.MSystemHlp.Container;
using Fendavel.MSystemHlp.OS;

namespace NotificationSystem
{
  public static partial class PushInfoDB
  {
    //=========================================
    //--- file names, table names, folders and update location ---
    private const string m_strPIDBIni = "pidb.ini";
    private const string m_strSchemaXsd = "PushInfos.xsd";
    private const string m_strXmlPushinfos = "PushInfos.xml";
    /// <summary>
    /// The states file name is this prefix, then the user name, then the ".bin" suffix.
    /// </summary>
    private const string m_strBinStates = "PushInfoStates_";
    private const string m_strBinStatesAppendix = ".bin";
    private const string m_strTblNamePushinfos = "notif";
    private const string m_strTblNameStates = "states";
    /// <summary>
    /// This path is relative to CommonApplicationData, and CreateTempDir deletes it and creates it
    /// again on each update.
    /// </summary>
    private const string m_strUpdateFolder = @"Netzmanager\Update\Temp\PushInfoDB";
    private const string m_strIconSubfolder = "icons";
    /// <summary>
    /// The default update location, used when the registry gives no URI. It must end with '/',
    /// because file names are appended to it directly.
    /// </summary>
    private const string m_strUpdateUri = "http://downloads.example/netzmanager/setup/pushinfodb/";
    /// <summary>
    /// A key under HKLM, read by GetUpdateXmlUri.
    /// </summary>
    private const string m_strRegKeyUpdate = @"SOFTWARE\Fendavel\Netzmanager";
    private const string m_strRegValUpdate = "ServerPushinfoXmlURL";
    private const string m_strIconsZip = "icons.zip";
    /// <summary>
    /// Passed unchanged as the timeout argument of every download.
    /// </summary>
    private const int m_nDownloadTimeout = 20;


    //=========================================
    //--- pidb.ini file ---
    /// <summary>This class represents the ini file</summary>
    public class PIDBIni
    {

      /// <summary>
      /// Both fields are null until Load reads them. Update assigns them before Save writes them
      /// back.
      /// </summary>
      public string pushNotifVersion;
      public string pushNotifIconsVersion;

      #region ini file keys

      private static class IniFileSections
      {
        internal const string Version = "Version";
      }

      private static class IniFileKeys
      {
        internal const string PushNotifVersion = "PushNotificationVersion";
        internal const string PushNotifIconsVersion = "PushNotificationIconsVersion";
      }

      #endregion ini file keys

      internal SystemErrorCodes Load(string strFilename)
      {
        SystemErrorCodes rc = SystemErrorCodes.NO_ERROR;

        //--- Check if pathAndFilename is null or empty
        if (string.IsNullOrEmpty(strFilename))
        {
          rc = SystemErrorCodes.ERROR_INVALID_PARAMETER;
          goto Exit;
        }
        //--- Check if file exists.
        if (false == File.Exists(strFilename))
        {
          // A missing file leaves both fields as they were and returns ERROR_FILE_NOT_FOUND.
          rc = SystemErrorCodes.ERROR_FILE_NOT_FOUND;
          goto Exit;
        }

        SystemErrorCodes rcLocal;
        rcLocal = IniFileHandler.GetPrivateProfileString(IniFileSections.Version, IniFileKeys.PushNotifVersion,
                                                         null, strFilename, ref pushNotifVersion);
        // rc keeps the first error while both keys are still read. If the first read fails and the
        // second succeeds, the first error is returned.
        if (rc == SystemErrorCodes.NO_ERROR)
        {
          rc = rcLocal;
        }

        rcLocal = IniFileHandler.GetPrivateProfileString(IniFileSections.Version, IniFileKeys.PushNotifIconsVersion,
                                                         null, strFilename, ref pushNotifIconsVersion);
        if (rc == SystemErrorCodes.NO_ERROR)
        {
          rc = rcLocal;
        }

      Exit:
        return rc;
      }

      internal SystemErrorCodes Save(string strFilename)
      {
        SystemErrorCodes rc = SystemErrorCodes.NO_ERROR;
        if (string.IsNullOrEmpty(strFilename))
        {
          rc = SystemErrorCodes.ERROR_INVALID_PARAMETER;
          goto Exit;
        }

        SystemErrorCodes rcLocal;
        // Both keys are written even if the first write fails, and the first error is the one
        // returned.
        rcLocal = IniFileHandler.WritePrivateProfileString(IniFileSections.Version, IniFileKeys.PushNotifVersion,
                                                           pushNotifVersion, strFilename);
        if (rc == SystemErrorCodes.NO_ERROR)
        {
          rc = rcLocal;
        }

        rcLocal = IniFileHandler.WritePrivateProfileString(IniFileSections.Version, IniFileKeys.PushNotifIconsVersion,
                                                           pushNotifIconsVersion, strFilename);
        if (rc == SystemErrorCodes.NO_ERROR)
        {
          rc = rcLocal;
        }
      Exit:
        return rc;
      }

      /// <summary>
      /// Reads the stored version from the passed object, not from this one. The comparison is
      /// numeric, so "10" beats a stored "9". A new version that is not a number throws inside the
      /// try and returns false.
      /// </summary>
      internal bool NeedUpdatePushinfos(string newPushNotifVersion, PIDBIni pidbIni)
      {
        bool bNeedUpdate = false;
        try
        {
          string oldVerStr = pidbIni.pushNotifVersion;
          UInt64 newVer = Convert.ToUInt64(newPushNotifVersion);
          // A missing or unreadable stored version counts as 0, so the update is installed.
          UInt64 oldVer;
          UInt64.TryParse(oldVerStr, out oldVer);
          bNeedUpdate = (newVer > oldVer);
        }
        catch (Exception)
        {
        }
        return bNeedUpdate;
      }

      /// <summary>
      /// Uses the same numeric rule for the icons version. A non-numeric new value means no update.
      /// </summary>
      internal bool NeedUpdateIcons(string newIconsVersion, PIDBIni pidbIni)
      {
        bool bNeedUpdate = false;
        try
        {
          string oldVerStr = pidbIni.pushNotifIconsVersion;
          UInt64 newVer = Convert.ToUInt64(newIconsVersion);
          // A missing or unreadable stored version counts as 0, so the update is installed.
          UInt64 oldVer;
          UInt64.TryParse(oldVerStr, out oldVer);
          bNeedUpdate = (newVer > oldVer);
        }
        catch (Exception)
        {
        }
        return bNeedUpdate;
      }


      [System.Diagnostics.Conditional("DEBUG_OUT")]
      private void Debugout(string str)
      {
        OutputHelper.WriteLine("NtfSys: PIDBIni " + str);
      }

    }// PIDBIni



    //=========================================
    //--- DB state machine ---
    internal class DBStateMachine : StateMachine<PushInfoDBState>
    {
      
      /// <summary>
      /// Starts in NotOpen. An update runs only from NotOpen and returns to NotOpen. Searches and
      /// edits run only from Ready and return to Ready.
      /// </summary>
      internal DBStateMachine() : base(PushInfoDBState.NotOpen)
      {
        //--- form 'not open'
        Allow(PushInfoDBState.NotOpen, PushInfoDBState.OpenInProgress, "DB->Open()");
        //--- from 'ready'
        Allow(PushInfoDBState.Ready, PushInfoDBState.CloseInProgress,
          "DB->Close()");
        Allow(PushInfoDBState.Ready, PushInfoDBState.SearchOrEditInProgress,
          "DB->GetNextPushInfo() or DB->SavePushInfoUserAction()");
        //--- into 'not open'
        Allow(PushInfoDBState.CloseInProgress, PushInfoDBState.NotOpen,
          "DB->Close() finished");
        Allow(PushInfoDBState.OpenInProgress, PushInfoDBState.NotOpen,
          "DB->Open() failed");
        Allow(PushInfoDBState.UpdateInProgress, PushInfoDBState.NotOpen,
          "DB->Update() finished");
        //--- into 'ready'
        Allow(PushInfoDBState.OpenInProgress, PushInfoDBState.Ready,
          "DB->Open() ok");
        Allow(PushInfoDBState.SearchOrEditInProgress, PushInfoDBState.Ready,
          "DB-GetNextPushInfo() or DB->SavePushInfoUserAction() finished");
        //--- from not open to update
        Allow(PushInfoDBState.NotOpen, PushInfoDBState.UpdateInProgress,
          "DB->Update()");
      }

      /// <summary>output debug information</summary>
      /// <param name="str"> debug string</param>
			/// <returns>none</returns>
      public override void TransitionDebugOut(string str)
      {
        Debugout("trans", str);
      }

      /// <summary>output debug information</summary>
      /// <param name="str"> debug string</param>
      public override void StateDebugOut(string str)
      {
        Debugout("state", str);
      }

      [System.Diagnostics.Conditional("DEBUG_OUT")]
      private static void Debugout(string label, string str)
      {
        OutputHelper.WriteLine(String.Format("NtfSys: PIDB_STM: {0} {1}", label, str));
      }

    }// DBStateMachine


    //=========================================
    //--- paths ---
    internal static class DBPath
    {
      /// <summary>gets the PIDB base directory </summary>
      /// <returns>full path string</returns>
      internal static string GetBaseDir()
      {
        string strDir = null;
        try
        {
          // The base folder sits under CommonApplicationData, next to the update temp folder
          // inside the same top-level folder.
          strDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), 
                                m_strBaseFolder);
        }
        catch (ArgumentException e)
        {
          Debugout("GetBaseDir; Exception :" + e.Message.ToString());
        }
        // Null is returned when Path.Combine throws, and callers then pass that null on to their
        // own path handling.
        return strDir;
      }

      private static string m_strBaseFolder = @"Netzmanager\pushinfodb";

      [System.Diagnostics.Conditional("DEBUG_OUT")]
      private static void Debugout(string str)
      {
        OutputHelper.WriteLine("NtfSys: PIDBPath " + str);
      }
    }// DBPath

  }
}

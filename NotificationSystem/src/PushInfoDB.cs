/*
 * Keeps an in-memory cache of notification definitions and of one user's display states, answers
 * matching queries for a client system state, records user actions, and replaces the stored
 * definitions and icons from a download server on a background thread. Open loads the definitions
 * table from XML and the user's states table from a binary file, links them by ID through a
 * DataRelation and builds sorted DataViews over them. Queries and edits all work on these shared
 * static fields, and Close writes only the states table back. Every public operation first asks
 * the shared state machine for a transition and returns ERROR_INVALID_STATE if it is refused, then
 * forces a resting state when it is done. So Open must succeed before any query, and an update can
 * start only while the DB is not open. The update compares version numbers from pidb.ini,
 * downloads into a temp folder, moves that folder over the base directory and reports through the
 * UpdateResult event.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;
using Fendavel.MSystemHlp;
using Fendavel.MSystemHlp.Container;
using Fendavel.MSystemHlp.OS;
using Fendavel.MSystemHlp.Web;

namespace NotificationSystem
{
  public static partial class PushInfoDB
  { 
    /// <summary>
    /// Carries the outcome of a background update to UpdateResult subscribers. The fields are
    /// readonly and set once by the internal constructor, so one handler cannot change what a later
    /// handler sees.
    /// </summary>
    public class UpdateResultEventArgs : EventArgs
    {
      /// <summary>
      /// NO_ERROR both when no update was needed and when every step of a needed update succeeded.
      /// </summary>
      public readonly SystemErrorCodes ErrorCode;
      /// <summary>
      /// True when either the notification version or the icon version was newer than the stored
      /// one, even if a later download, move or save step then failed.
      /// </summary>
      public readonly bool UpdateAvailable;
      /// <summary>
      /// Holds the version strings of the ini object after the run: the new value once the move
      /// succeeded, otherwise whatever was read from pidb.ini at the start of the update.
      /// </summary>
      public readonly string PushNotifVersion;
      public readonly string IconVersion;
      internal UpdateResultEventArgs(SystemErrorCodes ec, bool bUpdateAvailable, string strPushNotifVersion, string strIconVersion)
      {
        ErrorCode = ec;
        UpdateAvailable = bUpdateAvailable;
        PushNotifVersion = strPushNotifVersion;
        IconVersion = strIconVersion;
      }
    }

    /// <summary>
    /// Handlers receive a null sender because the raising class is static and has no instance.
    /// </summary>
    public delegate void UpdateResultEventHandler(object sender, UpdateResultEventArgs e);
    /// <summary>
    /// Raised from the background update thread, so handlers run on that thread and not on the
    /// thread that called StartUpdate.
    /// </summary>
    public static event UpdateResultEventHandler UpdateResult;
    internal static void RaiseUpdateResult(SystemErrorCodes ec, bool bUpdateAvailable, string strPushNotifVersion, string strIconVersion)
    {
      // An exception from any handler is caught and only logged, so a failing subscriber cannot
      // break the update thread. Handlers later in the invocation list are skipped once one of
      // them throws.
      try
      {
        // Invoking an event that has no subscribers would throw a NullReferenceException, which is
        // why the null check comes first.
        if (UpdateResult != null)
        {
          UpdateResult(null, new UpdateResultEventArgs(ec, bUpdateAvailable, strPushNotifVersion, strIconVersion));
        }
      }
      catch(Exception e)
      { 
        Debugout("RaiseUpdateResult Exception: " + e.Message);
      }
    }

		//----------------------------------
		//--- handling the internal state
		//--------------------------
    /// <summary>Current state of the notification DB</summary>
    /// <returns>new state</returns>  
    public static PushInfoDBState CurrentState
    {
      get
      {
        // The state lock is taken even for a plain read, so the value is not read while a
        // transition is being made by another thread, such as the update thread.
        m_stateMachine.AcquireStateLock();
        try
        {
          return m_stateMachine.CurrentState;
        }
        finally
        {
          m_stateMachine.ReleaseStateLock();
        }
      }
    }

    /// <summary>Try to change the internal state</summary>
    /// <returns>bool if successfull</returns>  
    private static bool TryChangeState(PushInfoDBState newState)
    {
      // Returns false when the state machine rejects the transition. For example, Ready to
      // UpdateInProgress is not an allowed pair, and callers turn a false result into
      // ERROR_INVALID_STATE without touching any data.
      m_stateMachine.AcquireStateLock();
      try
      {
        return m_stateMachine.ChangeState(newState);
      }
      finally
      {
        m_stateMachine.ReleaseStateLock();
      }
    }

    /// <summary>Forced change of the internal state</summary>
    private static void ChangeState(PushInfoDBState newState)
    {
      // Called on every exit path of an operation to leave its in-progress state. No result comes
      // back, so callers move to Ready or NotOpen without checking anything.
      m_stateMachine.AcquireStateLock();
      try
      {
        m_stateMachine.ForceChangeState(newState);
      }
      finally
      {
        m_stateMachine.ReleaseStateLock();
      }
    }


		//----------------------------------
		//--- public methods
		//--------------------------
    /// <summary> Open the DB</summary>
    /// <param name="strUser">Username for the states table</param>
    /// <returns>result code</returns>  
    public static SystemErrorCodes Open(string strUser)
    {
      SystemErrorCodes rc = SystemErrorCodes.NO_ERROR;
      // Only NotOpen to OpenInProgress is allowed. Opening an already open DB, or opening while a
      // background update runs, is refused here and leaves the cache and the state as they are.
      if (!TryChangeState(PushInfoDBState.OpenInProgress))
      {
        rc = SystemErrorCodes.ERROR_INVALID_STATE;
        return rc;
      }
      // This check comes after the state change, so an empty user jumps to Exit, which puts the
      // state back to NotOpen.
      if (String.IsNullOrEmpty(strUser))
      {
        rc = SystemErrorCodes.ERROR_INVALID_PARAMETER;
        Debugout("Open; error, invalid Parameter");
        goto Exit;
      }

      try
      {
				//--- load ini file
        string strIni = GetFullPIDBIniPath( DBPath.GetBaseDir() );
        if (m_pidbIni == null)
        {
          m_pidbIni = new PIDBIni();
        }
        // A missing or unreadable ini file is only logged. Open carries on and rc is not affected
        // by it.
        SystemErrorCodes rcIni = m_pidbIni.Load(strIni);
        if (rcIni != SystemErrorCodes.NO_ERROR)
        {
          Debugout( String.Format("Open: error while loading pidb.ini file {0}, rc={1}", strIni, rcIni) );
        }

				//--- load 'notif' table
        m_strUser = strUser;
        // A new DataSet is made on each Open, so tables cached by an earlier Open are dropped
        // rather than merged.
        m_cacheDataSet = new DataSet();
        m_cacheTblPushinfos = null;
        String[] arrFiles = { m_strXmlPushinfos };
        // Loads PushInfos.xml from the base directory, passing the schema file name along. Any
        // failure falls back to an empty table built by CreateTablePushInfos, so Open still
        // succeeds, just with no notifications.
        rc = AdoDBHelper.LoadXmlsIntoDataTable(DBPath.GetBaseDir(), arrFiles, m_strSchemaXsd, ref m_cacheTblPushinfos);
        if (rc != SystemErrorCodes.NO_ERROR)
        {
          Debugout( String.Format("Open: error while loading table '{0}' from xml, rc={1}. Creating a new table.", 
                    m_strTblNamePushinfos, rc) );
          rc = CreateTablePushInfos(out m_cacheTblPushinfos);
          if (rc != SystemErrorCodes.NO_ERROR)
          {
            Debugout( String.Format("Open: error while creating table '{0}', rc={1}", m_strTblNamePushinfos, rc) );
            goto Exit;
          }
        }
        // Guards against the helper reporting success without assigning a table.
        if (m_cacheTblPushinfos == null)
        {
          rc = SystemErrorCodes.ERROR_INVALID_DATA;
          goto Exit;
        }
				m_cacheDataSet.Tables.Add(m_cacheTblPushinfos);

				//--- load 'states' table
        m_cacheTblStates = null;
        // The file name includes the user. For example, user "User1" gives
        // "PushInfoStates_User1.bin", so each user keeps separate display counters.
        string strBinFile = m_strBinStates + m_strUser + m_strBinStatesAppendix;
        // If the file is missing or cannot be read, an empty states table is created instead, so a
        // user's first run starts with no recorded actions.
        rc = AdoDBHelper.LoadBinIntoDataTable(DBPath.GetBaseDir(), strBinFile, ref m_cacheTblStates);
        if (rc != SystemErrorCodes.NO_ERROR)
        {
          Debugout( String.Format("Open: error while loading table '{0}', rc={1}. Creating a new table.", 
                    m_strTblNameStates, rc) );
          rc = CreateTableStates(out m_cacheTblStates);
          if (rc != SystemErrorCodes.NO_ERROR)
          {
            Debugout( String.Format("Open: error while creating table '{0}', rc={1}", m_strTblNameStates, rc) );
            goto Exit;
          }
        }
        if (m_cacheTblStates == null)
        {
          rc = SystemErrorCodes.ERROR_INVALID_DATA;
          goto Exit;
        }
				m_cacheDataSet.Tables.Add(m_cacheTblStates);
 
        // States is the parent and notif the child, joined on ID. With false no constraints are
        // created, so notifications without a state row are allowed. The query filter reaches the
        // state row through its "Parent." column names.
        m_relPushinfosStates = new DataRelation("PUSHINFO_TO_STATE_RELATION",                
            m_cacheTblStates.Columns["ID"],
            m_cacheTblPushinfos.Columns["ID"], false);
        m_cacheDataSet.Relations.Add(m_relPushinfosStates);

				//--- initialize views for queries and updates
				m_queryView = new DataView(m_cacheTblPushinfos);
				// The query view is sorted by ascending Prio. GetNextMatchingPushInfo takes row 0
				// of the result selected through this view.
				m_queryView.Sort = "Prio";
        m_updateViewStates = new DataView(m_cacheTblStates);
        // FindRows searches on the sort key, so both update views must stay sorted by ID for the
        // lookups in SavePushInfoUserAction and ResetPushInfoUserAction to work.
        m_updateViewStates.Sort = "ID";
        m_updateViewPushinfos = new DataView(m_cacheTblPushinfos);
        m_updateViewPushinfos.Sort = "ID";
      }
      catch (ArgumentException e)
      {
        rc = SystemErrorCodes.ERROR_INVALID_FUNCTION;
        Debugout("Open; Exception :" + e.Message.ToString());
      }
      catch (DuplicateNameException e)
      {
        // DuplicateNameException and InvalidConstraintException come from adding tables or
        // relations to the DataSet, and both map to ERROR_INVALID_FUNCTION.
        rc = SystemErrorCodes.ERROR_INVALID_FUNCTION; //e.g. ColumnName is already in the collection
        Debugout("Open; Exception :" + e.Message.ToString());
      }
      catch (InvalidConstraintException e)
      {
        rc = SystemErrorCodes.ERROR_INVALID_FUNCTION; //e.g. constraint exception occured while enabling constraints
        Debugout("Open; Exception :" + e.Message.ToString());
      }
      catch(Exception e) 
      { 
        // Any other exception is reported as the thread's last Win32 error code, cast to
        // SystemErrorCodes.
        rc = (SystemErrorCodes) Win32Error.GetLastError();
        Debugout("Open; Exception :" + e.Message.ToString());
      }
// Every path after the successful state change ends here. The state becomes Ready only when rc is
// NO_ERROR and NotOpen otherwise.
Exit:
      ChangeState( (rc== SystemErrorCodes.NO_ERROR) 
         ?  PushInfoDBState.Ready
         :  PushInfoDBState.NotOpen);

      return rc;
    }


    /// <summary>Save changes and close the DB</summary>
    /// <returns>result code</returns>  
    public static SystemErrorCodes Close()
    { 
      SystemErrorCodes rc = SystemErrorCodes.NO_ERROR;
      // Close is allowed only from Ready. When the DB is not open, or a search or update is
      // running, it returns ERROR_INVALID_STATE and keeps everything.
      if (!TryChangeState(PushInfoDBState.CloseInProgress))
      {
        rc = SystemErrorCodes.ERROR_INVALID_STATE;
        goto Exit;
      }

      // Only the per-user states table is written back. The definitions table is read again from
      // XML on the next Open.
      string strBinFile = m_strBinStates + m_strUser + m_strBinStatesAppendix;
      rc = AdoDBHelper.SaveDataTableToBin(DBPath.GetBaseDir(), strBinFile, m_cacheTblStates);
      // A save failure is returned to the caller, but the cache is still cleared below and the
      // state still moves to NotOpen.
      if (rc != SystemErrorCodes.NO_ERROR)
      {
        Debugout( String.Format("Close, error while saving data table '{0}, rc ={1}", m_strTblNameStates, rc) );
      }

      // clear the DB
			m_queryView = null;
			m_updateViewStates = null;
      m_updateViewPushinfos = null;
			m_cacheTblPushinfos = null;
      m_cacheTblStates = null;
      m_cacheDataSet = null;
      m_relPushinfosStates = null;
      
      // change state
      ChangeState( PushInfoDBState.NotOpen);

Exit:
      return rc;
    }


    /// <summary>Is the PIDB open?</summary>
    /// <returns>true of false</returns>  
    public static bool IsOpen
    {
      get
      {
        // A running search or edit counts as open. OpenInProgress, CloseInProgress and
        // UpdateInProgress all count as not open.
        PushInfoDBState curState = m_stateMachine.CurrentState;
        return ( (PushInfoDBState.Ready == curState) || 
            (PushInfoDBState.SearchOrEditInProgress == curState) );
      }
    }


    /// <summary>Gets the full path of the pidb.ini file</summary>
    /// <param name="strDir">the PIDB base directory</param>
    /// <returns>full path string</returns>
    private static string GetFullPIDBIniPath(string strDir)
    {
      string strPath = null;
      try
      {
        // If the base directory is null, Path.Combine throws ArgumentNullException, which is an
        // ArgumentException and is caught below. Null is then returned, and PIDBIni.Load answers
        // ERROR_INVALID_PARAMETER for it.
        strPath = Path.Combine(strDir, m_strPIDBIni);
      }
      catch (ArgumentException e)
      {
        Debugout("GetFullPIDBIniPath; Exception :" + e.Message.ToString());
      }
      return strPath;
    }


    /// <summary>Creates an empty 'notif' table</summary>
    /// <param name="tbl">out, the new table</param>
    /// <returns>SystemErrorCodes error code</returns>
    private static SystemErrorCodes CreateTablePushInfos(out DataTable tbl)
    {
      SystemErrorCodes rc = SystemErrorCodes.NO_ERROR;
      tbl = null;
      try
      {
        // The column names must match those in PushInfos.xml, because the query filter,
        // SearchResultToMissingDataFlags and DataRowToPushInfoData all read these columns by name.
        tbl = new DataTable(m_strTblNamePushinfos);
        // The table locale governs string comparison in filter expressions such as LIKE, and in
        // sorting.
        tbl.Locale = CultureInfo.CurrentCulture;
        //--- identification and display
        tbl.Columns.Add(AdoDBHelper.CreateUniqueColumn("ID", typeof(UInt64), DBNull.Value));
        tbl.Columns.Add(AdoDBHelper.CreateColumn("Prio", typeof(UInt64), DBNull.Value));
        tbl.Columns.Add(AdoDBHelper.CreateColumn("InternalName", typeof(string), DBNull.Value));
        tbl.Columns.Add(AdoDBHelper.CreateColumn("InternalComment", typeof(string), DBNull.Value));
        // Master defaults to false, so rows that do not set it are excluded when
        // ShowMasterNotifOnly adds "Master=true".
        tbl.Columns.Add(AdoDBHelper.CreateColumn("Master", typeof(bool), false));
        tbl.Columns.Add(AdoDBHelper.CreateColumn("Ico1", typeof(UInt64), DBNull.Value));
        tbl.Columns.Add(AdoDBHelper.CreateColumn("Ico2", typeof(UInt64), DBNull.Value));
        tbl.Columns.Add(AdoDBHelper.CreateColumn("Txt1", typeof(string), DBNull.Value));
        tbl.Columns.Add(AdoDBHelper.CreateColumn("Txt2", typeof(string), DBNull.Value));
        tbl.Columns.Add(AdoDBHelper.CreateColumn("Txt3", typeof(string), DBNull.Value));
        tbl.Columns.Add(AdoDBHelper.CreateColumn("LnkTxt", typeof(string), DBNull.Value));
        // Lnk holds a Uri object rather than a string and is read back through DBValToUri.
        tbl.Columns.Add(AdoDBHelper.CreateColumn("Lnk", typeof(Uri), DBNull.Value));
        tbl.Columns.Add(AdoDBHelper.CreateColumn("LnkInt", typeof(string), DBNull.Value));
        //--- timing
        tbl.Columns.Add(AdoDBHelper.CreateColumn("StartDate", typeof(DateTime), DBNull.Value));
        // The filter compares ExpDate with no null fallback. A comparison with null is not true in
        // a DataColumn expression, so a row with a null ExpDate never matches.
        tbl.Columns.Add(AdoDBHelper.CreateColumn("ExpDate", typeof(DateTime), DBNull.Value));
        // Interval is the number of days added to the time of a user action to get dtShowNext. A
        // value of 0 means the notification is not shown again, as set in SavePushInfoUserAction.
        tbl.Columns.Add(AdoDBHelper.CreateColumn("Interval", typeof(UInt64), DBNull.Value));
        // Delay is only copied into PushInfoData and is not used in any filter.
        tbl.Columns.Add(AdoDBHelper.CreateColumn("Delay", typeof(UInt64), DBNull.Value));
        //--- client state conditions
        tbl.Columns.Add(AdoDBHelper.CreateColumn("MinVer", typeof(Decimal), DBNull.Value));
        tbl.Columns.Add(AdoDBHelper.CreateColumn("MaxVer", typeof(Decimal), DBNull.Value));
        // System and BookedBW are token lists matched by substring. Every other condition column
        // below is matched by equality.
        tbl.Columns.Add(AdoDBHelper.CreateColumn("System", typeof(string), DBNull.Value));
        // In each client-condition column, null means the row places no condition. A non-null
        // value requires an equal SystemState value, and SearchResultToMissingDataFlags reports
        // the case where the client did not supply one.
        tbl.Columns.Add(AdoDBHelper.CreateColumn("Usage_First", typeof(bool), DBNull.Value));
        tbl.Columns.Add(AdoDBHelper.CreateColumn("Usage_Cnt", typeof(UInt64), DBNull.Value));
        tbl.Columns.Add(AdoDBHelper.CreateColumn("Service_MC", typeof(bool), DBNull.Value));
        tbl.Columns.Add(AdoDBHelper.CreateColumn("Service_MD", typeof(bool), DBNull.Value));
        tbl.Columns.Add(AdoDBHelper.CreateColumn("Service_HS", typeof(bool), DBNull.Value));
        tbl.Columns.Add(AdoDBHelper.CreateColumn("ConTyp_Wlan", typeof(bool), DBNull.Value));
        tbl.Columns.Add(AdoDBHelper.CreateColumn("ConTyp_HS", typeof(bool), DBNull.Value));
        tbl.Columns.Add(AdoDBHelper.CreateColumn("ConTyp_LAN", typeof(bool), DBNull.Value));
        tbl.Columns.Add(AdoDBHelper.CreateColumn("Share_NW", typeof(bool), DBNull.Value));
        tbl.Columns.Add(AdoDBHelper.CreateColumn("Share_LO", typeof(bool), DBNull.Value));
        tbl.Columns.Add(AdoDBHelper.CreateColumn("Share_LOA", typeof(bool), DBNull.Value));
        // Matched with LIKE '%token%', so one row can list several tokens. For example, "_6M_16M"
        // matches both 6M and 16M clients, but not 1M clients, since "_1M" does not occur in it.
        tbl.Columns.Add(AdoDBHelper.CreateColumn("BookedBW", typeof(string), DBNull.Value));
        tbl.Columns.Add(AdoDBHelper.CreateColumn("HW_Router", typeof(bool), DBNull.Value));
        tbl.Columns.Add(AdoDBHelper.CreateColumn("HW_Bridge", typeof(bool), DBNull.Value));
        tbl.Columns.Add(AdoDBHelper.CreateColumn("HW_Powerl", typeof(bool), DBNull.Value));
        tbl.Columns.Add(AdoDBHelper.CreateColumn("HW_Print", typeof(bool), DBNull.Value));
      }
      catch (DuplicateNameException e)
      {
        // The exception types map to distinct codes so callers can tell a name clash from a bad
        // expression or argument. Any other exception falls back to the last Win32 error.
        rc = SystemErrorCodes.ERROR_ALREADY_EXISTS;
        Debugout("CreateTablePushInfos; Exception :" + e.Message.ToString());
      }
      catch (InvalidExpressionException e)
      {
        rc = SystemErrorCodes.ERROR_INVALID_FUNCTION;
        Debugout("CreateTablePushInfos; Exception :" + e.Message.ToString());
      }
      catch (ArgumentException e)
      {
        rc = SystemErrorCodes.ERROR_INVALID_PARAMETER;
        Debugout("CreateTablePushInfos; Exception :" + e.Message.ToString());
      }
      catch (Exception e)
      {
        rc = (SystemErrorCodes) Win32Error.GetLastError();
        Debugout("CreateTablePushInfos; Exception :" + e.Message.ToString());
      }
      return rc;
    }


    /// <summary>Creates an empty 'states' table</summary>
    /// <param name="tbl">out, the new table</param>
    /// <returns>SystemErrorCodes error code</returns>
    private static SystemErrorCodes CreateTableStates(out DataTable tbl)
    {
      SystemErrorCodes rc = SystemErrorCodes.NO_ERROR;
      tbl = null;
      try
      {
        tbl = new DataTable(m_strTblNameStates);
        tbl.Locale = CultureInfo.CurrentCulture;
        // Holds at most one row per notification ID, and only for notifications the user has acted
        // on. The user-action methods create rows on demand.
        tbl.Columns.Add(AdoDBHelper.CreateUniqueColumn("ID", typeof(UInt64), DBNull.Value));
        // A new row starts as not suppressed, with nShown at 0. So the first
        // SavePushInfoUserAction increments nShown to 1.
        tbl.Columns.Add(AdoDBHelper.CreateColumn("bDontShowAgain", typeof(bool), false));
        tbl.Columns.Add(AdoDBHelper.CreateColumn("nShown", typeof(UInt32), 0));
        tbl.Columns.Add(AdoDBHelper.CreateColumn("dtLastShown", typeof(DateTime), DBNull.Value));
        // A null dtShowNext passes the "Parent.dtShowNext is null" branch of the filter, so the
        // notification can be shown at once.
        tbl.Columns.Add(AdoDBHelper.CreateColumn("dtShowNext", typeof(DateTime), DBNull.Value));
      }
      catch (DuplicateNameException e)
      {
        rc = SystemErrorCodes.ERROR_ALREADY_EXISTS;
        Debugout("CreateTableStates; Exception :" + e.Message.ToString());
      }
      catch (InvalidExpressionException e)
      {
        rc = SystemErrorCodes.ERROR_INVALID_FUNCTION;
        Debugout("CreateTableStates; Exception :" + e.Message.ToString());
      }
      catch (ArgumentException e)
      {
        rc = SystemErrorCodes.ERROR_INVALID_PARAMETER;
        Debugout("CreateTableStates; Exception :" + e.Message.ToString());
      }
      catch (Exception e)
      {
        rc = (SystemErrorCodes) Win32Error.GetLastError();
        Debugout("CreateTableStates; Exception :" + e.Message.ToString());
      }
      return rc;
    }


    /// <summary>Check if the given xml file can be parsed according to the given xsd file</summary>
    /// <param name="strXMLFile">the full xml file path</param>
    /// <param name="strSchemaFile">the full xsd file path</param>
    /// <param name="errorList">out, error messages</param>
    /// <returns>SystemErrorCodes error code</returns>
    public static SystemErrorCodes ValidateXML(string strXMLFile, string strSchemaFile, out List<string> errorList)
    {
      SystemErrorCodes rc = SystemErrorCodes.NO_ERROR;
      errorList = null;
      // A null or empty path on either side returns ERROR_INVALID_PARAMETER before the helper is
      // called.
      if ( string.IsNullOrEmpty(strXMLFile) 
        || string.IsNullOrEmpty(strSchemaFile) )
      {
        rc = SystemErrorCodes.ERROR_INVALID_PARAMETER;
        goto Exit;
      }
      //--- validate
      try
      {
        // The helper takes a directory and a list of file names, so the full path is split into
        // its directory and its file name here.
        string[] arrXMLFileNames = { Path.GetFileName(strXMLFile) };
        rc = AdoDBHelper.ValidateXMLs(Path.GetDirectoryName(strXMLFile), arrXMLFileNames, strSchemaFile, ref errorList);
      }
      catch (ArgumentException e)
      {
        Debugout( "ValidateXML; Exception :" + e.Message.ToString() );
        rc = SystemErrorCodes.ERROR_INVALID_PARAMETER;
      }
      catch (PathTooLongException e)
      {
        Debugout( "ValidateXML; Exception :" + e.Message.ToString() );
        rc = SystemErrorCodes.ERROR_INVALID_PARAMETER; //cannot detect here if too big or to small...
      }

Exit:
      return rc;
    }


    /// <summary>Gets all PushInfos joined with their state where a row looks like:
    ///           ID,Prio,Master,...,Status:ID,Status:bDontShowAgain,nShown,dtLastShown,dtShowNext </summary>
    /// <param name="tbl">out, table</param>
    /// <returns>SystemErrorCodes error code</returns>
    public static SystemErrorCodes GetAllPushInfos(out DataTable tbl)
    {
      SystemErrorCodes rc = SystemErrorCodes.NO_ERROR;
      tbl = null;
      // Requires Ready. Holding SearchOrEditInProgress during the join keeps Close, Open, updates
      // and other queries out until it ends.
      if (!TryChangeState(PushInfoDBState.SearchOrEditInProgress))
      {
        rc = SystemErrorCodes.ERROR_INVALID_STATE;
        return rc;
      }

      tbl = null;
      //SELECT notif.*,states.ID AS Status.ID,states.bDontShowAgain,states.nShown,states.dtLastShown,states.dtShowNext 
      //FROM notif LEFT JOIN states ON notif.ID = states.ID;
      rc = AdoDBHelper.LeftJoin(m_relPushinfosStates, ref tbl);
      if (rc != SystemErrorCodes.NO_ERROR)
      {
        Debugout( String.Format("GetAllPushInfos: error while joining 'notif' and 'states', rc={0}", rc) );      
      }
      else if (tbl == null)
      {
        Debugout("GetAllPushInfos: Unexpected error, 'tblMergeResult' is null");
        rc = SystemErrorCodes.ERROR_INVALID_DATA;
      }

      // The state returns to Ready whether or not the join worked, so a failed join leaves the DB
      // usable.
      ChangeState( PushInfoDBState.Ready);
      return rc;
    }



    /// <summary>Gets the next/first matching PushInfo</summary>
    /// <param name="sysState">the client PC state</param>
    /// <param name="missingData">out, missing data flags </param>
    /// <param name="pushInfo">out, the pushinfo</param>
    /// <returns>SystemErrorCodes error code</returns>
    public static SystemErrorCodes GetNextMatchingPushInfo(SystemState sysState,
                                out SystemStateMissingData missingData, out PushInfoData pushInfo)
    {
      SystemErrorCodes rc = SystemErrorCodes.NO_ERROR;
			pushInfo = null;
      missingData = SystemStateMissingData.None;
      // A refused transition returns before the outputs change from null and None.
      if (!TryChangeState(PushInfoDBState.SearchOrEditInProgress))
      {
        rc = SystemErrorCodes.ERROR_INVALID_STATE;
        return rc;
      }

      try
      {
				//--- construct the filter string and query the table
			  DataTable tblResult = null;
        // The filter is rebuilt on every call from DateTime.Now, so results change over time
        // without reopening the DB.
        string strFilter = SystemStateToSqlFilter(sysState);
				rc = AdoDBHelper.SelIntoDataTbl(m_queryView, strFilter, ref tblResult);
        if (rc != SystemErrorCodes.NO_ERROR)
        {
          Debugout( String.Format("GetNextMatchingPushInfo, error while quering data table, rc ={0}", rc) );
          goto Exit;
        }
				// Guards against the helper reporting success without producing a result table.
				if ( (tblResult == null) || (tblResult.Rows == null) )
        {
          rc = SystemErrorCodes.ERROR_INVALID_DATA;
          goto Exit;
        }

        //-- return if nothing found
        if (tblResult.Rows.Count == 0)
        {
          // No match is not an error: rc stays NO_ERROR and pushInfo stays null, which is how
          // callers see that there is nothing to show.
          goto Exit;
        }
        //-- take first result over cursor
        DataRow drFirst = tblResult.Rows[0];
        if (drFirst == null)
        {
          Debugout("GetNextMatchingPushInfo: unexpected null record in result set");
          rc = SystemErrorCodes.ERROR_INVALID_DATA;
          goto Exit;
        }
        //-- check missing data
        missingData = SearchResultToMissingDataFlags(sysState, drFirst);
        if (missingData != SystemStateMissingData.None)
        {
          rc = SystemErrorCodes.ERROR_MORE_DATA;
          goto Exit;
        }

        //-- convert data to PushInfoData
        pushInfo = DataRowToPushInfoData(drFirst);
      }
      catch (Exception e)
      { 
        Debugout("GetNextMatchingPushInfo; Exception :" + e.Message.ToString() );
        // Any exception, including a failed cast in DataRowToPushInfoData, ends here, and the
        // state still goes back to Ready at Exit.
        rc = (SystemErrorCodes) Win32Error.GetLastError();
      }
Exit:
      ChangeState( PushInfoDBState.Ready);
      return rc;
    }



    /// <summary>Gets all matching PushInfos </summary>
    /// <param name="sysState">the client PC state</param>
    /// <param name="missingData">out, missing data flags </param>
    /// <param name="pushInfos">out, results</param>
    /// <returns>SystemErrorCodes error code</returns>
    public static SystemErrorCodes GetAllMatchingPushInfos(SystemState sysState,
       out SystemStateMissingData missingData, out List<PushInfoData> pushInfos)
    {
      SystemErrorCodes rc = SystemErrorCodes.NO_ERROR;
			pushInfos = null;
      missingData = SystemStateMissingData.None;
      if (!TryChangeState(PushInfoDBState.SearchOrEditInProgress))
      {
        rc = SystemErrorCodes.ERROR_INVALID_STATE;
        return rc;
      }

			try
      {
				//--- construct the filter string and query the table
			  DataTable tblResult = null;
        string strFilter = SystemStateToSqlFilter(sysState);
				rc = AdoDBHelper.SelIntoDataTbl(m_queryView, strFilter, ref tblResult);
        if (rc != SystemErrorCodes.NO_ERROR)
        {
          Debugout( String.Format("GetAllMatchingPushInfos, error while quering data table, rc ={0}", rc) );
          goto Exit;
        }
				if ( (tblResult == null) || (tblResult.Rows == null) )
        {
          rc = SystemErrorCodes.ERROR_INVALID_DATA;
          goto Exit;
        }

        //-- return if nothing found
        if (tblResult.Rows.Count == 0)
        {
          // No match leaves pushInfos null rather than an empty list, with rc still NO_ERROR.
          goto Exit;
        }
        //-- check missing data
        foreach (DataRow dr in tblResult.Rows)
        {
          if (dr == null)
          {
            Debugout("GetAllMatchingPushInfos: unexpected null record in result set");
            continue;
          }
          // The flags are ORed over every matching row. A row needing HWRouter and another needing
          // CurrentOS return both flags, and no list is built at all.
          missingData |= SearchResultToMissingDataFlags(sysState, dr);
        }
        if (missingData != SystemStateMissingData.None)
        {
          rc = SystemErrorCodes.ERROR_MORE_DATA;
          goto Exit;
        }

        //-- convert results to PushInfoData
        pushInfos = new List<PushInfoData>();
        foreach (DataRow dr in tblResult.Rows)
        {
          if (dr == null)
          {
            Debugout("GetAllMatchingPushInfos: unexpected null record in result set");
            continue;
          }
          PushInfoData pushInfo = DataRowToPushInfoData(dr); 
          pushInfos.Add(pushInfo);
        }
      }
      catch (Exception e)
      { 
        Debugout( "GetAllMatchingPushInfos; Exception :" + e.Message.ToString() );
        rc = (SystemErrorCodes) Win32Error.GetLastError();
      }
Exit:
      ChangeState( PushInfoDBState.Ready);
      return rc;
    }


    /// <summary>copy relevant attributes from the data row to PushInfoData</summary>
    /// <param name="dr">DataRow</param>
    /// <returns>PushInfoData</returns>  
    private static PushInfoData DataRowToPushInfoData(DataRow dr)
    {
      // ID, Prio and Delay are cast directly, so a row with DBNull in any of them throws
      // InvalidCastException, which the callers' catch blocks turn into an error code. The other
      // columns go through the AdoDBHelper converters.
      PushInfoData pushInfo = new PushInfoData(
          (UInt64) dr["ID"], 
          AdoDBHelper.DBValToString(dr["InternalName"]),
          AdoDBHelper.DBValToString(dr["InternalComment"]),
          AdoDBHelper.DBValToNullableULong(dr["Ico1"]),
          AdoDBHelper.DBValToNullableULong(dr["Ico2"]),
          AdoDBHelper.DBValToString(dr["Txt1"]),
          AdoDBHelper.DBValToString(dr["Txt2"]),
          AdoDBHelper.DBValToString(dr["Txt3"]),
          AdoDBHelper.DBValToString(dr["LnkTxt"]),
          AdoDBHelper.DBValToUri(dr["Lnk"]),
          AdoDBHelper.DBValToString(dr["LnkInt"]),
          (UInt64) dr["Prio"],
          (UInt64) dr["Delay"]);
      return pushInfo;
    }



    /// <summary>convert SystemState to a sql filter for a data table query</summary>
    /// <param name="sysState">the system state to convert</param>
    /// <returns>sql where</returns>  
    private static string SystemStateToSqlFilter(SystemState sysState)
    {
			string strFilter = String.Empty;
      // A null SystemState returns an empty string with no conditions at all, not even the date
      // and state clauses.
      if (sysState != null)
      {
        List<string> filterStrs = new List<string>();
        DateTime dtNow = DateTime.Now; 
        //--- basic fields when no state is defined for a notif
        filterStrs.Add("(Parent.bDontShowAgain is null OR Parent.bDontShowAgain=false)");
        // Dates are formatted with the invariant culture and wrapped in '#', giving the
        // month/day/year form that DataColumn expression date literals expect.
        filterStrs.Add(String.Format("(Parent.dtShowNext is null OR Parent.dtShowNext<=#{0}#)", dtNow.ToString(CultureInfo.InvariantCulture)));
        filterStrs.Add(String.Format("(StartDate is null OR StartDate<=#{0}#)", dtNow.ToString(CultureInfo.InvariantCulture)));
        filterStrs.Add(String.Format("(ExpDate>=#{0}#)", dtNow.ToString(CultureInfo.InvariantCulture)));  // normally not null
        // With ShowMasterNotifOnly, rows without Master set fail, because their default is false.
        if (sysState.ShowMasterNotifOnly)
        {
          filterStrs.Add("(Master=true)");
        }
        // Each optional condition is added only when the client value is known. A null client
        // value adds nothing, so rows that need it still pass and are then caught by
        // SearchResultToMissingDataFlags.
        if (sysState.NMVersion != null)
        {
          // Invariant number formatting keeps '.' as the decimal separator, so version 2.5 is
          // written "2.5" even under a comma-decimal culture. The same value fills both {0}
          // placeholders.
          filterStrs.Add(string.Format("(MinVer is null OR MinVer<={0}) AND (MaxVer is null OR MaxVer>={0})",
                      sysState.NMVersion.Value.ToString(NumberFormatInfo.InvariantInfo)) ); ;
        }
        if (sysState.CurrentOS != null)
        { //System like '%_XP%'
          // WinXP becomes "_XP", so a row holding "_XP_Vista" matches both XP and Vista clients.
          // An OS value missing from the map comes back null from TryGetValue and is formatted as
          // empty, and '%%' then matches every non-null System value.
          filterStrs.Add(string.Format("(System is null OR System like '%{0}%')", 
            SystemStateOSToDBValue(sysState.CurrentOS.Value) ) );
        }
        if (sysState.UsageFirst != null)
        {
          // bool.ToString gives "True" or "False", which the expression parser accepts as boolean
          // literals. The same pattern is used for every flag below.
          filterStrs.Add(string.Format("(Usage_First is null OR Usage_First={0})", sysState.UsageFirst.Value.ToString()));
        }
        if (sysState.UsageCnt != null)
        {
          // Usage_Cnt is compared for equality, not as a threshold, so a row with 3 matches only a
          // client reporting exactly 3.
          filterStrs.Add(string.Format("(Usage_Cnt is null OR Usage_Cnt={0})", sysState.UsageCnt.Value.ToString()));
        }
        if (sysState.ServiceMC != null)
        {
          filterStrs.Add(string.Format("(Service_MC is null OR Service_MC={0})", sysState.ServiceMC.Value.ToString()));
        }
        if (sysState.ServiceMD != null)
        {
          filterStrs.Add(string.Format("(Service_MD is null OR Service_MD={0})", sysState.ServiceMD.Value.ToString()));
        }
        if (sysState.ServiceHS != null)
        {
          filterStrs.Add(string.Format("(Service_HS is null OR Service_HS={0})", sysState.ServiceHS.Value.ToString()));
        }
        if (sysState.ConTypWlan != null)
        {
          filterStrs.Add(string.Format("(ConTyp_Wlan is null OR ConTyp_Wlan={0})", sysState.ConTypWlan.Value.ToString()));
        }
        if (sysState.ConTypHS != null)
        {
          filterStrs.Add(string.Format("(ConTyp_HS is null OR ConTyp_HS={0})", sysState.ConTypHS.Value.ToString()));
        }
        if (sysState.ConTypLAN != null)
        {
          filterStrs.Add(string.Format("(ConTyp_LAN is null OR ConTyp_LAN={0})", sysState.ConTypLAN.Value.ToString()));
        }
        if (sysState.ShareNW != null)
        {
          filterStrs.Add(string.Format("(Share_NW is null OR Share_NW={0})", sysState.ShareNW.Value.ToString()));
        }
        if (sysState.ShareLO != null)
        {
          filterStrs.Add(string.Format("(Share_LO is null OR Share_LO={0})", sysState.ShareLO.Value.ToString()));
        }
        if (sysState.ShareLOA != null)
        {
          filterStrs.Add(string.Format("(Share_LOA is null OR Share_LOA={0})", sysState.ShareLOA.Value.ToString()));
        }
        if (sysState.BookedBW != null)
        {
          // Bandwidth tokens are matched the same way as the OS token, and an unmapped value
          // likewise becomes '%%'.
          filterStrs.Add(string.Format("(BookedBW is null OR BookedBW like '%{0}%')", 
            SystemStateBandwidthToDBValue(sysState.BookedBW.Value) ) );
        }
        if (sysState.HWRouter != null)
        {
          filterStrs.Add(string.Format("(HW_Router is null OR HW_Router={0})", sysState.HWRouter.Value.ToString()));
        }
        if (sysState.HWBridge != null)
        {
          filterStrs.Add(string.Format("(HW_Bridge is null OR HW_Bridge={0})", sysState.HWBridge.Value.ToString()));
        }
        if (sysState.HWPowerl != null)
        {
          filterStrs.Add(string.Format("(HW_Powerl is null OR HW_Powerl={0})", sysState.HWPowerl.Value.ToString()));
        }
        if (sysState.HWPrint != null)
        {
          filterStrs.Add(string.Format("(HW_Print is null OR HW_Print={0})", sysState.HWPrint.Value.ToString()));
        }

				// Clauses are joined with AND. With only ShowMasterNotifOnly set, the result has
				// five clauses: the four basic ones and the Master clause.
				strFilter = string.Join(" AND ", filterStrs.ToArray());
				// This runs only in builds that define EXT_DEBUG_OUT. Otherwise the call and its
				// argument are left out.
				ExtDebugout(strFilter);
			}
			return strFilter;
    }


    /// <summary>
    /// Maps each OS to the token stored in the System column. These tokens must match the strings
    /// used in PushInfos.xml.
    /// </summary>
    private static Dictionary<SystemStateOS, string> m_osDBValues = new Dictionary<SystemStateOS, string> 
		{
      { SystemStateOS.WinXP, "_XP"},
    	{ SystemStateOS.WinVista, "_Vista"},
     	{ SystemStateOS.Win7, "_Win7"},
      { SystemStateOS.WinFut, "_WinFuture"}
    };

		private static string SystemStateOSToDBValue(SystemStateOS os)
    {
      string strValue = string.Empty;
      // On a miss, TryGetValue overwrites strValue with null, so an unknown value returns null and
      // not the empty string set above.
      if (!m_osDBValues.TryGetValue(os, out strValue))
			{
        Debugout(String.Format("SystemStateOSToDBValue: error, unknown value {0}", os.ToString() ) );
			}      
      return strValue;
    }



    /// <summary>
    /// Maps each booked bandwidth to the token stored in the BookedBW column of PushInfos.xml.
    /// </summary>
    private static Dictionary<SystemStateBandwidth, string> m_bandwidthDBValues = new Dictionary<SystemStateBandwidth, string> 
		{
      { SystemStateBandwidth._1M, "_1M"},
    	{ SystemStateBandwidth._6M, "_6M"},
     	{ SystemStateBandwidth._16M, "_16M"},
      { SystemStateBandwidth._25M, "_25M"},
      { SystemStateBandwidth._50M, "_50M"},
      { SystemStateBandwidth._Hi, "_Hi"},
      { SystemStateBandwidth._Undef, "_Undef"}
    };

		private static string SystemStateBandwidthToDBValue(SystemStateBandwidth bw)
    {
      string strValue = string.Empty;
      // As with the OS map, a miss returns null after logging.
      if (!m_bandwidthDBValues.TryGetValue(bw, out strValue))
			{
        Debugout(String.Format("SystemStateBandwidthToDBValue: error, unknown value {0}", bw.ToString() ) );
      }
      return strValue;
    }


    /// <summary>check columns for null and unavailable client state infos</summary>
    /// <param name="sysState">client</param>
    /// <param name="dr">states DataRow</param>
		/// <returns>flages</returns>
    private static SystemStateMissingData SearchResultToMissingDataFlags(SystemState sysState, DataRow dr)
    {
      SystemStateMissingData missingData = SystemStateMissingData.None;
			// A null row or a null state returns None. Only columns that are non-null in the row
			// can set a flag, and only when the matching client value is null.
			if ( (dr != null) && (sysState != null) )
      {
        // Either version bound being set is enough to require NMVersion, since both go into the
        // same filter clause.
        if ( (!dr.IsNull("MinVer")) || (!dr.IsNull("MaxVer")) )
        {
          if (sysState.NMVersion == null)
          {
            missingData |= SystemStateMissingData.NMVersion;
          }
        }
        if (!dr.IsNull("System"))
        {
          if (sysState.CurrentOS == null)
          {
            missingData |= SystemStateMissingData.CurrentOS;
          }
        }
        if (!dr.IsNull("Usage_First"))
        {
          if (sysState.UsageFirst == null)
          {
            missingData |= SystemStateMissingData.UsageFirst;
          }
        }
        if (!dr.IsNull("Usage_Cnt"))
        {
          if (sysState.UsageCnt == null)
          {
            missingData |= SystemStateMissingData.UsageCnt;
          }
        }
        if (!dr.IsNull("Service_MC"))
        {
          if (sysState.ServiceMC == null)
          {
            missingData |= SystemStateMissingData.ServiceMC;
          }
        }
        if (!dr.IsNull("Service_MD"))
        {
          if (sysState.ServiceMD == null)
          {
            missingData |= SystemStateMissingData.ServiceMD;
          }
        }
        if (!dr.IsNull("Service_HS"))
        {
          if (sysState.ServiceHS == null)
          {
            missingData |= SystemStateMissingData.ServiceHS;
          }
        }
        if (!dr.IsNull("ConTyp_Wlan"))
        {
          if (sysState.ConTypWlan == null)
          {
            missingData |= SystemStateMissingData.ConTypWlan;
          }
        }
        if (!dr.IsNull("ConTyp_HS"))
        {
          if (sysState.ConTypHS == null)
          {
            missingData |= SystemStateMissingData.ConTypHS;
          }
        }
        if (!dr.IsNull("ConTyp_LAN"))
        {
          if (sysState.ConTypLAN == null)
          {
            missingData |= SystemStateMissingData.ConTypLAN;
          }
        }
        if (!dr.IsNull("Share_NW"))
        {
          if (sysState.ShareNW == null)
          {
            missingData |= SystemStateMissingData.ShareNW;
          }
        }
        if (!dr.IsNull("Share_LO"))
        {
          if (sysState.ShareLO == null)
          {
            missingData |= SystemStateMissingData.ShareLO;
          }
        }
        if (!dr.IsNull("Share_LOA"))
        {
          if (sysState.ShareLOA == null)
          {
            missingData |= SystemStateMissingData.ShareLOA;
          }
        }
        if (!dr.IsNull("BookedBW"))
        {
          if (sysState.BookedBW == null)
          {
            missingData |= SystemStateMissingData.BookedBW;
          }
        }
        if (!dr.IsNull("HW_Router"))
        {
          if (sysState.HWRouter == null)
          {
            missingData |= SystemStateMissingData.HWRouter;
          }
        }
        if (!dr.IsNull("HW_Bridge"))
        {
          if (sysState.HWBridge == null)
          {
            missingData |= SystemStateMissingData.HWBridge;
          }
        }
        if (!dr.IsNull("HW_Powerl"))
        {
          if (sysState.HWPowerl == null)
          {
            missingData |= SystemStateMissingData.HWPowerl;
          }
        }
        if (!dr.IsNull("HW_Print"))
        {
          if (sysState.HWPrint == null)
          {
            missingData |= SystemStateMissingData.HWPrint;
          }
        }
      }
			return missingData;
    }


    /// <summary>Update the states table</summary>
    /// <param name="pushInfoID">the pushinfos ID to identify the data row</param>
    /// <param name="bDontShowAgain">the bDontShowAgain flag</param>
    /// <returns>result code</returns>  
    public static SystemErrorCodes SavePushInfoUserAction(UInt64 pushInfoID, bool bDontShowAgain)
    {
      SystemErrorCodes rc = SystemErrorCodes.NO_ERROR;
      if (!TryChangeState(PushInfoDBState.SearchOrEditInProgress))
      {
        rc = SystemErrorCodes.ERROR_INVALID_STATE;
        return rc;
      }

      //--- change cached 'states' table
      try
      {
				DataRowView drvPushinfo = null;
        // This works because m_updateViewPushinfos is sorted by ID. Exactly one notification row
        // must exist. Zero rows, an unknown ID, and duplicate IDs all give ERROR_NO_MATCH.
        DataRowView[] drvsPushinfo = m_updateViewPushinfos.FindRows(pushInfoID);
        if ( (drvsPushinfo == null) || (1 != drvsPushinfo.Length) )
        {
          Debugout("SavePushInfoUserAction: error, invalid id or multiple entries for id");
          rc = SystemErrorCodes.ERROR_NO_MATCH;
          goto Exit;
        }
        drvPushinfo = drvsPushinfo[0];
				if (drvPushinfo == null)
        {
          rc = SystemErrorCodes.ERROR_INVALID_DATA;
          Debugout( String.Format("SavePushInfoUserAction: unexpected error, data row view for ID {0} is null", pushInfoID) );
          goto Exit;
        }

        DataRowView drvStatus = null;
        // With no states row for this ID yet, AddNew creates one through the view, starting from
        // the column defaults. The row is committed by EndEdit below.
        DataRowView[] drvsStatus = m_updateViewStates.FindRows(pushInfoID);
        if ( (drvsStatus == null) || (drvsStatus.Length == 0) )
        {
          drvStatus = m_updateViewStates.AddNew();
        }
        else
        {
          drvStatus = drvsStatus[0];
        }
        if (drvStatus == null)
        {
          rc = SystemErrorCodes.ERROR_INVALID_DATA;
          Debugout( String.Format("SavePushInfoUserAction: unexpected error, data row view for ID {0} is null", pushInfoID) );
          goto Exit;
        }

        // Interval is cast directly, so a null Interval throws and ends up in the catch block with
        // the state returned to Ready.
        UInt64 intervalInDays = (UInt64) drvPushinfo["Interval"];
        drvStatus.BeginEdit();
        DateTime dtNow = DateTime.Now; 
        drvStatus["ID"] = pushInfoID;
        drvStatus["bDontShowAgain"] = bDontShowAgain;
        // Increments the existing count, or the default 0 of a new row. For example, the third
        // action on a notification stores 3.
        drvStatus["nShown"] = ((UInt32) drvStatus["nShown"]) + 1;
        drvStatus["dtLastShown"] = dtNow;
        // With an Interval of 0, dtShowNext is DateTime.MaxValue, so the dtShowNext filter clause
        // never passes again. With an Interval of 7, it is now plus 7 days.
        drvStatus["dtShowNext"] = ( (0UL==intervalInDays) ) 
            ? DateTime.MaxValue : (dtNow + new TimeSpan( (int)intervalInDays, 0, 0, 0));
        drvStatus.EndEdit();
        // Records the time of the most recent user action across all notifications, not per
        // notification.
        m_dtLastShownNotif = dtNow;
      }
      catch(Exception e) 
      { 
        Debugout( "SavePushInfoUserAction; Exception :" + e.Message.ToString() );
        rc = (SystemErrorCodes) Win32Error.GetLastError();
      }

Exit:
      ChangeState( PushInfoDBState.Ready);
      return rc;
    }


    /// <summary>Update the states table to reset a PushInfo</summary>
    /// <param name="pushInfoID">the pushinfos ID to identify the data row</param>
    /// <returns>result code</returns>  
    public static SystemErrorCodes ResetPushInfoUserAction(UInt64 pushInfoID)
    {
      SystemErrorCodes rc = SystemErrorCodes.NO_ERROR;
      if (!TryChangeState(PushInfoDBState.SearchOrEditInProgress))
      {
        rc = SystemErrorCodes.ERROR_INVALID_STATE;
        return rc;
      }

      //--- change cached 'states' table
      try
      {
				DataRowView drvPushinfo = null;
        DataRowView[] drvsPushinfo = m_updateViewPushinfos.FindRows(pushInfoID);
        if ( (drvsPushinfo == null) || (1 != drvsPushinfo.Length) )
        {
          Debugout("SavePushInfoUserAction: error, invalid id or multiple entries for id");
          rc = SystemErrorCodes.ERROR_NO_MATCH;
          goto Exit;
        }
        drvPushinfo = drvsPushinfo[0];
				if (drvPushinfo == null)
        {
          rc = SystemErrorCodes.ERROR_INVALID_DATA;
          Debugout( String.Format("SavePushInfoUserAction: unexpected error, data row view for ID {0} is null", pushInfoID) );
          goto Exit;
        }

        DataRowView drvStatus = null;
        DataRowView[] drvsStatus = m_updateViewStates.FindRows(pushInfoID);
        if ( (drvsStatus == null) || (drvsStatus.Length == 0) )
        {
          // Resetting a notification that was never acted on still creates a states row, holding
          // the initial values.
          drvStatus = m_updateViewStates.AddNew();
        }
        else
        {
          drvStatus = drvsStatus[0];
        }
        if (drvStatus == null)
        {
          rc = SystemErrorCodes.ERROR_INVALID_DATA;
          Debugout( String.Format("SavePushInfoUserAction: unexpected error, data row view for ID {0} is null", pushInfoID) );
          goto Exit;
        }

        // These are the same values a new row starts with. The null dtShowNext makes the
        // notification eligible at once, subject to its other conditions.
        drvStatus.BeginEdit();
        drvStatus["ID"] = pushInfoID;
        drvStatus["bDontShowAgain"] = false;
        drvStatus["nShown"] = 0;
        drvStatus["dtLastShown"] = DBNull.Value; 
        drvStatus["dtShowNext"] = DBNull.Value;
        drvStatus.EndEdit();
      }
      catch(Exception e) 
      { 
        Debugout( "SavePushInfoUserAction; Exception :" + e.Message.ToString() );
        rc = (SystemErrorCodes) Win32Error.GetLastError();
      }
Exit:
      ChangeState( PushInfoDBState.Ready);
      return rc;
    }


    /// <summary>Start update in background thread </summary>
    /// <param name="newPushNotifVersion">the new Push Info version</param>
    /// <param name="newIconsVersion">the new Icons version</param>
    /// <returns>result code</returns>
		public static SystemErrorCodes StartUpdate(string newPushNotifVersion, string newIconsVersion)
    {
      SystemErrorCodes rc = SystemErrorCodes.NO_ERROR;
      // Only NotOpen to UpdateInProgress is allowed, so the DB must be closed before an update,
      // and a second update is refused while one runs.
      if (!TryChangeState(PushInfoDBState.UpdateInProgress))
      {
        rc = SystemErrorCodes.ERROR_INVALID_STATE;
        goto Exit;
      }
      // Because the state has already moved to UpdateInProgress, invalid versions go to InvPar,
      // which returns the state to NotOpen.
      if (String.IsNullOrEmpty(newPushNotifVersion) || String.IsNullOrEmpty(newIconsVersion))
      {
        rc = SystemErrorCodes.ERROR_INVALID_PARAMETER;
        Debugout("StartUpdate; error, invalid Parameter");
        goto InvPar;
      }

			//--- start thread
      ThreadStart threadStart = () => Update(newPushNotifVersion, newIconsVersion);
      // As a background thread, it does not keep the process alive, so an update still running at
      // process exit simply stops.
      Thread thread = new Thread(threadStart)
      {
        IsBackground = true,
        Name = "PushInfoDB.Update"
      };
      // NO_ERROR here only means the thread started. The outcome arrives through UpdateResult, and
      // the state stays UpdateInProgress until Update finishes, which blocks Open.
      thread.Start(); // that's all
      goto Exit;

InvPar:
      ChangeState( PushInfoDBState.NotOpen);  //set back asap
Exit:
      return rc;
    }


    /// <summary>Creates temp dir</summary>
    /// <param name="bDelete">delete any existing one</param>
    /// <param name="strTempPath">out, path to temp dir</param>
    /// <returns>SystemErrorCodes error code</returns>
    private static SystemErrorCodes CreateTempDir(bool bDelete, out string strTempPath)
    {
      SystemErrorCodes rc = SystemErrorCodes.NO_ERROR;
      strTempPath = null;
      
      //--- get temp dir  
      string tempBase = null;
      try
      { 
        // The temp folder lives under CommonApplicationData, in the same place GetBaseDir uses.
        tempBase = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
        if (string.IsNullOrEmpty(tempBase))
        {
          Debugout("CreateTempDir: error, cannot retrieve temp dir ");
          rc = SystemErrorCodes.ERROR_INVALID_PARAMETER;
          goto Exit;
        }
        // An early exit leaves strTempPath null, so Update's cleanup step skips deletion.
        strTempPath = Path.Combine(tempBase, m_strUpdateFolder);
      }
      catch (System.Security.SecurityException e)
      {
        Debugout("CreateTempDir: Exception: " + e.Message);
        rc = SystemErrorCodes.ERROR_ACCESS_DENIED;
        goto Exit;
      }
      catch (System.ArgumentException e)
      {
        Debugout("CreateTempDir: Exception: " + e.Message);
        rc = SystemErrorCodes.ERROR_INVALID_PARAMETER;
        goto Exit;
      }

      //--- clear temp folder if requested
      if (bDelete)
      {
				// Deletes the folder only if it exists, so a first run does not fail on a missing
				// folder.
				if (Directory.Exists(strTempPath))
				{
        	rc = FileHelper.DeleteDirectory(strTempPath);
        	if (rc != SystemErrorCodes.NO_ERROR)
					{
            Debugout("CreateTempDir: error, failed to delete temp dir ");
        	  goto Exit;
        	}
				}
      }

      //--- create temp folder
      rc = FileHelper.CreateDirectory(strTempPath);
      if (rc != SystemErrorCodes.NO_ERROR)
      {
        Debugout("CreateTempDir: error, failed to create temp dir ");
      }

Exit:
      return rc;
    }

		/// <summary>Updates PushInfoDB if necessary</summary>
    /// <param name="newPushNotifVersion">the new Push Info version</param>
    /// <param name="newIconsVersion">the new Icons version</param>
    private static void Update(string newPushNotifVersion, string newIconsVersion)
    {
      SystemErrorCodes rc = SystemErrorCodes.NO_ERROR;
      string strTempPath = null;

			//--- load ini file
      PIDBIni pidbIni = new PIDBIni();
      string strIni = GetFullPIDBIniPath( DBPath.GetBaseDir() );
      // A failed load only logs. The version fields stay null, which NeedUpdatePushinfos and
      // NeedUpdateIcons treat as version 0, so the update is installed.
      SystemErrorCodes rcIni = pidbIni.Load(strIni);
      if (rcIni != SystemErrorCodes.NO_ERROR)
      {
        Debugout( String.Format("Update: error while loading pidb.ini file {0}, rc={1}", strIni, rcIni) );
      }

      //--- check if an update is necessary
      bool needUpdatePushinfos = pidbIni.NeedUpdatePushinfos(newPushNotifVersion, pidbIni);
      bool needUpdateIcons = pidbIni.NeedUpdateIcons(newIconsVersion, pidbIni);

      if (needUpdatePushinfos || needUpdateIcons)
      {
        //--- create temp dir
        rc = CreateTempDir(true, out strTempPath);
        if (rc != SystemErrorCodes.NO_ERROR)
        {
          Debugout("Update: error, failed to create temp dir");
          goto Exit; 
        }

        //--- download new PushInfos.xml with schema, update version number in pidb.ini file
        if (needUpdatePushinfos)
        {
          rc = DownloadPushinfos(strTempPath);
          if (rc != SystemErrorCodes.NO_ERROR)
          {
            Debugout("Update: error on downloading pushinfos, rc = " + rc);
            goto Exit; 
          }
        }

        //--- download new icons with schema, update version number in pidb.ini file
        if (needUpdateIcons)
        {
          rc = DownloadIcons(strTempPath);
          if (rc != SystemErrorCodes.NO_ERROR)
          {
            Debugout("Update: error on downloading icons, rc = " + rc);
            goto Exit; 
          }

					//delete icons folder
					string strIconsFolder = Path.Combine(DBPath.GetBaseDir(), m_strIconSubfolder);
					rcIni = FileHelper.DeleteDirectory(strIconsFolder);
        	if (rcIni != SystemErrorCodes.NO_ERROR)
					{
		        Debugout( String.Format("Update: Warning, could not delete {0}, rc = {1}", strIconsFolder, rcIni) );
				  }
        }

				//--- replace current db dir with updated one
        rc = FileHelper.MoveDirectory(strTempPath, DBPath.GetBaseDir(), true);
        if (rc != SystemErrorCodes.NO_ERROR)
        {
          Debugout("Update: error on moving directory " + strTempPath);
          goto Exit; 
        }

				//--- save version information to ini file
        if (needUpdatePushinfos) pidbIni.pushNotifVersion = newPushNotifVersion;
        if (needUpdateIcons) pidbIni.pushNotifIconsVersion = newIconsVersion;
        rc = pidbIni.Save(strIni);
        if (rc != SystemErrorCodes.NO_ERROR)
        {
          Debugout("Update: cannot save version information to " + strIni);
          goto Exit; 
        }
      }
// Every path reaches this point. The temp folder is removed if it still exists, and the result of
// the deletion is ignored.
Exit:
			//--- clear and remove temp folder
			if ( (strTempPath != null) && Directory.Exists(strTempPath) )
			{
          FileHelper.DeleteDirectory(strTempPath);
			}
      
			//--- notify result
      ChangeState( PushInfoDBState.NotOpen);
      RaiseUpdateResult(rc, needUpdatePushinfos || needUpdateIcons, pidbIni.pushNotifVersion, pidbIni.pushNotifIconsVersion);
    }




    /// <summary>Downloads PushInfos.xml with schema into a temp directory</summary>
    /// <param name="strTempDir">the temp directory</param>
    /// <returns>SystemErrorCodes error code</returns>
    private static SystemErrorCodes DownloadPushinfos(string strTempDir)
    {
      SystemErrorCodes rc = SystemErrorCodes.NO_ERROR;
      try
      {
        //-- (1) build URI
        string strUri = GetUpdateXmlUri();
        using (FileRequest request = new FileRequest())
        {
          // The file is saved as PushInfos.xml whatever name the URI ends with, since Open loads
          // it under that name.
          rc = request.SyncDownloadFile(strUri, strTempDir, m_strXmlPushinfos,
                          "PushInfoDBUpdate", "Netzmanager", m_nDownloadTimeout, null, false);
        }
        if (rc != SystemErrorCodes.NO_ERROR)
        {
          Debugout("DownloadPushinfos: error on downloading " + m_strXmlPushinfos);
          goto Exit; 
        }

        //-- (2) build URI
				string strUriBase = GetUpdateBaseUri();
        // The base URI ends with '/', so appending the file name directly forms a valid path.
        strUri = strUriBase + m_strSchemaXsd;
        using (FileRequest request = new FileRequest())
        {
          rc = request.SyncDownloadFile(strUri, strTempDir, m_strSchemaXsd,
                          "PushInfoDBUpdate", "Netzmanager", m_nDownloadTimeout, null, false);
        }
        if (rc != SystemErrorCodes.NO_ERROR)
        {
          Debugout("DownloadPushinfos: error on downloading " + m_strSchemaXsd);
          goto Exit;
        }
      }
      catch (Exception e)
      {
        Debugout("DownloadPushinfos: Exception: " + e.Message);
        rc = (SystemErrorCodes) Win32Error.GetLastError();
      }

Exit:
      return rc;
    }




    /// <summary>Downloads icons into a temp directory and unpacks them</summary>
    /// <param name="strTempDir">the temp directory</param>
    /// <returns>SystemErrorCodes error code</returns>
    private static SystemErrorCodes DownloadIcons(string strTempDir)
    {
      SystemErrorCodes rc = SystemErrorCodes.NO_ERROR;
      try
      {
        //-- (1) create temp dir
        string strIconDir = Path.Combine(strTempDir, m_strIconSubfolder);
        rc = FileHelper.CreateDirectory(strIconDir);
        if (rc != SystemErrorCodes.NO_ERROR)
        {
          Debugout("DownloadIcons: error, failed to create temp icon dir");
          goto Exit; 
        }
        
				//-- (2) build URI
				string strUriBase = GetUpdateBaseUri();
        string strUri = strUriBase + m_strIconsZip;
        using (FileRequest request = new FileRequest())
        {
          rc = request.SyncDownloadFile(strUri, strIconDir, m_strIconsZip,
                          "PushInfoDBUpdate", "Netzmanager", m_nDownloadTimeout, null, false);
        }
        if (rc != SystemErrorCodes.NO_ERROR)
        {
          Debugout("DownloadIcons: error on downloading " + m_strIconsZip);
          goto Exit; 
        }
        
				//-- (3) unzip
				string strICoZip = Path.Combine(strIconDir, m_strIconsZip);
        // Unpacks into the same folder that holds the archive.
        rc = FileHelper.UnzipFile(strICoZip, strIconDir, true);
        if (rc != SystemErrorCodes.NO_ERROR)
        {
          Debugout("DownloadIcons: error on unzipping " + strICoZip);
          goto Exit;
        }

				//-- delete zip file
        SystemErrorCodes rcZip = FileHelper.DeleteFile(strICoZip);
        if (rcZip != SystemErrorCodes.NO_ERROR)
        {
		      Debugout( String.Format("DownloadIcons: Warning, could not delete {0}, rc = {1}", strICoZip, rcZip) );
				}
      }
      catch (Exception e)
      {
        Debugout("DownloadIcons: Exception: " + e.Message);
        rc = (SystemErrorCodes)Win32Error.GetLastError();
      }

Exit:
      return rc;
    }




    /// <summary>Gets URI for PushInfos.xml which can be different from standard setup domain</summary>
    /// <returns>URI string</returns>
    private static string GetUpdateXmlUri()
    {
      string strUri = null;
      // A machine-wide registry value overrides the default. A missing value, a read error or an
      // empty string all fall back to the built-in update URI plus PushInfos.xml.
      RegistryError rcReg = RegistryHelper.GetValueHKLM(m_strRegKeyUpdate, m_strRegValUpdate, "", ref strUri);
      if ((rcReg != RegistryError.NO_ERROR) || string.IsNullOrEmpty(strUri))
      {
        strUri = m_strUpdateUri + m_strXmlPushinfos;
      }
      return strUri;
    }


    /// <summary>Gets URI base directory for PushInfos.xml which can be different from standard setup domain</summary>
    /// <returns>URI string</returns>
    private static string GetUpdateBaseUri()
    {
      string strUri = GetUpdateXmlUri();
      // Keeps everything up to and including the last '/'. For example, "a/b/PushInfos.xml" gives
      // "a/b/". With no '/' at all, LastIndexOf returns -1, and Substring(0, 0) gives an empty
      // string.
      strUri = strUri.Substring(0, strUri.LastIndexOf('/') + 1);
      return strUri;
    }


    /// <summary>
    /// With the Conditional attribute, calls and their argument expressions are compiled away
    /// unless DEBUG_OUT is defined.
    /// </summary>
    [Conditional("DEBUG_OUT")]
    private static void Debugout(string str)
    {
      OutputHelper.WriteLine("NtfSys: PIDB " + str);
    }
    [Conditional("EXT_DEBUG_OUT")]
    private static void ExtDebugout(string str)
    {
      OutputHelper.WriteLine("NtfSys: PIDB " + str);
    }




    /// <summary>
    /// Used only by Open. Update reads the ini file into its own instance instead.
    /// </summary>
    private static PIDBIni m_pidbIni = new PIDBIni();

    /// <summary>
    /// Set by Open and cleared by Close. They are null whenever the DB has not been opened
    /// successfully.
    /// </summary>
    private static DataSet m_cacheDataSet = null;
    private static DataTable m_cacheTblPushinfos = null;
    private static DataTable m_cacheTblStates = null;
    /// <summary>
    /// The relation from states to notif that GetAllPushInfos joins over.
    /// </summary>
    private static DataRelation m_relPushinfosStates;

		/// <summary>
		/// The query view sorted by Prio, and the two update views sorted by ID. FindRows depends
		/// on those sort orders.
		/// </summary>
		private static DataView m_queryView = null;
		private static DataView m_updateViewStates = null;
    private static DataView m_updateViewPushinfos = null;
    /// <summary>
    /// Stays at DateTime.MinValue until the first SavePushInfoUserAction.
    /// </summary>
    private static DateTime m_dtLastShownNotif = DateTime.MinValue;

    /// <summary>
    /// Set by Open and used by Close to rebuild the states file name, so Close writes to the same
    /// user's file.
    /// </summary>
    private static string m_strUser = null;
    /// <summary>
    /// Starts in NotOpen and is shared by every operation, including the background update thread.
    /// </summary>
    private static DBStateMachine m_stateMachine = new DBStateMachine();

  }
}

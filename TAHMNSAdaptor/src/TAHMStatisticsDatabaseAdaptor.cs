/*
 * Feeds WAN connection signals into the statistics database and supplies the database with system
 * values. TAHMStatisticsSystemAdaptor gives it the current time, session number, user name, new
 * GUIDs and the path of its file, creating the file if it is missing. TAHMStatisticsAdaptor keeps
 * the last connection and router references and an up or down state. Each WAN signal either ends
 * the current database session, starts a new one through ConnectionFactory.CreateConnectionObject,
 * or switches it to a TR-064 router connection that continues from the session's recorded byte
 * volumes. Signal handling runs under one lock inside a catch wrapper.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Timers;
using Fendavel.CommonUtils;
using Fendavel.Statistics.ConnectionsDatabase;
using MVShared.Model;
using Fendavel.MInfraIS2.Info;
using System.Threading;
using System.Net.NetworkInformation;
using Fendavel.MSystemHlp.Ras;

namespace TAHMNS.Adaptor
{
	public class TAHMStatisticsSystemAdaptor : ISystem
	{
		#region Members
		
		private IConfiguration _config = null;
		
		#endregion
		
		
		#region Constructors
		
		private TAHMStatisticsSystemAdaptor(IConfiguration config)
		{
			ParameterTester.TestObjectArgumentsOnNull(config);
			
			_config = config;
		}
		
		#endregion
		
		#region Static Methods
		
		public static ISystem Create(IConfiguration config)
		{
			return new TAHMStatisticsSystemAdaptor(config);
		}
		
		#endregion
		
		#region Methods
		
		public long GetCurrentTime()
		{
			// Uses local time in 100-nanosecond ticks, so values shift when the clock or time zone
			// changes.
			return DateTime.Now.Ticks;
		}
		
		public ulong GetSessionNo()
		{
			return _config.NumberOfNetzmanagerStarts;
		}
		
		public string GetUserName()
		{
			return Environment.UserName;
		}

        public Guid CreateGUID()
        {
            return Guid.NewGuid();
        }
        
        public string GetDataBasePath()
		{
			// The database file sits in Netzmanager\statistics under the machine-wide common
			// application data folder, shared by all users.
			string statisticsFilePath = Path.Combine(@"Netzmanager", @"statistics", @"database.bin");
			string databasePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), statisticsFilePath);
			
			string statisticsDirPath = Path.Combine(@"Netzmanager", @"statistics");
			string directory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), statisticsDirPath);
			
			if(!Directory.Exists(directory))
			{
                // CreateDirectory also creates any missing parent folders.
                Directory.CreateDirectory(directory);
            }
			
			if(!File.Exists(databasePath))
			{
                // File.Create returns an open stream, which is closed at once so the empty file is
                // not held open when the database opens it.
                File.Create(databasePath).Close();
			}
			
			return databasePath;
		}
		
		#endregion		
	}
	
	public class TAHMStatisticsAdaptor
	{
		#region Members
		
		private ITraceFactory _tFactory = null;
		private ITrace _tracer = null;
		private IConnectionFactory _connectionFactory = null;
		private ITAHMAppModelMain _tahmAppModelMain = null;
		private MInfraISClientInfoMain _minfraISMain = null;
		
		private DoWithLambdaCatch __catch = null;
		
		private IStatisticsDatabase _database = null;
		
		/// <summary>
		/// Lock is taken before the catch wrapper runs, so any handler also runs while the lock is
		/// held.
		/// </summary>
		private void DoLockedAndWithCatch(Action act, params ExceptionInfo[] cases)
		{
			lock(Lock)
			{
				__catch.Invoke(() =>
				                   {
				                       act();
				                   }, 
       	               cases);
			}
		}
		
		#endregion
		
		#region Destructor
		
		/// <summary>
		/// Runs on the finalizer thread, so the database may be disposed while another object still
		/// refers to it. A constructor that threw on a null argument left no database to dispose.
		/// </summary>
		~TAHMStatisticsAdaptor()
		{
			if(_database != null)
			{
				_database.Dispose();
			}
		}
		
		#endregion
		
		#region Constructors & Fields & Properties
		
		private object Lock = new object();
		
		/// <summary>
		/// Empty means no connection or router is being tracked; the down branch and the exception
		/// case both reset the references to it.
		/// </summary>
		private string _lastConnectionRef = string.Empty;
		private string _lastRouterRef = string.Empty;
		
		/// <summary>
		/// Starts as DOWN, so a down signal before any connection ends nothing.
		/// </summary>
		private InternalWANState _internalState = InternalWANState.DOWN;
		
		private enum InternalWANState
		{
			UP = 0,
			DOWN = 1,
		}
		
		private TAHMStatisticsAdaptor(ITraceFactory tFactory, IStatisticsDatabase database, IConnectionFactory cFactory, ITAHMAppModelMain tahmAppModelMain)
		{
			ParameterTester.TestObjectArgumentsOnNull(tFactory, database, cFactory, tahmAppModelMain);
			
			_tFactory = tFactory;
			_connectionFactory = cFactory;
			_tracer = tFactory.GetDebugTracer();
			_database = database;
			
			_tahmAppModelMain = tahmAppModelMain;

			// The default handler traces the failure, ends the current database connection and
			// saves the database. Errors in that cleanup are only traced, so the handler itself
			// does not throw.
			__catch = LambdaCatchCreator.Create(
				ExceptionInfo.Default(
					(Exception e) =>
					    {
					        _tracer.TraceException(e);  
					        
					        try
					        {
					            _database.SignalConnectionEnd();
                                _database.SaveDatabase();
					        }
					        catch(Exception ex)
					        {
					        	_tracer.TraceException(ex);
					        }
					    }
					)
				);

			// The client info main object is fetched once and used for every connection lookup.
			_minfraISMain = _tahmAppModelMain.GetMInfraISClientInfoMain();
		}
		
		#endregion
		
		#region Static Methods
		
		public static TAHMStatisticsAdaptor Create(ITraceFactory tFactory, IStatisticsDatabase database, IConnectionFactory cFactory, ITAHMAppModelMain tahmAppModelMain)
		{
			return new TAHMStatisticsAdaptor(tFactory, database, cFactory, tahmAppModelMain);
		}
		
		#endregion
		
		#region Methods
		
		public void NewConnectionSignalled(CMIOB_Connection connCMIOB)
		{
			//only wan connection signals are handled
			if(connCMIOB.eConnectionType != ConnectionType.BDA_TYPE_WAN)
			{
				return;
			}
			
			DoLockedAndWithCatch(
				() =>
				{
					// A missing HTTP or reliable internet flag, missing WAN data or a missing HTTP
					// connection reference all count as down.
					if(connCMIOB.bHttpINetAvailable == false ||  connCMIOB.ReliableINetAvailable == false ||
			           connCMIOB.WANConnData == null || connCMIOB.WANConnData.GetHttpConnectionRef() == null)
					{
						//no connection
						_tracer.Writeline("WAN connection down has been signalled.");
						
						// Repeated down signals are ignored until a connection comes up again.
						if(_internalState == InternalWANState.DOWN)
						{
							return;
						}
						
						_internalState = InternalWANState.DOWN;
						
						// A session is ended only if one was started through a connection or
						// router reference, or is still open after a failed signal cleared them.
						if(_lastConnectionRef != string.Empty || _lastRouterRef != string.Empty ||
						   _database.GetRecordForCurrentSession() != null)
						{
						    _database.SignalConnectionEnd();
						}
						
						_lastConnectionRef = string.Empty;
						_lastRouterRef = string.Empty;
						
						return;
					}
					
					// A changed HTTP connection reference starts a new session. The router
					// reference is cleared so the check below moves the new session to its router
					// even when the router is unchanged: connection c1 on router r1, then c2 on
					// r1, creates c2 and then applies r1 again.
					if(!string.Equals(_lastConnectionRef, connCMIOB.WANConnData.GetHttpConnectionRef()))
					{
						//new connection
						_internalState = InternalWANState.UP;
						
						_lastConnectionRef = connCMIOB.WANConnData.GetHttpConnectionRef();
						_lastRouterRef = string.Empty;

						NewConnection(connCMIOB);
					}
	                
					// An empty router reference leaves the session on the plain connection object.
					if(!string.Equals(_lastRouterRef, connCMIOB.WANConnData.BestConnectionRtrRef) &&
				       !string.IsNullOrEmpty(connCMIOB.WANConnData.BestConnectionRtrRef))
					{
						//new router
						_lastRouterRef = connCMIOB.WANConnData.BestConnectionRtrRef;
						
						UpdateCurrentToTR64Connection(connCMIOB);
					}
				},
				ExceptionInfo.Case<Exception>(
						(Exception e) =>
						{
							_tracer.TraceException(e);
			
							// Clearing both references makes the next up signal count as a new
							// connection, so a failed step is retried rather than skipped.
							_lastRouterRef = string.Empty;
							_lastConnectionRef = string.Empty;
						}
					)
				);
		}
		
		private void UpdateCurrentToTR64Connection(CMIOB_Connection connCMIOB)
		{
			_tracer.Writeline("Updating current connection to router");

			// The current session's uploaded and downloaded volumes become the router connection's
			// base values, so its counts continue from what the session has already recorded.
			var currentRecord = _database.GetRecordForCurrentSession();

			_database.SignalConnection(_connectionFactory.CreateTR64Connection(
				                             AnalyzeWANConnectionAndGetAssociatedCMIOB(connCMIOB.WANConnData.GetHttpConnectionRef()),
				                             currentRecord.UploadedVolumeInBytes,
				                             currentRecord.DownloadVolumeInBytes,
				                             _lastRouterRef));
		}
		
		private void NewConnection(CMIOB_Connection connCMIOB)
		{
			_tracer.Writeline("Signalled new connection: {0}", connCMIOB.eConnectionTypeSNrOrBSSIDOrMACOrRuidHash);
			
			// The factory receives the connection matched by the WAN data's HTTP connection
			// reference, not the WAN record itself.
			_database.SignalConnection(_connectionFactory.CreateConnectionObject(
				                             AnalyzeWANConnectionAndGetAssociatedCMIOB(connCMIOB.WANConnData.GetHttpConnectionRef())));
		}
		
		private CMIOB_Connection AnalyzeWANConnectionAndGetAssociatedCMIOB(string bestConnKey)
		{
			// Where is lazy, so Count and ElementAt each run the query against
			// GetConnectionObjects.
			var connection = _minfraISMain.GetConnectionObjects().Where(c => c.eConnectionTypeSNrOrBSSIDOrMACOrRuidHash == bestConnKey);
			
			// Zero matches and a duplicated key both throw, so the factory always gets exactly one
			// connection.
			if(connection.Count() != 1)
			{
				throw new ApplicationException("Found none or more than one connection corresponding to the given key ??");
			}
			
			var retVal = connection.ElementAt(0);	
			
            _tracer.Writeline("Found connection for corresponding key: {0}, type: {1}", retVal.eConnectionTypeSNrOrBSSIDOrMACOrRuidHash, retVal.eConnectionType);
			
			return retVal;
		}
		#endregion
	}
}

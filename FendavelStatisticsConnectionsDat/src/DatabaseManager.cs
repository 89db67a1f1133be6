/*
 * Tracks the connection currently in use and keeps one ConnectionRecord per connection in an
 * IDatabase store. The store is loaded from the system's database path on construction and saved
 * there on signals, on end, on pruning and on request. SignalConnection decides whether an
 * incoming connection is the first one, a different one, a type change or the same one, then
 * closes and creates records and raises ConnectionChanged to match. While a record is open, a
 * timer refreshes it every two seconds. The signal, query, save and snapshot methods and the timer
 * callback run under one lock through DoLockedWithCatch, which guards the shared current record,
 * current connection and timer.
 */
namespace Fendavel.Statistics.ConnectionsDatabase
{
    using System;
    using System.Threading;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;

    using Fendavel.CommonUtils;
    using Fendavel.Transferrate;

    /// The statistics class represents the connection records in an database by encapsulating a container and the
    /// manipulation of the connection objects
    public class DatabaseManager : IStatisticsDatabase
    {
        /// <summary>
        /// Receives the current user's records from DoQuery and returns the subset a query selects.
        /// </summary>
        public delegate IEnumerable<TResult> QueryDelegate<TResult>(IEnumerable<ConnectionRecord> data);

        /// <summary>
        /// Timer delay and period in milliseconds: the first refresh comes two seconds after a
        /// record is created, then one every two seconds.
        /// </summary>
        private const int timerDueTime = 2000;

        private DoWithLambdaCatch __catch;

        /// tools
        private ITraceFactory _traceFactory;
        private ITrace _tracer;

        private IDatabase<ConnectionRecord> _connectionTable;

        private ConnectionRecord _currentConnectionRecord;
        private IConnection _currentConnection;
        private ISystem _system;
        private string _userName;

        /// constructor takes database
        private DatabaseManager(ITraceFactory tFactory, string userName, ISystem system, IDatabase<ConnectionRecord> database)
        {
            ParameterTester.TestObjectArgumentsOnNull(tFactory, system, database);
            ParameterTester.TestStringArgumentsOnNullOrEmpty(userName);

            // The default handler traces any exception escaping a locked operation and rethrows it
            // wrapped in ApplicationException. Individual calls pass extra cases, as
            // PeriodicUpdate and SignalConnectionEnd do.
            __catch = LambdaCatchCreator.Create(
                ExceptionInfo.Default(e =>
                {
                    _tracer.AssertAndWriteLine("Catched exception of type: {0} in DatabaseManager", e.GetType().Name);
                    throw new ApplicationException("exception in DatabaseManager", e);
                }));

            _traceFactory = tFactory;
            _tracer = tFactory.GetDebugTracer();

            _userName = userName;
            _system = system;
            _connectionTable = database;

            // Called last, after the tracer, system and table are assigned, because loading goes
            // through the lock and catcher and uses all of them.
            LoadOldDatabase();
        }

        /// fires a status change if the connection gets changed from signal to signal
        public event ConnectionChangedEventHandler ConnectionChanged;
        /// <summary>
        /// Runs handlers synchronously on the signalling thread. Every caller invokes it inside the
        /// lock, so handlers run while the lock is held, and their exceptions pass through the
        /// manager's catcher.
        /// </summary>
        private void FireConnectionChangedEvent(IConnection newConnection)
        {
            if (ConnectionChanged != null)
            {
                ConnectionChanged(this, new ConnectionChangedEventArgs(newConnection));
            }
        }

        private void LoadOldDatabase()
        {
            DoLockedWithCatch(() =>
            {
                _connectionTable.Load(_system.GetDataBasePath());
            });
        }

        public static IStatisticsDatabase Create(ITraceFactory tFactory, string userName, ISystem system, IDatabase<ConnectionRecord> persistence)
        {
            return new DatabaseManager(tFactory, userName, system, persistence);
        }

        /// signal a new connection for logging
        public void SignalConnection(IConnection connection)
        {
            ParameterTester.TestObjectArgumentsOnNull(connection);

            DoLockedWithCatch(() =>
            {
                // Saving before the new signal is handled persists the records as they stand,
                // including the open record's latest update, before anything is closed or created.
                _connectionTable.Save(_system.GetDataBasePath()); // save the old connections to the database, in case connection is unplanned closed

                // This is the first connection since construction or since the last end, so a
                // record is opened and announced.
                if (_currentConnectionRecord == null)
                {
                    _tracer.Writeline("New connection: {0}", connection.GetName());
                    _currentConnectionRecord = CreateNewRecord(connection);
                    _currentConnection = connection;
                    FireConnectionChangedEvent(connection);
                }
                else if (IsNewConnection(connection))
                {
                    // The connection key differs, so the old record gets a final update through
                    // CloseConnectionRecord before a new record replaces it. The old connection is
                    // passed so that its key matches its record.
                    _tracer.Writeline("Change connection {0} -> {1}", _currentConnection.GetName(), connection.GetName());
                    CloseConnectionRecord(_currentConnection);
                    _currentConnectionRecord = CreateNewRecord(connection);
                    _currentConnection = connection;
                    FireConnectionChangedEvent(connection);
                }
                else if (_currentConnection.GetLocalAreaConnectionType() != connection.GetLocalAreaConnectionType() ||
                    _currentConnection.GetWideAreaConnectionType() != connection.GetWideAreaConnectionType())
                {
                    // Same key but a different LAN or WAN type. The existing record is updated in
                    // place and takes the new types, and listeners are told even though no new
                    // record is made.
                    _tracer.Writeline("Connection type changed! {0}:{1} --> {2}:{3}",
                        _currentConnection.GetLocalAreaConnectionType(), _currentConnection.GetWideAreaConnectionType(),
                        connection.GetLocalAreaConnectionType(), connection.GetWideAreaConnectionType());
                    UpdateConnectionRecord(connection);
                    FireConnectionChangedEvent(connection);
                }
                else
                {
                    // Same key and same types, so only the end time, duration, types and byte
                    // counts are refreshed.
                    UpdateConnectionRecord(connection);
                }
            });
        }

        /// creates a new connection record
        private ConnectionRecord CreateNewRecord(IConnection connection)
        {
            // Create throws for a null connection or system. The record goes into the table at
            // once, so saves and queries include it while it is still open.
            ConnectionRecord rec = ConnectionRecord.Create(connection, _system);
            _connectionTable.Add(rec);
            // Each new record starts a timer; the previous one was disposed when its record was
            // closed in CloseConnectionRecord or ended in SignalConnectionEnd.
            updateTimer = new Timer((o) => { PeriodicUpdate(); }, null, timerDueTime, timerDueTime);
            return rec;
        }

        private void PeriodicUpdate()
        {
            // Runs on a timer thread, so it takes the same lock as the signal methods. The case
            // given here traces the exception.
            DoLockedWithCatch(() =>
            {
                // SignalConnectionEnd can clear the connection between ticks, and then a tick does
                // nothing.
                if (_currentConnection != null)
                {
                    UpdateConnectionRecord(_currentConnection);
                }
            }, ExceptionInfo.Case<Exception>(e =>
            {
                _tracer.TraceException(e);
            }));
        }

        /// closes a connection record by setting the disconnect timestamp and saving this to the database
        private void CloseConnectionRecord(IConnection connection)
        {
            // The timer belongs to the record being closed, so it is disposed here.
            // CreateNewRecord starts the next one.
            updateTimer.Dispose();
            updateTimer = null;
            UpdateConnectionRecord(connection);
            // Leaves the manager with no open record until the caller assigns the new one.
            _currentConnectionRecord = null;
        }

        /// returns true or false if connection is new or not
        private bool IsNewConnection(IConnection connection)
        {
            // Requires an open record. Only keys are compared, so the same key with new LAN or WAN
            // types counts as the same connection.
            return connection.GetConnectionKey() != _currentConnectionRecord.ConnectionKey;
        }

        /// updates a connection record
        private ConnectionRecord UpdateConnectionRecord(IConnection connection)
        {
            // UpdateRecord throws ArgumentException when the connection's key differs from the
            // record's. Each caller passes the connection the record was opened for, or one with
            // the same key.
            _currentConnectionRecord.UpdateRecord(connection, _system);
            // Keeping the latest connection object lets later type comparisons and timer ticks use
            // its current state.
            _currentConnection = connection;
            return _currentConnectionRecord;
        }

        /// signal end of connection
        public void SignalConnectionEnd()
        {
            DoLockedWithCatch(() =>
            {
                // With no open record there is nothing to close or save, but the connection is
                // still cleared.
                if (_currentConnectionRecord == null)
                {
                    _currentConnection = null;
                    return;
                }
                else
                {
                    // The final update stamps the end time, duration and byte counts before the
                    // record is released and the table is saved.
                    _currentConnectionRecord.UpdateRecord(_currentConnection, _system);
                    updateTimer.Dispose();
                    updateTimer = null;
                    _currentConnection = null;
                    _currentConnectionRecord = null;
                    _connectionTable.Save(_system.GetDataBasePath());
                }

            }, ExceptionInfo.Case<InvalidOperationException>(e =>
            {
                // If the final update fails this way, the state is still cleared, so the next
                // SignalConnection opens a fresh record.
                _currentConnection = null;
                _currentConnectionRecord = null;
            }));
        }

        /// make a query on the underlying connection database using specified query 
        private IEnumerable<TResult> DoQuery<TResult>(QueryDelegate<TResult> query) // generic for to be independent from queried properties
        {
            // The traced count covers every user's records, not just those handed to the query.
            _tracer.Writeline("Doing query on database with count: {0}", _connectionTable.AsEnumerable().Count());
            // Only records whose UserName equals the name given at construction reach the query.
            // The filter is lazy over the table's live values.
            return query(_connectionTable.AsEnumerable().Where(r => r.UserName == _userName));
        }

        /// generates an expression to match equal values for a specified property with a corresponding value and from a specified parameter 
        private Expression GenerateEqualExpressionOnConnectionRecord<TProperty>(string propName, TProperty prop, Expression param)
        {
            // Builds param.Property == value, for example param.LocalConnectionType ==
            // LocalAreaNetworkType.LAN, with the property looked up on ConnectionRecord by name.
            return Expression.Equal(Expression.Property(param,
                                     typeof(ConnectionRecord).GetProperty(propName)),
                                     Expression.Constant(prop));
        }

        /// chaining expressions with or
        private Expression OrOnExpression(ref Expression toOrOn, Expression toOr)
        {
            // Replaces the caller's expression with the OR of both sides through the ref
            // parameter. The return value is that same expression, and callers ignore it.
            toOrOn = Expression.OrElse(toOrOn, toOr);
            return toOrOn;
        }

        /// returns IEnumerable filtered from an IQueryable depending on the timespan specified
        private IEnumerable<ConnectionRecord> FilterRecordsOnTime(DateTime begin, DateTime end, IQueryable<ConnectionRecord> records)
        {
            ParameterTester.TestObjectArgumentsOnNull(begin, end);

            ParameterExpression paramExpr = Expression.Parameter(typeof(ConnectionRecord), "param");

            Expression afterBegin = Expression.GreaterThanOrEqual(Expression.Property(paramExpr, typeof(ConnectionRecord).GetProperty("StartTime")),
                                                                   Expression.Constant(begin.Ticks, typeof(long)));

            Expression beforeEnd = Expression.LessThanOrEqual(Expression.Property(paramExpr, typeof(ConnectionRecord).GetProperty("EndTime")),
                                                              Expression.Constant(end.Ticks, typeof(long)));

            // Rejects records whose EndTime is below their StartTime. An example is an open record
            // not yet updated, whose EndTime is still 0 while its StartTime is positive.
            Expression isWellformed = Expression.LessThanOrEqual(Expression.Property(paramExpr, typeof(ConnectionRecord).GetProperty("StartTime")),
                                                             Expression.Property(paramExpr, typeof(ConnectionRecord).GetProperty("EndTime")));

            // A record passes when its StartTime is at or after begin.Ticks, its EndTime is at or
            // before end.Ticks, and it is well formed. A record from tick 100 to 300 passes for
            // begin 50 and end 400, but fails for end 250.
            Expression allExpression = Expression.AndAlso(Expression.AndAlso(afterBegin, beforeEnd), isWellformed);

            // Wraps the source expression in a Queryable.Where call. For in-memory records made
            // queryable by AsQueryable, the provider runs the compiled predicate over them through
            // LINQ to Objects.
            MethodCallExpression whereExpression = Expression.Call(typeof(Queryable), "Where", new Type[] { typeof(ConnectionRecord) }, records.AsQueryable().Expression, Expression.Lambda<Func<ConnectionRecord, bool>>(allExpression, paramExpr));

            _tracer.Writeline("Build filter for connection records: {0}", allExpression.ToString());

            return records.Provider.Execute<IEnumerable<ConnectionRecord>>(whereExpression);
        }

        /// returns IEnumerable filtered from an IQueryable depending on the network type flags specified
        private IEnumerable<ConnectionRecord> FilterRecords(bool kabelgebunden, bool funknetzwerk, bool isdn, bool hotspot, IQueryable<ConnectionRecord> records)
        {
            // The seed false == true matches nothing, so each set flag ORs in one more network
            // kind, and with no flags the result is empty. With kabelgebunden and isdn set, the
            // filter is false || (LAN && Undefined) || ISDN_Analog.
            Expression expression = Expression.Equal(Expression.Constant(false), Expression.Constant(true));

            ParameterExpression param = Expression.Parameter(typeof(ConnectionRecord), "param");

            if (kabelgebunden)
            {
                // param => param.LocalConnectionType == LocalAreaNetworkType.LAN && param.WideConnectionType == WideAreaNetworkType.Undefined
                OrOnExpression(ref expression, Expression.AndAlso(GenerateEqualExpressionOnConnectionRecord("LocalConnectionType", LocalAreaNetworkType.LAN, param),
                                                                    GenerateEqualExpressionOnConnectionRecord("WideConnectionType", WideAreaNetworkType.Undefined, param)));
            }
            if (funknetzwerk)
            {
                // param => param.LocalConnectionType == LocalAreaNetworkType.WLAN && param.WideConnectionType == WideAreaNetworkType.Undefined
                OrOnExpression(ref expression, Expression.AndAlso(GenerateEqualExpressionOnConnectionRecord("LocalConnectionType", LocalAreaNetworkType.WLAN, param),
                                                                    GenerateEqualExpressionOnConnectionRecord("WideConnectionType", WideAreaNetworkType.Undefined, param)));
            }
            if (isdn)
            {
                // param => param.WideConnectionType == ISDN_Analog
                OrOnExpression(ref expression, GenerateEqualExpressionOnConnectionRecord("WideConnectionType", WideAreaNetworkType.ISDN_Analog, param));
            }
            if (hotspot)
            {
                // Matches HOTSPOT on the WAN side whatever the LAN type is, like the isdn case.
                OrOnExpression(ref expression, GenerateEqualExpressionOnConnectionRecord("WideConnectionType", WideAreaNetworkType.HOTSPOT, param));
            }

            MethodCallExpression whereExpression = Expression.Call(typeof(Queryable), "Where", new Type[] { typeof(ConnectionRecord) }, records.AsQueryable().Expression, Expression.Lambda<Func<ConnectionRecord, bool>>(expression, param));

            _tracer.Writeline("Build filter for connection records: {0}", expression.ToString());

            return records.Provider.Execute<IEnumerable<ConnectionRecord>>(whereExpression);
        }

        /// gets a copy of the record of the current session, also returns null if this session hasn't logged
        /// any connection jet or disconnected from the current connected
        public ConnectionRecord GetRecordForCurrentSession()
        {
            // Stays null when no record is open, which callers see as no current connection.
            ConnectionRecord retVal = null;

            DoLockedWithCatch(() =>
            {

                if (_currentConnectionRecord == null)
                {
                    return;
                }

                // Returns a copy, so the caller gets a snapshot that later updates and timer ticks
                // do not change.
                retVal = new ConnectionRecord(_currentConnectionRecord);
            });

            return retVal;
        }

        /// query connection DB using network type flags and timespan specification, results are 
        /// handled by the result delegate
        public void DoQuery(bool kabelgebunden, bool funknetzwerk, bool isdn, bool hotspot, DateTime begin, DateTime end, UseResultDelegate resultDelegate)
        {
            _tracer.Writeline("Doing query for {0}{1}{2}{3} -- from: {4} to {5}",
                kabelgebunden ? "kabelgebunden, " : "", funknetzwerk ? "funknetzwerk, " : "",
                isdn ? "isdn, " : "", hotspot ? "hotspot" : "", begin, end);

            // Only the end is clamped: an end of tomorrow becomes now, while an end in the past is
            // kept.
            end = end > DateTime.Now ? DateTime.Now : end; // do not exceed current time, should not happen

            DoLockedWithCatch(() =>
            {

                // Type filtering runs first on the user's records, then the time filter runs on
                // its output. The result delegate is called inside the lock, so signals and timer
                // ticks wait until it returns.
                resultDelegate(DoQuery<ConnectionRecord>(
                    (records) =>
                    {
                        return FilterRecordsOnTime(begin, end,
                            FilterRecords(kabelgebunden, funknetzwerk, isdn, hotspot, records.AsQueryable())
                           .AsQueryable());
                    }));
            });            
        }

        /// query all records using network type flags
        public void DoQuery(bool kabelgebunden, bool funknetzwerk, bool isdn, bool hotspot, UseResultDelegate resDelegate)
        {
            // DateTime.MinValue has 0 ticks, so every StartTime of 0 or more passes the begin
            // test, and the end is the current time.
            DoQuery(kabelgebunden, funknetzwerk, isdn, hotspot, DateTime.MinValue, DateTime.Now, resDelegate);
        }

        /// Save database to filesystem
        public void SaveDatabase()
        {
            DoLockedWithCatch(() =>
            {
                _connectionTable.Save(_system.GetDataBasePath());
            });
        }

        /// clear records older than specifed time, meant for removing older records than 
        /// a given threshold and to improve performance of queries and saving
        public void ClearOldRecords(DateTime olderThan)
        {
            DoLockedWithCatch(() =>
            {
                // Selects only the current user's records with a StartTime strictly before
                // olderThan.Ticks. The selection stays lazy, and Remove copies the keys before it
                // changes the table.
                var oldRecords = DoQuery<ConnectionRecord>((records) => records.Where(r => r.StartTime < olderThan.Ticks));

                _connectionTable.Remove(oldRecords);
                // Saving right away makes the pruning persistent.
                _connectionTable.Save(_system.GetDataBasePath());
            });
        }

        /// <summary>
        /// Lock shared by the signal, query, save, snapshot and timer paths.
        /// </summary>
        private object _lock = new object();

        /// <summary>
        /// Runs func under the lock and through the catcher. If a passed case handles an exception
        /// instead of rethrowing, the default value of TResult is returned.
        /// </summary>
        private TResult DoLockedWithCatch<TResult>(Func<TResult> func, params ExceptionInfo[] cases)
        {
            lock (_lock)
            {
                var retVal = default(TResult);

                __catch.Invoke(() => { retVal = func(); }, cases);
                return retVal;
            }
        }

        private void DoLockedWithCatch(Action func, params ExceptionInfo[] cases)
        {
            lock (_lock)
            {
                __catch.Invoke(() => { func(); }, cases);
            }
        }

        /// <summary>
        /// Marks that Dispose has run, so later calls return at once.
        /// </summary>
        private volatile bool _disposed;
        private Timer updateTimer;

        public void Dispose()
        {
            if (_disposed)
                return;

            _disposed = true;
            GC.SuppressFinalize(this);
            // Ends and saves the current record, which disposes its timer.
            SignalConnectionEnd();
        }


    }
}

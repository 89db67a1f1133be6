namespace TAHMNS.Adaptor
{
    /// <summary>
    /// abstraction for creating a connection
    /// </summary>
    public interface IConnectionFactory
    {
        /// <summary>
        /// creates a connection
        /// </summary>
        /// <param name="cmiob">connection information</param>
        /// <returns>connection object</returns>
        Fendavel.Transferrate.IConnection CreateConnectionObject(Fendavel.MInfraIS2.Info.CMIOB_Connection cmiob);

        /// <summary>
        /// creates TR64 connection
        /// </summary>
        /// <param name="cmiob">connection information</param>
        /// <returns>connection object</returns>
        Fendavel.Transferrate.IConnection CreateTR64Connection(Fendavel.MInfraIS2.Info.CMIOB_Connection cmiob, long uploadBaseValue, long downloadBaseValue, string routerKey);
    }
}

using com.brirenix.idm.sts.library.impl;
using com.brirenix.idm.sts.library.util;
using com.brirenix.idm.sts.library.Properties;

namespace com.brirenix.idm.sts.library
{
    /// <summary>
    /// This factory produces new instances of <see cref="com.brirenix.idm.sts.library.SecurityTokenService"/>.
    /// </summary>
    ///
    /// <since>3.4.0</since>
    public abstract class SecurityTokenServiceFactory
    {
        /// <summary>
        /// Creates a new instance of <see cref="com.brirenix.idm.sts.library.SecurityTokenService"/> with the given
        /// configuration and authentication callback.
        /// <para>This method is intended for library users who do not wish to use a static config file for the
        /// configuration, but want to set configuration values programmatically.</para>
        /// </summary>
        /// <param name="configuration">the configuration object</param>
        /// <param name="callback">the authentication callback</param>
        public abstract SecurityTokenService NewService(
                SecurityTokenServiceConfiguration configuration, AuthCallback callback);

        /// <summary>
        /// Creates a new instance of <see cref="com.brirenix.idm.sts.library.SecurityTokenService"/> using
        /// the configuration file at the location stated in the
        /// "STSLibraryConfiguration" application setting.
        /// Or if the setting is empty, the default configuration file ("libsts2cfg.xml").
        /// </summary>
        public abstract SecurityTokenService NewService();

        /// <summary>
        /// Creates a new SecurityTokenServiceFactory instance. The default implementation is used.
        /// </summary>
        /// <returns>The created instance.</returns>
        public static SecurityTokenServiceFactory CreateFactory()
        {
            // Every call builds a new SecurityTokenServiceFactoryImpl and nothing is cached or
            // shared. Its parameterless NewService reads the configuration file again on each
            // call, so a changed file is picked up by the next service created.
            return new SecurityTokenServiceFactoryImpl();
        }
    }
}

using System;
using System.IO;

namespace TAHM.Tests
{
    /// <summary>
    /// Runs a test body in an application domain whose entry assembly is this unsigned test program, as the
    /// program's own start would be; the storage core's assembly check applies there as it does at the start.
    /// Each run gets its own user data folder unless it names one.
    /// </summary>
    public static class EntryDomain
    {
        public static int Main(string[] args)
        {
            return 0;
        }

        public static void Run(CrossAppDomainDelegate body, string home = null, string configurationFile = null)
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", home ?? Path.Combine(Path.GetTempPath(), "tahm-tests", Guid.NewGuid().ToString("N")));
            AppDomainSetup setup = AppDomain.CurrentDomain.SetupInformation;
            setup.ConfigurationFile = configurationFile ?? setup.ConfigurationFile;
            AppDomain domain = AppDomain.CreateDomain("entry", null, setup);
            try
            {
                domain.ExecuteAssembly(typeof(EntryDomain).Assembly.Location);
                domain.DoCallBack(new Body { Act = body }.Run);
                string error = domain.GetData("error") as string;
                if (error != null)
                {
                    throw new Xunit.Sdk.XunitException(error);
                }
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        [Serializable]
        private sealed class Body
        {
            public CrossAppDomainDelegate Act;

            public void Run()
            {
                try
                {
                    Act();
                }
                catch (Exception e)
                {
                    AppDomain.CurrentDomain.SetData("error", e.ToString());
                }
            }
        }
    }
}

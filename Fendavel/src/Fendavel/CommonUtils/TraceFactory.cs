using System.Reflection;

namespace Fendavel.CommonUtils
{
    /// <summary>
    /// Class as interface for acces to construct ITrace instances, which are otherwise not accessebile
    /// </summary>
    public class TraceFactory : ITraceFactory
    {
        private DebugOutHandler _handler;
        
        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="handler">Handler to use</param>
        internal TraceFactory(DebugOutHandler handler)
        {
            _handler = handler;
        }

        /// <summary>
        /// Create a TraceFactory instance
        /// </summary>
        /// <param name="handler">handler for tracing</param>
        /// <returns>instance with given handler</returns>
        public static ITraceFactory Create(DebugOutHandler handler)
        {
            return new TraceFactory(handler);
        }
        /// <summary>
        /// Return an ITrace object with the callingmethod as prefix
        /// </summary>
        /// <returns>DebugHelper instance</returns>
        public ITrace GetDebugTracer()
        {
            // This overload's calling assembly is this one, so the prefix below is only added once
            // via this path.
            return GetDebugTracer("<" + Assembly.GetCallingAssembly().GetName().Name + ">::");
        }

        /// <summary>
        /// Create ITrace instance with given string as prefix
        /// </summary>
        /// <param name="prefix">Prefix for easier debugging</param>
        /// <returns>DebugHelper instance</returns>
        public ITrace GetDebugTracer(string prefix)
        {
            // A null prefix becomes empty because DebugHelper rejects null.
            if (prefix == null)
            {
                prefix = string.Empty;
            }

            // Test if other assembly than defintion assembly is calling
            if(Assembly.GetCallingAssembly() != Assembly.GetAssembly(typeof(TraceFactory)))
            {
                // Callers from other assemblies get their assembly name prepended, e.g. "<App>::"
                // + prefix.
                prefix = "<" + Assembly.GetCallingAssembly().GetName().Name + ">::" + prefix;
            }

            // A null handler passed to the factory only fails here, when the tracer is built.
            return DebugHelper.Create(_handler, prefix);
        }
    }
}

using System;

namespace Fendavel.CommonUtils
{
    /// <summary>
    /// This exception type is returned if a catch statement is wrongly ordered, e.g. derived class before ancestor
    /// </summary>
    public class WrongCatchHandlerOrder : ApplicationException
    {
        /// <summary>
        /// CTOR, with message composition
        /// </summary>
        /// <param name="formattedMessage">Message</param>
        /// <param name="args">Messageparameters</param>
        public WrongCatchHandlerOrder(string formattedMessage, params object[] args)
            : base(string.Format(formattedMessage, args))
        {

        }
    }

}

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
        /// <param name="FormattedMessage">Message</param>
        /// <param name="args">Messageparameters</param>
        public WrongCatchHandlerOrder(string FormattedMessage, params object[] args)
            : base(string.Format(FormattedMessage, args))
        {

        }
    }

}

/*
 * Declares the callback delegates and the interface through which a consumer subscribes a
 * BwInfoHandler to a named transfer-rate source, supplying a tracer and an error callback.
 */
using System;
using Fendavel.CommonUtils;

namespace Fendavel.Transferrate
{
    //delegate
    public delegate void BwInfoHandler(double upload, double download);
    public delegate void ErrorDelegate(Exception e);
    public delegate double Normalizer(double value);

    public interface IRegisterForTransferRate
    {
        void RegisterWithSource(BwInfoHandler handler, ITrace tracer, ErrorDelegate onError, string name);
        /// <summary>
        /// This overload also takes separate Normalizer delegates for upload and download values.
        /// </summary>
        void RegisterWithSource(BwInfoHandler handler, ITrace tracer, Normalizer uploadNormalizer, Normalizer downloadNormalizer, ErrorDelegate onError, string name);
        bool UnregisterFromSource(BwInfoHandler handler);
    }
}

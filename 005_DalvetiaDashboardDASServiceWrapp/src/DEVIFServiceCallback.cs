/*
 * Turns each one-way DEVIF service callback into an OnCallback event carrying the received data.
 */
using System;
using System.ServiceModel;
using Dalvetia.Dashboard.DASServiceWrapper.DEVIFService;

namespace Dalvetia.Dashboard.DASServiceWrapper
{
    /// <summary>
    /// Handlers run on a WCF thread, not on a captured synchronization context such as the UI
    /// thread.
    /// </summary>
    [CallbackBehavior(UseSynchronizationContext = false)]
    internal class DEVIFServiceCallback : IDEVIFServiceCallback
    {
        public event EventHandler<DEVIFServiceClientEventArgs> OnCallback;
        void IDEVIFServiceCallback.OnCallback(CallbackData data)
        {
            if (OnCallback != null)
            {
                OnCallback(this, new DEVIFServiceClientEventArgs(data));
            }
        } 
    }
}

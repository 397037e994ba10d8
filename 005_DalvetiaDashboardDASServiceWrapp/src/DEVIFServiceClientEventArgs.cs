/*
 * Carries one callback payload from the DEVIF service to event handlers as a read-only property
 * set at construction.
 */
using System;

namespace Dalvetia.Dashboard.DASServiceWrapper
{
    public class DEVIFServiceClientEventArgs : EventArgs
    {
        private readonly DEVIFService.CallbackData data;

        public DEVIFServiceClientEventArgs(DEVIFService.CallbackData data)
        {
            this.data = data;
        }

        public DEVIFService.CallbackData Data
        {
            get { return data; }
        }
    }
}

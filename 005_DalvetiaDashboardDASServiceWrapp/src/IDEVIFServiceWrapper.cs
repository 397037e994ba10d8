/*
 * Extends the DEVIF service contract with a Callback event that relays service callbacks to
 * consumers.
 */
using System;
using Dalvetia.Dashboard.DASServiceWrapper.DEVIFService;

namespace Dalvetia.Dashboard.DASServiceWrapper
{
    public interface IDEVIFServiceWrapper : IDEVIFService
    {
        event EventHandler<DEVIFServiceClientEventArgs> Callback;
    }
}

using System;
using System.Threading;
using Utilities.Log;

namespace Ellemex.BackItUp.Threads
{
    /// <summary>
    /// A worker of an OrderProcessingFactory: does the work of one order at a time on its own
    /// background thread. An item whose work throws is logged and the order goes on.
    /// </summary>
    public class OrderProcessingWorker : IOrderProcessingWorker
    {
        private readonly string name;
        private readonly object sync = new object();
        private IPipelineOrder order;
        private bool isCanceled;
        private bool isStopped;

        /// <summary>A worker named name (the name of its thread).</summary>
        public OrderProcessingWorker(string name)
        {
            this.name = name;
        }

        /// <summary>True while an order is being worked on.</summary>
        public bool IsWorking
        {
            get
            {
                lock (sync)
                {
                    return order != null;
                }
            }
        }

        /// <summary>
        /// Starts the work of the order; false when the worker is busy or stopped.
        /// </summary>
        public bool Assign(IPipelineOrder oder)
        {
            lock (sync)
            {
                if (order != null || isStopped || oder == null)
                {
                    return false;
                }
                order = oder;
                isCanceled = false;
            }

            new Thread(Work) { IsBackground = true, Name = name }.Start();
            return true;
        }

        /// <summary>The current order's items that haven't started yet are skipped.</summary>
        public void CancelOrder()
        {
            lock (sync)
            {
                isCanceled = true;
            }
        }

        /// <summary>Cancels the current order and takes no more.</summary>
        public void Stop()
        {
            lock (sync)
            {
                isStopped = true;
                isCanceled = true;
            }
        }

        private void Work()
        {
            IPipelineOrder current;
            lock (sync)
            {
                current = order;
            }

            if (current.OrderItems != null)
            {
                foreach (IOrderItem item in current.OrderItems)
                {
                    lock (sync)
                    {
                        if (isCanceled)
                        {
                            break;
                        }
                    }

                    try
                    {
                        item.RaiseOrderCompleted(item.ExecuteMethod());
                    }
                    catch (Exception ex)
                    {
                        Loger.WriteLine("{0}: {1} failed: {2}", name, current.Name, ex.Message);
                    }
                }
            }

            lock (sync)
            {
                order = null;
            }
            current.RaiseCompleted();
        }
    }
}

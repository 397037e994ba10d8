/*
 * Runs a background dispatcher that hands booked pipeline orders to a fixed pool of workers.
 * Callers push orders onto a shared stack under a lock, and the boss thread started by
 * StartOrderProcessing polls for an idle worker, pops the newest order and assigns it, so orders
 * are served last-in first-out. StopOrderProcessing clears the running flag the loop checks and
 * stops every worker, while CancelAllOrders drops pending orders and cancels work in progress.
 * Application exit, Dispose and the finalizer all go through Dispose(bool), which stops processing
 * and unsubscribes from the exit event.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using Ellemex.Framework.Wpf;

namespace Ellemex.BackItUp.Threads
{
    public class OrderProcessingFactory : IOrderProcessingFactory, IDisposable
    {
        public event OrderProcessingEventHandler OrderProcessingStopped;

        public void CancelAllOrders()
        {
            lock (_orders)
            {
                _orders.Clear();
            }

            foreach (IOrderProcessingWorker worker in _workers)
            {
                worker.CancelOrder();
            }
        }

        public void BookAnOrder(IPipelineOrder oder)
        {
            if (oder == null)
            {
                throw new ArgumentNullException("oder", "You can't  input an null parameter.");
            }

            lock (_orders)
            {
                // When a limit is set, the newest pending orders are popped until one slot is
                // free: with a limit of 3 and 3 pending, one is popped and the new order brings
                // the count back to 3. A limit of zero or less skips the loop.
                while (_maxOrderCount > 0 && _orders.Count > _maxOrderCount - 1)
                {
                    _orders.Pop();
                }
                _orders.Push(oder);
            }
        }

        /// <summary>
        /// Start order processing
        /// </summary>
        public bool StartOrderProcessing()
        {
            // Only the first call starts the boss thread and returns true, because _boss is never
            // reset, so later calls return false even after a stop. IsRunning becomes true only
            // once the new thread runs.
            if (_boss == null)
            {
                _boss = new Thread(OderProcessingBossProc) { IsBackground = true };
                _boss.Start();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Stop Order Processing.
        /// </summary>
        public bool StopOrderProcessing()
        {
            // Returns true when nothing was running and false after signalling a running loop to
            // end; the loop exits at its next check of IsRunning.
            if (!IsRunning)
            {
                return true;
            }

            lock (this)
            {
                IsRunning = false;
            }

            foreach (IOrderProcessingWorker worker in _workers)
            {
                worker.Stop();
            }

            return false;
        }

        public bool IsRunning { get; private set; }

        public static uint UniqueIdentify
        {
            get
            {
                // The counter is incremented before it is returned, so the first read yields 1 and
                // each later read yields the next value.
                _uniqueIdentify++;
                return _uniqueIdentify;
            }
        }

        private static uint _uniqueIdentify;
        private readonly int _maxOrderCount;
        private Stack<IPipelineOrder> _orders = new Stack<IPipelineOrder>();
        private Thread _boss;
        private Collection<IOrderProcessingWorker> _workers = new Collection<IOrderProcessingWorker>();
        
        /// <summary>
        /// constructor
        ///   maxOrderCount: The max order count. A value of zero or less means no limit.
        ///   workerCount: The worker count should >= 1.
        /// </summary>
        public OrderProcessingFactory(int maxOrderCount = -1, int workerCount = 1)
        {
            _maxOrderCount = maxOrderCount;

            // Names count down, so a workerCount of 2 adds "Poor boy 1" and then "Poor boy 0". A
            // count of zero or less adds no workers.
            while (workerCount > 0)
            {
                workerCount--;
                _workers.Add(new OrderProcessingWorker("Poor boy " + workerCount));
            }

            EllemexApplication.Current.Exit += OnApplicationExitEvent;
        }

        /// <summary>
        /// Main method for Order Processing Boss
        /// </summary>
        private void OderProcessingBossProc()
        {
            IPipelineOrder order = null;

            try
            {
                IsRunning = true;

                IOrderProcessingWorker worker = null;
                while (IsRunning)
                {
                    // An idle worker, once found, is kept across iterations until an order is
                    // assigned to it, so waiting for orders does not re-scan the pool.
                    if (worker == null)
                    {
                        worker = QueryIdleWorker();
                        if (worker == null)
                        {
                            Thread.Sleep(100);
                            continue;
                        }
                    }

                    if (_orders == null || _orders.Count <= 0)
                    {
                        Thread.Sleep(100);
                        continue;
                    }

                    lock (_orders)
                    {
                        // Count is checked again under the lock because another thread may have
                        // emptied the stack after the unlocked check above.
                        order = _orders.Count > 0 ? _orders.Pop() : null;
                    }

                    if (order == null)
                    {
                        Thread.Sleep(50);
                        continue;
                    }

                    worker.Assign(order);
                    worker = null;
                }
            }
            catch (ThreadAbortException)
            {
                // Just to prevent this exception do break my work. 
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // However the loop ends, pending orders are discarded and IsRunning is cleared.
                lock (_orders)
                {
                    _orders.Clear();
                }
                IsRunning = false;
            }
        }

        /// <summary>
        /// Returns the first worker in pool order whose IsWorking is false, or null when every
        /// worker is busy.
        /// </summary>
        private IOrderProcessingWorker QueryIdleWorker()
        {
            foreach ( IOrderProcessingWorker worker in _workers )
            {
                if ( !worker.IsWorking )
                {
                    return worker;
                }
            }

            return null;
        }

        private void OnApplicationExitEvent(object sender, ExitEventArgs e)
        {
            // Workers are stopped and the exit handler removed before the boss thread is aborted.
            Dispose(false);

            if (_boss != null) 
            {
                _boss.Abort(); 
            }
        }

        ~OrderProcessingFactory()
        {
            Dispose(false);
        }

        /// <summary>
        /// Both disposing paths do the same work here, because isDisposing is not consulted.
        /// </summary>
        protected virtual void Dispose(bool isDisposing)
        {
            StopOrderProcessing();

            if (EllemexApplication.Current != null)
            {
                EllemexApplication.Current.Exit -= OnApplicationExitEvent;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}

using System;
using BackItUp.Common;

namespace Ellemex.BackItUp.Threads
{
    /// <summary>
    /// One piece of work of an order: a method and the parameter it is called with.
    /// </summary>
    public class OrderItem : IOrderItem
    {
        private readonly Func<object, BackItUpResult> method;
        private readonly object parameter;

        /// <summary>The work method(parameter).</summary>
        public OrderItem(Func<object, BackItUpResult> method, object parameter)
        {
            if (method == null)
            {
                throw new ArgumentNullException("method");
            }
            this.method = method;
            this.parameter = parameter;
        }

        /// <summary>Raised when the work is done.</summary>
        public event OderCompletedEventHandler OderCompleted;

        /// <summary>Does the work.</summary>
        public BackItUpResult ExecuteMethod()
        {
            return method(parameter);
        }

        /// <summary>Tells the listeners that the work is done; false when nobody listens.</summary>
        public bool RaiseOrderCompleted(BackItUpResult myResult)
        {
            OderCompletedEventHandler handler = OderCompleted;
            if (handler == null)
            {
                return false;
            }
            handler(this, new OderCompletedEventArgs(myResult));
            return true;
        }
    }
}

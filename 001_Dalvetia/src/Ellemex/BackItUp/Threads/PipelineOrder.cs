using System.Collections.ObjectModel;
using System.Windows;

namespace Ellemex.BackItUp.Threads
{
    /// <summary>
    /// An order booked with an OrderProcessingFactory: items whose work is done one after the
    /// other by one worker, then Completed.
    /// </summary>
    public class PipelineOrder : IPipelineOrder
    {
        /// <summary>An order named name, with no items yet.</summary>
        public PipelineOrder(string name)
        {
            Name = name;
            OrderItems = new Collection<IOrderItem>();
        }

        /// <summary>Raised when the work of all the items is done (on the worker's thread).</summary>
        public event RoutedEventHandler Completed;

        /// <summary>The order's name.</summary>
        public string Name { get; private set; }

        /// <summary>The items, in the order of their work.</summary>
        public Collection<IOrderItem> OrderItems { get; set; }

        /// <summary>Tells the listeners that the order is done.</summary>
        public void RaiseCompleted()
        {
            RoutedEventHandler handler = Completed;
            if (handler != null)
            {
                handler(this, new RoutedEventArgs());
            }
        }
    }
}

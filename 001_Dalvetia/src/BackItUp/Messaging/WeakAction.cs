using System;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;

namespace BackItUp.Messaging
{
    /// <summary>
    /// Stores an action without causing a hard reference
    /// to be created to the Action's owner. The owner can be garbage collected at any time.
    /// </summary>
    internal class WeakAction:WeakReference
    {
        /// <summary>The underlying method.</summary>
        private readonly MethodInfo method;

        /// <summary>The type of the Action delegate.</summary>
        private readonly Type delegateType;

        /// <summary>Initializes a new instance of the WeakAction class.</summary>
        /// <param name="target">The action's owner.</param>
        /// <param name="method">The method's info.</param>
        /// <param name="parameterType">The type of the method's parameter.</param>
        internal WeakAction(object target, MethodInfo method, Type parameterType)
            : base(target)
        {
            // The target is held only weakly by the base WeakReference; method and delegate type
            // are kept strongly.
            this.method = method;
            // A null parameter type means a parameterless Action; otherwise Action<T> for that one
            // parameter.
            if (parameterType == (Type)null)
            {
                this.delegateType = typeof(Action);
            }
            else
            {
                this.delegateType = typeof(Action<>).MakeGenericType(new Type[1] { parameterType });
            }
        }

        /// <summary>Creates a "throwaway" delegate to invoke the method.</summary>
        /// <returns>This delegate can be used as a parameter of Invoker.BeginInvoke, 
        /// <see cref="System.Windows.Threading.Dispatcher.BeginInvoke(System.Delegate,System.Object[])"/>
        /// or <see cref="System.Windows.Threading.Dispatcher.Invoke(System.Delegate,System.Object[])"/>.</returns>
        /// <exception cref="System.InvalidOperationException">An error occurred when creating 
        /// the delegate.</exception>
        internal Delegate CreateAction()
        {
            // Target is read once into a local so the owner cannot be collected between the null
            // check and delegate creation.
            object target = this.Target;
            if (target != null)
            {
                // Passes this.Target again instead of the local, which is read a second time.
                return Delegate.CreateDelegate(this.delegateType, this.Target, this.method);
            }

            // Null means the owner has been collected; callers must check before invoking.
            return null;
        }
    }
}

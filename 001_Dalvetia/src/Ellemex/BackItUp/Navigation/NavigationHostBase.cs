/*
 * Acts as the default host controller for a step-by-step navigation flow: it holds the list of
 * steps and forwards host-level calls to each step's view model when that view model implements
 * the matching controller interface. Preprocessor and Leave go through INavigationStepController,
 * and CanFinish goes through INavigationBarController. SaveData and CanNavigate only return
 * success, and derived hosts can override them.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using BackItUp.Common;

namespace Ellemex.BackItUp.Navigation
{
    public class NavigationHostBase : INavigationHostController
    {
        public NavigationHostBase()
        {
        }

        public virtual IEnumerable<INavigationStep> Steps { get; set; }

        public virtual ResultCode Preprocessor()
        {
            if (Steps == null)
            {
                return ResultCode.OK;
            }

            foreach (var step in Steps)
            {
                INavigationStepController controller = step.ViewModel as INavigationStepController;
                if (controller != null)
                {
                    // Each step's result code is discarded, and the host returns OK whatever the
                    // steps return.
                    controller.Preprocessor(step);
                }
            }

            return ResultCode.OK;
        }

        public virtual ResultCode SaveData()
        {
            return ResultCode.OK;
        }

        public virtual bool CanNavigate(INavigationStep stepFrom, INavigationStep stepTo)
        {
            return true;
        }

        public virtual bool CanFinish()
        {
            if (Steps == null)
            {
                return true;
            }

            bool result = true;
            // Stops at the first step whose view model reports invalid data; null steps and view
            // models without INavigationBarController do not block finishing.
            foreach (var step in Steps)
            {
                if (step == null)
                {
                    continue;
                }

                INavigationBarController navigationController = step.ViewModel as INavigationBarController;
                if (navigationController != null && !navigationController.IsValidData)
                {
                    result = false;
                    break;
                }
            }

            return result;
        }

        public virtual ResultCode Leave(INavigationStep step)
        {
            if (step != null)
            {
                INavigationStepController navigationStepController = step.ViewModel as INavigationStepController;
                if (navigationStepController != null)
                {
                    // Passes null as the target step and returns the step's LeaveTo result
                    // unchanged; a step without a controller counts as OK.
                    return navigationStepController.LeaveTo(step, null);
                }
            }

            return ResultCode.OK;
        }

        public int DefaultSelectedIndex { get; set; }
    }
}

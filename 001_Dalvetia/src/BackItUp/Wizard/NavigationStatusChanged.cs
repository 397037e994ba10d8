/*
 * Declares a parameterless void delegate, so handlers must read navigation state themselves.
 */
namespace BackItUp.Wizard
{
    public delegate void NavigationStatusChanged();
}

/*
 * Contract for classes whose dependencies AutoLoad registers by creating them.
 */
namespace Dalvetia.Dashboard.DependencyInjection
{
    public interface IAssembler
    {
        void RegisterDependencies();
    }
}

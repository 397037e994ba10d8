/*
 * Declares a non-COM contract with one parameterless member, ClearDatabase.
 */
namespace Ellemex.Framework.SmmContracts
{
    public interface ITestObjectIdPathMapper
    {
        void ClearDatabase();
    }
}

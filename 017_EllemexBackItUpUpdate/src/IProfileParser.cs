/*
 * Lets callers set a profile path and parse one update description from it.
 */
namespace Ellemex.BackItUp.Update
{
    public interface IProfileParser
    {
        string ProfilePath 
        {
            get;
            set;
        }

        IUpdateItem ParseSection(string sectionName, string myVersion); 
    }
}

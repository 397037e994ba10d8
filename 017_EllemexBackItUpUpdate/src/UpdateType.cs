/*
 * Package kind; the parsers map "Patch" in any case to Patch and anything else to Setup.
 */
namespace Ellemex.BackItUp.Update
{
    public enum UpdateType
    { 
        Setup,
        Patch
    };

}

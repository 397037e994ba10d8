/*
 * Shared limits and formats; MaxMessageSize caps how many characters FileOpParams reads from a
 * request body.
 */
namespace NBWcfRestLib
{
    public static class Constant
    {
        public const string DalvetiaDashboardName = "Dalvetia Dashboard";
		
        public static int MaxChunkSize = 4 * 1024 * 1024;
        public static int MaxMessageSize = 1024;

        public static string TimeStringFormat = "s";		
    }
}

/*
 * An internal class with only an empty parameterless constructor.
 */
namespace Dalvetia.Dashboard.Command
{
    class SNSCommandFactory    
    {
        public SNSCommandFactory()
        {

        }

    }
}

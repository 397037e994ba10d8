/*
 * Holds the maximum character lengths that size the fixed string buffers in DeviceAttributes.
 */
namespace Dalvetia.Dashboard.DEVIFService
{
  public struct ArrayConstants
  {
    public const int MAX_PRODUCT_LENGTH = 16;
    public const int MAX_SERIAL_LENGTH = 20;
    public const int MAX_REVISION_LENGTH = 6;
    public const int MAX_DRIVE_LETTER_LENGTH = 100;
  }
}

/*
 * Checks MimeTypeToExtensionMap: a known type gives its extensions with the first one listed
 * first, and an unknown or empty type gives null rather than an empty array.
 */
using BackItUp.Sns;
using Xunit;

namespace Dalvetia.Tests
{
    public class SnsHelperTests
    {
        [Fact]
        public void MimeTypeToExtensionMap_GivesTheTypesExtensionsFirstOneFirst()
        {
            Assert.Equal(new[] { ".tif", ".tiff" }, SnsHelper.Instance.MimeTypeToExtensionMap("image/tiff"));
            Assert.Null(SnsHelper.Instance.MimeTypeToExtensionMap("image/unknown"));
            Assert.Null(SnsHelper.Instance.MimeTypeToExtensionMap(string.Empty));
        }
    }
}

/*
 * Checks the XML helper extensions. For a missing element, the element helpers fall back to
 * "no_image.jpg", while the attribute helper gives an empty string both for a missing attribute
 * and for an element that is itself missing.
 */
using System.Xml.Linq;
using Xunit;

namespace XMLsample.Tests
{
    public class UtilitiesTests
    {
        [Fact]
        public void HelpersGiveTheValueOrTheirFallback()
        {
            var item = XElement.Parse("<item kind=\"news\"><image>a.jpg</image></item>");

            Assert.Equal("no_image.jpg", item.Element("none").ElementValueNull());
            Assert.Equal("a.jpg", item.Element("image").ElementValueNull());
            Assert.Equal("a.jpg", item.TryGetElementValue("image"));
            Assert.Equal("no_image.jpg", item.TryGetElementValue("none"));
            // The receiver here is null, because item has no child named none, and the helper
            // still returns the empty string.
            Assert.Equal(string.Empty, item.Element("none").AttributeValueNull("kind"));
            Assert.Equal(string.Empty, item.AttributeValueNull("none"));
            Assert.Equal("news", item.AttributeValueNull("kind"));
        }
    }
}

using System;
using System.Xml.Linq;

namespace XMLsample
{
    /// <summary>
    /// Extensions for processing XML documents.
    /// </summary>
    public static class Utilities
    {
        /// <summary>
        /// Return XElement's value if XElement exists, otherwise return "no_image.jpg".
        /// </summary>
        /// <param name="element">XElement being evaluated.</param>
        /// <returns>XElement value, if element is null then "no_image.jpg".</returns>
        public static string ElementValueNull(this XElement element)
        {
            // A missing element yields the placeholder image name, so every item gets an image
            // value even without an image entry.
            return (element != null ? element.Value : "no_image.jpg");
        }

        /// <summary>
        /// Return parent element's child element value if child element exists, otherwise return "no_image.jpg".
        /// </summary>
        /// <param name="parentEl">Source element.</param>
        /// <param name="elementName">The name of the element to find in the source element.</param>
        /// <param name="defaultValue">Not used.</param>
        /// <returns>The value of the element.</returns>
        public static string TryGetElementValue(this XElement parentEl, string elementName, string defaultValue = null)
        {
            // Only direct children are searched; a missing child gives the placeholder name,
            // whatever defaultValue holds.
            var element = parentEl.Element(elementName);
            return (element != null ? element.Value : "no_image.jpg");
        }

        /// <summary>
        /// Return XElement's attribute value if XElement or the attribute exists.
        /// </summary>
        /// <param name="element">The element to check for the attribute.</param>
        /// <param name="attributeName">The attribute to check in the element.</param>
        /// <returns>Attribute's value, or empty string if attribute or element don't exist.</returns>
        public static string AttributeValueNull(this XElement element, string attributeName)
        {
            // A null element and a missing attribute both give an empty string, never null.
            if (element == null) return string.Empty;

            var xattribute = element.Attribute(attributeName);
            return (xattribute != null ? xattribute.Value : string.Empty);
        }
    }
}

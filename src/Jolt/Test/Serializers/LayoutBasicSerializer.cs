/*
 * Extends BasicSerializer so UI elements held in properties are serialized as nested elements
 * instead of ToString text, letting SerializeObject recurse down a layout tree.
 */
using System.Windows;
using System.Xml.Linq;
using System.Collections.Generic;
using System.Windows.Controls;

namespace Jolt.Test.Serializers
{
    public class LayoutBasicSerializer : BasicSerializer
    {
        public LayoutBasicSerializer() : base()
        {
            this.AttributeSerializers.Add(typeof(UIElement), this.SerializeUIElement);
            this.AttributeSerializers.Add(typeof(UIElementCollection), this.SerializeUIElementCollection);

            // Parent is skipped because serializing it would lead back up to the element that
            // contains the one being serialized.
            this.IgnoredTypeAttributeNames.Add(typeof(UIElement), new List<string> { "Parent" });
        }


        private object SerializeUIElement(object o)
        {
            object result = null;
            if (o is UIElement)
            {
                result = SerializeObject(o);
            }
            return result;
        }

        private object SerializeUIElementCollection(object o)
        {
            object result = null;
            if (o is UIElementCollection)
            {
                List<XElement> results = new List<XElement>();

                foreach (UIElement element in (o as UIElementCollection))
                {
                    results.Add(SerializeObject(element));
                }

                // Returned as an XElement[] so the base wraps every child in one property element
                // such as "Grid.Children"; an empty collection gives an empty property element.
                result = results.ToArray();
            }
            return result;
        }
    }
}

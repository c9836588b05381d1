/*
 * Serializes a whole visual tree: each FrameworkElement's element content is the serialized list
 * of its visual children, so SerializeObject recurses from the root down to the leaves.
 */
using System.Xml.Linq;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace Jolt.Test.Serializers
{
    public class VisualTreeSerializer : BasicSerializer
    {
        public VisualTreeSerializer()
        {
            this.ContentsSerializers.Add(typeof(FrameworkElement), this.SerializeContentsFrameworkElement);
        }

        #region serializer
        protected object SerializeContentsFrameworkElement(object o)
        {
            List<XElement> contents = new List<XElement>();

            if (o != null && o is FrameworkElement)
            {
                FrameworkElement feO = o as FrameworkElement;

                int childrenCount = VisualTreeHelper.GetChildrenCount(feO);
                if (childrenCount > 0)
                {
                    for (int i = 0; i < childrenCount; ++i)
                    {
                        // A child that is not a FrameworkElement becomes null through the as cast,
                        // and SerializeObject writes it as an empty Null element.
                        XElement childElement = this.SerializeObject(VisualTreeHelper.GetChild(feO, i) as FrameworkElement);
                        contents.Add(childElement);
                    }
                }
            }

            return contents.ToArray();
        }
        #endregion
    }
}

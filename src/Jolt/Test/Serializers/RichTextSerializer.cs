/*
 * Extends LayoutBasicSerializer for rich text: inline collections expand into one element per
 * inline, and an InlineUIContainer carries its hosted UI element as element content rather than as
 * an attribute.
 */
using System.Xml.Linq;
using System.Collections.Generic;
using System.Windows.Documents;

namespace Jolt.Test.Serializers
{
    public partial class RichTextSerializer : LayoutBasicSerializer
    {
        public RichTextSerializer() : base()
        {
            this.AttributeSerializers.Add(typeof(BlockCollection), SerializeAttributeBlockCollection);
            this.AttributeSerializers.Add(typeof(InlineCollection), SerializeAttributeInlineCollection);
            this.ContentsSerializers.Add(typeof(InlineUIContainer), this.SerializeContentsInlineUIConainer);

            // Child is excluded from attributes so the hosted element appears once, as content
            // written by SerializeContentsInlineUIConainer.
            this.IgnoredTypeAttributeNames.Add(typeof(InlineUIContainer), new List<string> { "Child" });
        }


        #region serializers

        /// <summary>
        /// Anything null or not an InlineCollection gives an empty array, which the base turns into
        /// an empty property element.
        /// </summary>
        protected object SerializeAttributeInlineCollection(object o)
        {
            List<XElement> results = new List<XElement>();

            if (o != null && o is InlineCollection)
            {
                    foreach (Inline inline in (o as InlineCollection))
                    {
                        results.Add(this.SerializeObject(inline));
                    }
            }

            return results.ToArray();
        }

        protected object SerializeContentsInlineUIConainer(object o)
        {
            XElement result = null;
            if(o != null && o is InlineUIContainer)
            {
                InlineUIContainer container = (InlineUIContainer)o;
                // A container with no child returns null, which the base treats as no content.
                if(container.Child != null)
                {
                    result = this.SerializeObject(container.Child);
                }
            }

            return result;
        }
        #endregion
    }
}

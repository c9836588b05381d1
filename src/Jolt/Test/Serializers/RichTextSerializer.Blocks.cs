using System.Xml.Linq;
using System.Collections.Generic;
using System.Windows.Documents;

namespace Jolt.Test.Serializers
{
    public partial class RichTextSerializer
    {
        #region serializers

        /// <summary>
        /// Serializes each Block of a BlockCollection as a nested element, in document order.
        /// </summary>
        protected object SerializeAttributeBlockCollection(object o)
        {
            List<XElement> results = new List<XElement>();

            if (o != null && o is BlockCollection)
            {
                foreach (Block block in (o as BlockCollection))
                {
                    results.Add(this.SerializeObject(block));
                }
            }

            // Returns an empty array, never null, for anything other than a BlockCollection;
            // SerializerBase throws on a null attribute value.
            return results.ToArray();
        }

        #endregion
    }
}

/*
 * Ready-to-use serializer that plugs formatting for common values into the SerializerBase
 * pipeline. IFormattable values, numbers among them, become culture-invariant text both as
 * attributes and as element content. A Size becomes "width,height" and a SolidColorBrush becomes
 * its color's text. It also lists framework types whose values are dropped from attribute output.
 * Each delegate returns a string, which the base turns into an XAttribute or an XText node.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Markup;
using System.Windows.Resources;
using System.Windows.Threading;
using System.Globalization;

namespace Jolt.Test.Serializers
{
    public class BasicSerializer : SerializerBase
    {
        public BasicSerializer()
        {
            this.AttributeSerializers.Add(typeof(IFormattable), SerializeIFormattable);
            this.AttributeSerializers.Add(typeof(Size), SerializeAttributeSize);
            this.AttributeSerializers.Add(typeof(SolidColorBrush), SerializeAttributeSolidColorBrush);

            this.ContentsSerializers.Add(typeof(IFormattable), SerializeIFormattable);

            // Values whose type is or derives from one of these produce no attribute; the base
            // appends each derived type it meets here, so later checks hit directly.
            this.IgnoredAttributeTypes.Add(typeof(Dispatcher));
            this.IgnoredAttributeTypes.Add(typeof(XmlLanguage));
            this.IgnoredAttributeTypes.Add(typeof(DependencyProperty));
            this.IgnoredAttributeTypes.Add(typeof(TriggerCollection));
            this.IgnoredAttributeTypes.Add(typeof(ResourceDictionary));
        }

        #region serializers

        private static object SerializeIFormattable(object o)
        {
            string result = "";

            if (o is IFormattable)
            {
                IFormattable obj = o as IFormattable;
                // Invariant culture keeps the text the same on every machine: 1.5 is written "1.5"
                // even where the current culture uses a comma. Doubles arrive already rounded to
                // four digits by the base.
                result = obj.ToString(null, CultureInfo.InvariantCulture);
            }
            else
            {
                if (o != null) throw new SerializerUnsupportedTypeSerializerException(o.GetType(), typeof(IFormattable));
                else throw new ArgumentNullException();
            }

            return result;
        }


        private static object SerializeAttributeSize(object o)
        {
            string result = "";

            if (o is Size)
            {
                Size size = (Size)o;
                // Example: a Size of 10.123456 by 5 is first rounded by the base to 10.1235 by 5,
                // then written "10.1235,5".
                result = String.Format(CultureInfo.InvariantCulture, "{0},{1}", size.Width, size.Height);
            }
            else
            {
                if (o != null) throw new SerializerUnsupportedTypeSerializerException(o.GetType(), typeof(IFormattable));
                else throw new ArgumentNullException();
            }

            return result;
        }

        private static object SerializeAttributeSolidColorBrush(object o)
        {
            string result = "";

            if (o is SolidColorBrush)
            {
                SolidColorBrush brush = (SolidColorBrush)o;
                result = brush.Color.ToString();
            }
            else
            {
                if (o != null) throw new SerializerUnsupportedTypeSerializerException(o.GetType(), typeof(IFormattable));
                else throw new ArgumentNullException();
            }

            return result;
        }

        #endregion
    }
}

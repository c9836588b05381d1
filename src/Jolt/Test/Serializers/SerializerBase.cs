/*
 * Turns an object graph into an XElement tree by reflection. SerializeObject names an element
 * after the object's runtime type, then fills it with one entry per public readable property and
 * field, followed by body content. Each value, after rounding if it is a value type, is matched to
 * a delegate in AttributeSerializers or ContentsSerializers by exact type or else by the closest
 * registered base class or interface; unmatched values fall back to ToString. Subclasses fill
 * those maps and the ignore lists in their constructors, before any SerializeObject call, and
 * delegates may call SerializeObject again to recurse into child objects.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Reflection;
using System.Windows;

namespace Jolt.Test.Serializers
{
    public class SerializerBase
    {
        /// <summary>
        /// Every registered serializer returns a string (attribute or text), an XElement or
        /// XElement[] (nested elements), or null; null is an error for attributes but means no body
        /// for contents, and any other type makes the callers throw
        /// SerializerIncorrectTypeException.
        /// </summary>
        protected delegate object SerializeDelegate(object o);

        public class SerializerException : Exception
        {
            public SerializerException(string message) : base(message) { }
        }

        public class SerializerAmbiguityException : SerializerException
        {
            public SerializerAmbiguityException(Type typeToSerialize, Type serializer1, Type serializer2)
                : base(String.Format("Cannot decide between serializers: type {0} implements both interfaces {1} and {2}",
                    typeToSerialize.Name, serializer1.Name, serializer2.Name)) { }
        }

        public class SerializerUnsupportedTypeSerializerException : SerializerException
        {
            public SerializerUnsupportedTypeSerializerException(Type typeToSerialize, Type serializer)
                : base(String.Format("Serializer {0} does not support type {1}",
                    serializer.Name, typeToSerialize.Name)) { }
        }

        public class SerializerIncorrectTypeException : SerializerException
        {
            public SerializerIncorrectTypeException(Type serializedType)
                : base(String.Format("Cannot add type {0} to tree dump, only String and XElement are supported", serializedType.Name)) { }
        }

        /// <summary>
        /// A null object gives an empty Null element. Otherwise the element is named by the short
        /// runtime type name, without namespace, and attributes are added before contents.
        /// </summary>
        public virtual XElement SerializeObject(object o)
        {
            XElement oElement = new XElement("Null");

            if (o != null)
            {
                string name = o.GetType().Name;

                oElement = new XElement(name);

                // serialize attributes
                XObject[] attributes = SerializeAttributes(o);
                oElement.Add(attributes);

                // serialize contents
                XObject[] contents = SerializeContents(o);
                oElement.Add(contents);
            }

            return oElement;
        }


        /// <summary>
        /// Gathers public readable non-indexed properties and public fields into one name-to-value
        /// map, then serializes each value. Names in IgnoredAttributeNames, or listed for this type
        /// or an ancestor in IgnoredTypeAttributeNames, are skipped before the value is read, so
        /// their getters never run.
        /// </summary>
        protected virtual XObject[] SerializeAttributes(Object o)
        {
            List<XObject> attributesList = new List<XObject>();
            Dictionary<string, object> attributes = new Dictionary<string, object>();

            string parentName = o.GetType().Name;

            // properties
            foreach (PropertyInfo pi in o.GetType().GetProperties())
            {
                string name = pi.Name;
                if (!IgnoredAttributeNames.Contains(name) && 
                    !CheckIgnoredTypeAttributeName(o.GetType(), name, IgnoredTypeAttributeNames))
                {
                    // Properties whose declared type derives from FrameworkElement are not read;
                    // IsSubclassOf is false for FrameworkElement itself, so a property declared
                    // exactly as FrameworkElement is still read.
                    if (pi.CanRead && pi.GetIndexParameters().Length == 0 && !pi.PropertyType.IsSubclassOf(typeof(FrameworkElement)))
                    {
                        object value = pi.GetValue(o, null);
                        // Dictionary.Add throws ArgumentException should a name repeat across the
                        // property and field loops.
                        attributes.Add(pi.Name, value);
                    }
                }
            }

            // fields
            foreach (FieldInfo fi in o.GetType().GetFields())
            {
                string name = fi.Name;
                if (!IgnoredAttributeNames.Contains(name) && 
                    !CheckIgnoredTypeAttributeName(o.GetType(), name, IgnoredTypeAttributeNames))
                if(fi.IsPublic && !fi.FieldType.IsSubclassOf(typeof(FrameworkElement)))
                {
                    object value = fi.GetValue(o);
                    attributes.Add(fi.Name, value);
                }
            }

            // serialize
            foreach (KeyValuePair<string, object> pair in attributes)
            {
                string key = pair.Key;
                object value = pair.Value;

                // Null values always pass and come out as Member="Null" through
                // SerializeAttributeNull; non-null values are dropped when their runtime type is,
                // or derives from, an entry in IgnoredAttributeTypes.
                if (value == null || (value != null && !this.CheckIgnoredType(value.GetType(), IgnoredAttributeTypes)))
                {
                    XObject attribute = SerializeAttributeValue(value, parentName, key);
                    attributesList.Add(attribute);
                }
            }

            return attributesList.ToArray();
        }


        /// <summary>
        /// Picks a delegate by the value's type, sending null to SerializeAttributeNull and
        /// unmatched values to SerializeAttributeDefault, then wraps the result. A string becomes
        /// an XAttribute named after the member; an XElement or XElement[] becomes a property
        /// element named "Parent.Member", as in XAML property-element syntax.
        /// </summary>
        protected virtual XObject SerializeAttributeValue(Object o, string nameParent, string nameObject)
        {
            XObject result = null;

            object serializedObject = null;
            SerializeDelegate serializeDelegate = null;
            if (o != null)
            {
                // Rounding runs before matching, on the boxed value held in o: a double 0.123456
                // becomes 0.1235, and writable double members of a struct are rounded inside the
                // box.
                if (o.GetType().IsValueType) RoundDoubles(ref o, DefaultRoundPrecision);
                serializeDelegate = FindSerializer(o, AttributeSerializers);
            }
            else
            {
                serializeDelegate = this.SerializeAttributeNull;
            }

            if (serializeDelegate == null)
            {
                serializeDelegate = this.SerializeAttributeDefault;
            }

            serializedObject = serializeDelegate(o);

            // Unlike contents, an attribute cannot be empty: a delegate returning null makes this
            // call throw ArgumentNullException.
            if (serializedObject == null)
            {
                throw new ArgumentNullException();
            }
            else if (serializedObject is string)
            {
                result = new XAttribute(nameObject, serializedObject);
            }
            else if (serializedObject is XElement)
            {
                result = new XElement(String.Format("{0}.{1}", nameParent, nameObject), (serializedObject as XElement));
            }
            else if (serializedObject is XElement[])
            {
                result = new XElement(String.Format("{0}.{1}", nameParent, nameObject), (serializedObject as XElement[]));
            }
            else
            {
                throw new SerializerIncorrectTypeException(serializedObject.GetType());
            }

            return result;
        }


        /// <summary>
        /// Same delegate search as for attributes but over ContentsSerializers, with
        /// SerializeContentsDefault as fallback. The result becomes XText, one XElement or a run of
        /// sibling XElements placed directly inside the object's element.
        /// </summary>
        protected virtual XObject[] SerializeContents(object o)
        {
            List<XObject> contents = new List<XObject>();

            object serializedObject = null;
            SerializeDelegate serializeDelegate = null;
            if (o != null)
            {
                if (o.GetType().IsValueType) RoundDoubles(ref o, DefaultRoundPrecision);
                serializeDelegate = FindSerializer(o, ContentsSerializers);
            }
            else
            {
                serializeDelegate = this.SerializeContentsNull;
            }

            if (serializeDelegate == null)
            {
                serializeDelegate = this.SerializeContentsDefault;
            }


            serializedObject = serializeDelegate(o);

            // A null result means the object has no body, so an empty array is returned.
            if (serializedObject != null)
            {
                if (serializedObject is string)
                {
                    contents.Add(new XText(serializedObject as string));
                }
                else if (serializedObject is XElement)
                {
                    contents.Add((serializedObject as XElement));
                }
                else if (serializedObject is XElement[])
                {
                    contents.AddRange(serializedObject as XElement[]);
                }
                else
                {
                    throw new SerializerIncorrectTypeException(serializedObject.GetType());
                }
            }
            return contents.ToArray();
        }




        #region helper functions
        /// <summary>
        /// DefaultRoundPrecision is the digit count passed to Math.Round; DefaultLevelLimit caps
        /// how deep RoundDoubles descends through nested members.
        /// </summary>
        protected uint DefaultRoundPrecision = 4;
        protected uint DefaultLevelLimit = 10;
       
        protected void RoundDoubles(ref object value, uint digits) { RoundDoubles(ref value, digits, 0); }
        /// <summary>
        /// Replaces a double or float with its rounded value through the ref parameter; for any
        /// other non-null, non-int value it walks public members, rounds each, and writes the
        /// result back into that object.
        /// </summary>
        protected void RoundDoubles(ref object value, uint digits, uint level)
        {
            // Example: with the limit of 10, members ten levels below the starting value are
            // returned unchanged; the cap also ends recursion through object cycles.
            if (level >= DefaultLevelLimit) return; // return if level limit is reached
            
            // A float is rounded as a double and cast back, so the stored value is the nearest
            // float to the rounded figure.
            if(value is double) value = Math.Round((double)value, (int)digits);
            else if(value is float) value = (float)Math.Round((float)value, (int)digits);
            else if (value == null || value is int)
            {
                // do nothing
            }
            else
            {
                // go through all properties
                PropertyInfo[] pis = value.GetType().GetProperties();
                FieldInfo[] fis = value.GetType().GetFields();
                foreach (PropertyInfo pi in pis)
                {
                    // Only members that can both be read and written back are visited, because the
                    // rounded copy has to be stored again; indexers are skipped.
                    if (pi.CanRead && pi.CanWrite && pi.GetIndexParameters().Length == 0)
                    {
                        object tempProperty = pi.GetValue(value, null);
                        RoundDoubles(ref tempProperty, digits, level + 1);
                        pi.SetValue(value, tempProperty, null);
                    }
                }
                // go through all fields
                foreach (FieldInfo fi in fis)
                {
                    if (fi.IsPublic && !fi.IsInitOnly && !fi.IsLiteral)
                    {
                        object tempField = fi.GetValue(value);
                        RoundDoubles(ref tempField, digits, level + 1);
                        fi.SetValue(value, tempField);
                    }
                }
            }
        }
        #endregion


        #region serializers
        /// <summary>
        /// Type-to-delegate maps filled by subclass constructors; a key may be a class, struct or
        /// interface, and FindSerializer matches keys against a value's runtime type.
        /// </summary>
        protected readonly Dictionary<Type, SerializeDelegate> AttributeSerializers = new Dictionary<Type, SerializeDelegate>();
        protected readonly Dictionary<Type, SerializeDelegate> ContentsSerializers = new Dictionary<Type, SerializeDelegate>();

        /// <summary>
        /// An exact runtime-type key wins; otherwise FindClosestParentType chooses a base class or
        /// interface key. Returns null when nothing matches, and the caller then uses the default
        /// delegate.
        /// </summary>
        private SerializeDelegate FindSerializer(object o, Dictionary<Type, SerializeDelegate> serializers)
        {
            SerializeDelegate result = null;

            Type oType = o.GetType();

            if (serializers.ContainsKey(oType)) result = serializers[oType];
            else
            {
                Type toFind = FindClosestParentType(oType, serializers.Keys);

                if (toFind != null) result = serializers[toFind];
            }

            return result;
        }

        /// <summary>
        /// Returns the most specific entry of typesList that type can be assigned to, any class or
        /// struct match taking precedence over interface matches, or null if nothing fits or an
        /// argument is null.
        /// </summary>
        protected Type FindClosestParentType(Type type, IEnumerable<Type> typesList)
        {

            Type result = null;

            if (type != null && typesList != null)
            {
                Type closestClass = null;
                Type closestInterface = null;

                // find closest type
                foreach (Type toCheck in typesList)
                {
                    if (toCheck.IsAssignableFrom(type))
                    {
                        // if not a class, then it is an interface - closestInterface in such case
                        if (toCheck.IsClass || toCheck.IsValueType)
                        {
                            // A later class replaces the current one only when it derives from it,
                            // so with keys Object, FrameworkElement and Button a Button value ends
                            // on Button whatever the list order.
                            if (closestClass == null || closestClass.IsAssignableFrom(toCheck))
                                closestClass = toCheck;
                        }
                        if (toCheck.IsInterface)
                        {
                            // if closestInterface was not set yet, set it
                            if (closestInterface == null || closestInterface.IsAssignableFrom(toCheck))
                            {
                                // A more derived interface replaces a base one; a base interface
                                // seen after its derived one is passed over.
                                closestInterface = toCheck;
                            }
                            // if closestInterface was set, but is not the closest, exception has to be thrown
                            else if (closestInterface != null && !closestInterface.IsAssignableFrom(toCheck)
                                    && !toCheck.IsAssignableFrom(closestInterface))
                            {
                                // Two matching interfaces with no inheritance between them cannot
                                // be ranked, so the search throws at once, even if a class key
                                // also matches.
                                throw new SerializerAmbiguityException(type, closestInterface, toCheck);
                            }
                        }
                    }
                }

                // closestClass has bigger priority
                if (closestClass == null && closestInterface != null) result = closestInterface;
                else if (closestClass != null) result = closestClass;

            }

            return result;
        }
        #endregion

        #region ignored attribute types
        /// <summary>
        /// Values of these types, or of types derived from them, are left out of attribute output;
        /// CheckIgnoredType appends each derived type it meets so later checks hit by Contains.
        /// </summary>
        protected readonly List<Type> IgnoredAttributeTypes = new List<Type>();
        /// <summary>
        /// Member names skipped on every type.
        /// </summary>
        protected readonly List<string> IgnoredAttributeNames = new List<string>();
        /// <summary>
        /// List of attribute names for specified type.
        /// F.ex. UIElement and "Parent" will be written as follows: <code>IgnoredTypeAttributeNames.Add(typeof(UIElement), new List<string> { "Parent" });</code>
        /// </summary>
        protected readonly Dictionary<Type, List<string>> IgnoredTypeAttributeNames = new Dictionary<Type, List<string>>();

        protected bool CheckIgnoredType(Type type, List<Type> ignoredTypesList)
        {
            return this.CheckIgnoredType(type, ignoredTypesList, true);
        }
        /// <summary>
        /// True when type is listed or has a listed ancestor found through FindClosestParentType,
        /// which may throw SerializerAmbiguityException. With addTypeIfFound, an ancestor hit
        /// appends type to the caller's list.
        /// </summary>
        protected bool CheckIgnoredType(Type type, List<Type> ignoredTypesList, bool addTypeIfFound)
        {
            bool ignore = false;
            if (type != null && ignoredTypesList != null)
            {
                if (ignoredTypesList.Contains(type))
                {
                    ignore = true;
                }
                else if (this.FindClosestParentType(type, ignoredTypesList) != null)
                {
                    ignore = true;
                    if (addTypeIfFound) ignoredTypesList.Add(type);
                }
            }
            return ignore;
        }


        protected bool CheckIgnoredTypeAttributeName(Type type, string attributeName, Dictionary<Type, List<string>> ignoredTypeAttributeNamesDictionary)
        {
            return this.CheckIgnoredTypeAttributeName(type, attributeName, ignoredTypeAttributeNamesDictionary, true);
        }
        /// <summary>
        /// On an inherited hit the default overload adds the type with a copy of the parent's names,
        /// so a later lookup of any of them on that type hits directly.
        /// </summary>
        protected bool CheckIgnoredTypeAttributeName(Type type, string attributeName, Dictionary<Type, List<string>> ignoredTypeAttributeNamesDictionary, bool addTypeIfFound)
        {
            bool ignore = false;
            if (type != null && attributeName != null && ignoredTypeAttributeNamesDictionary != null)
            {
                // A type with its own entry that lacks the name falls through to the ancestor
                // search, which then returns that same type, so the check ends false.
                if (ignoredTypeAttributeNamesDictionary.ContainsKey(type) && ignoredTypeAttributeNamesDictionary[type].Contains(attributeName))
                {
                    ignore = true;
                }
                else
                {
                    Type closestParent = this.FindClosestParentType(type, ignoredTypeAttributeNamesDictionary.Keys);
                    if (closestParent != null && ignoredTypeAttributeNamesDictionary[closestParent].Contains(attributeName))
                    {
                        ignore = true;
                        // Add cannot collide with an existing key: had type already been a key,
                        // the ancestor search would have returned type itself and either matched
                        // above or failed here.
                        if (addTypeIfFound)
                        {
                            // if type does not exists, create it
                            ignoredTypeAttributeNamesDictionary.Add(type, new List<string>(ignoredTypeAttributeNamesDictionary[closestParent]));
                        }
                    }
                }
            }
            return ignore;
        }
        #endregion

        #region default serialization
        /// <summary>
        /// Fallback when no attribute serializer matches: plain ToString, which for numbers uses
        /// the current culture. SerializeAttributeValue routes null to SerializeAttributeNull
        /// instead of here.
        /// </summary>
        protected virtual object SerializeAttributeDefault(object o)
        {
            string result = "";

            if (o != null)
            {
                result = o.ToString();
            }
            else
            {
                throw new ArgumentNullException();
            }

            return result;
        }

        /// <summary>
        /// Returns null, meaning no body, when ToString is not overridden and so yields the full
        /// type name; such an object gets an element with attributes only.
        /// </summary>
        protected virtual object SerializeContentsDefault(object o)
        {
            object result = null;

            if (o != null)
            {
                result = o.ToString();
                // the full type name is returned by the default ToString, refuse to serialize such objects
                if (result.ToString() == o.GetType().FullName) result = null;
            }
            else
            {
                throw new ArgumentNullException();
            }

            return result;
        }

        /// <summary>
        /// Writes the text "Null", so a null member appears as Member="Null".
        /// </summary>
        protected virtual object SerializeAttributeNull(object o)
        {
            return "Null";
        }

        /// <summary>
        /// Null content becomes the same text, as an XText node.
        /// </summary>
        protected virtual object SerializeContentsNull(object o)
        {
            return this.SerializeAttributeNull(o);
        }
        #endregion
    }
}

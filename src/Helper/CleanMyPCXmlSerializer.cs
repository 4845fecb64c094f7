/*
 * Builds an instance of a given type from XML by reflection, copying each element's text into the
 * property that matches the element's name. The first Deserialize call maps element names to the
 * type's properties, using an XmlArray attribute's ElementName where one is set, and keeps that
 * map for later calls. Each node from the reader then goes through ProcessNode, which records the
 * open element and its text in a DeserializationState. An array property gets a child state, so
 * its item elements fill a new collection before it is assigned.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;

namespace Alvario.Modules.Language.Helper
{
	public class CleanMyPCXmlSerializer
	{
		/// <summary>
		/// Holds one level of parsing: the open element, its collected text, the matched property
		/// and, for an array property, the collection being filled, with the item-level state in
		/// ChildState.
		/// </summary>
		private class DeserializationState
		{
			public DeserializationState()
			{
			}

			public bool StartElementFound { get; set; }
			public bool ArrayStartElementFound { get; set; }
			public string StartElement { get; set; }
			public string ElementValue { get; set; }
			public object ArrayElementValue { get; set; }
			public CleanMyPCPropertyInfo CmpPropInfo { get; set; }
			public CleanMyPCXmlSerializer.DeserializationState ChildState { get; set; }
		}

		private Type objectType;
		private Dictionary<string, CleanMyPCPropertyInfo> propInfos;

		public CleanMyPCXmlSerializer(Type type)
		{
			objectType = type;
		}

		public object Deserialize(Stream stream)
		{
			XmlTextReader xmlReader = new XmlTextReader(stream);
			xmlReader.WhitespaceHandling = WhitespaceHandling.Significant;
			xmlReader.Normalization = true;
			// Insignificant whitespace is skipped, and a null resolver stops external references
			// such as a DTD from being fetched.
			xmlReader.XmlResolver = null;

			return Deserialize(xmlReader);
		}

		public object Deserialize(XmlTextReader xmlReader)
		{
			if (xmlReader == null)
			{
				return null;
			}

			if (propInfos == null)
			{
				PropertyInfo[] prpInfos = objectType.GetProperties(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);

				// Keys are element names, so Dictionary.Add throws ArgumentException if two
				// properties map to one name, for example an XmlArray ElementName equal to another
				// property's name.
				propInfos = new Dictionary<string, CleanMyPCPropertyInfo>();

				foreach (PropertyInfo prpInfo in prpInfos)
				{
					bool isArrayProperty = false;

					string elementName = prpInfo.Name;
					object[] custAttrs = prpInfo.GetCustomAttributes(false);

					foreach (object custAttr in custAttrs)
					{
						XmlArrayAttribute arrayAttr = custAttr as XmlArrayAttribute;

						if (arrayAttr != null)
						{
							if (!String.IsNullOrEmpty(arrayAttr.ElementName))
							{
								elementName = arrayAttr.ElementName;
							}

							isArrayProperty = true;
							break;
						}
					}

					propInfos.Add(elementName, new CleanMyPCPropertyInfo()
					{
						PropertyInfo = prpInfo,
						IsArrayProperty = isArrayProperty
					});
				}
			}

			// The target type needs a parameterless constructor.
			object deserializedObj = Activator.CreateInstance(objectType);

			var state = new DeserializationState()
			{
				ElementValue = String.Empty
			};

			while (xmlReader.Read())
			{
				ProcessNode(xmlReader, ref deserializedObj, ref state);
			}

			return deserializedObj;
		}

		private void ProcessNode(XmlTextReader xmlReader, ref object deserializedObj, ref DeserializationState state)
		{
			// A non-null ChildState means the reader is inside an array element, so item elements
			// are tracked in the child while the parent keeps the collection.
			bool isInArray = state.ChildState != null;
			DeserializationState currState = (isInArray ? state.ChildState : state);

			if (xmlReader.NodeType == XmlNodeType.Element)
			{
				currState.StartElementFound = true;
				currState.StartElement = xmlReader.Name;

				CleanMyPCPropertyInfo cmpPropInfo;

				if (propInfos.TryGetValue(currState.StartElement, out cmpPropInfo))
				{
					currState.CmpPropInfo = cmpPropInfo;

					if (cmpPropInfo.IsArrayProperty)
					{
						currState.ArrayStartElementFound = true;
						currState.ChildState = new DeserializationState()
						{
							ElementValue = String.Empty
						};
						currState.ArrayElementValue = cmpPropInfo.ConstructArrayObject();
					}
				}
			}
			else if (xmlReader.NodeType == XmlNodeType.EndElement)
			{
				if (currState.StartElementFound && xmlReader.Name == currState.StartElement)
				{
					if (currState.CmpPropInfo != null)
					{
						// The text is assigned as a string, so the property must accept a string;
						// for example, <Title>Hi</Title> sets Title to "Hi".
						currState.CmpPropInfo.SetValue(deserializedObj, currState.ElementValue);
					}

					if (isInArray)
					{
						if (state.ArrayStartElementFound)
						{
							// Each closed item element adds its text to the collection through the
							// property type's Add method.
							state.CmpPropInfo.AddValueToArray(state.ArrayElementValue, currState.ElementValue);
						}
					}

					currState.StartElement = null;
					currState.StartElementFound = false;
					currState.ArrayStartElementFound = false;
					currState.ElementValue = String.Empty;
					currState.ArrayElementValue = null;
					currState.CmpPropInfo = null;
					return;
				}
				else if (isInArray)
				{
					// The array element's own closing tag assigns the filled collection and clears
					// ChildState, so tracking returns to the top level.
					if (state.StartElementFound && xmlReader.Name == state.StartElement)
					{
						if (state.ArrayStartElementFound)
						{
							state.CmpPropInfo.SetValue(deserializedObj, state.ArrayElementValue);

							state.StartElement = null;
							state.StartElementFound = false;
							state.ArrayStartElementFound = false;
							state.ChildState = null;
							state.ElementValue = String.Empty;
							state.ArrayElementValue = null;
							state.CmpPropInfo = null;
							return;
						}
					}
				}

				// End tags that close no tracked element are kept in the text as literal closing
				// tags.
				currState.ElementValue += String.Format("</{0}>", xmlReader.Name);
			}
			else
			{
				if (currState.StartElementFound)
				{
					// Text and other non-element nodes add their Value only while an element is
					// open.
					currState.ElementValue += xmlReader.Value;
				}
			}
		}
	}

	public class CleanMyPCPropertyInfo
	{
		private MethodInfo arrayAddMethod = null;

		public CleanMyPCPropertyInfo()
		{
		}

		public System.Reflection.PropertyInfo PropertyInfo { get; set; }

		public bool IsArrayProperty { get; set; }

		public MethodInfo ArrayAddMethod
		{
			get
			{
				if (!IsArrayProperty)
				{
					return null;
				}

				// The result is cached, so the reflection lookup runs once per property.
				if (arrayAddMethod != null)
				{
					return arrayAddMethod;
				}

				arrayAddMethod = PropertyInfo.PropertyType.GetMethod("Add", BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
				return arrayAddMethod;
			}
		}

		public void SetValue(object obj, object value)
		{
			PropertyInfo.SetValue(obj, value, null);
		}

		public object ConstructArrayObject()
		{
			if (!IsArrayProperty)
			{
				return null;
			}

			return Activator.CreateInstance(PropertyInfo.PropertyType);
		}

		public void AddValueToArray(object arrObj, object value)
		{
			if (!IsArrayProperty)
			{
				return;
			}

			ArrayAddMethod.Invoke(arrObj, new object[] { value });
		}
	}
}

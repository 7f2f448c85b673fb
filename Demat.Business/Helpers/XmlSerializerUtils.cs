/*
 * Converts single values to and from their XML text form, and wraps DataContractSerializer for
 * whole objects. ConvertToXmlType and ConvertFromXmlType are the scalar pair: booleans travel as
 * "1"/"0", dates as sortable text, times as hh:mm:ss and byte arrays as hex. DeserializeDictionary
 * walks an XmlReader over child elements and converts each value with ConvertFromXmlType.
 * ExtractValueBetweenTags reads one value out of a raw XML string.
 */
using Valderel.Core.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace Demat.Business.Helpers
{
	public static class XmlSerializerUtils
	{
		public static string ConvertToXmlType(object value)
		{
			if (value == null)
			{
				return null;
			}

			if (value is byte[])
			{
				return StringUtils.ByteArrayToHexString((byte[])value);
			}
			else if (value is bool)
			{
				return ((bool)value) ? "1" : "0";
			}
			//Pb de conversion du booleen recuperé depuis la base
			else if (value is string && bool.TryParse((string)value, out var valueBool))
			{
				return valueBool ? "1" : "0";
			}
			else if (value is int)
			{
				return XmlConvert.ToString((int)value);
			}
			else if (value is DateTime)
			{
				// The "s" pattern gives yyyy-MM-ddTHH:mm:ss, with no offset and no fractional
				// seconds.
				return ((DateTime)value).ToString("s");
			}
			else if (value is TimeSpan)
			{
				// Only the hours, minutes and seconds are written, so days and fractions are
				// dropped: 1.02:03:04.5 becomes 02:03:04.
				return ((TimeSpan)value).ToString(@"hh\:mm\:ss");
			}
			else if (value is Enum)
			{
				return value.ToString();
			}
			else if (value is string)
			{
				return (string)value;
			}
			else
			{
				return value.ToString();
			}

		}

		/// <summary>
		/// Reverses ConvertToXmlType for the types listed here; any other type throws
		/// NotImplementedException with the type's name.
		/// </summary>
		public static object ConvertFromXmlType(Type type, string value)
		{
			if (type == typeof(string))
			{
				return value;
			}
			else if (type == typeof(bool))
			{
				// Only an integer is accepted: "1" gives true, while "0" or "2" give false. Text
				// such as "true" fails TryParse, leaves the if chain and reaches the
				// NotImplementedException.
				if (int.TryParse(value, out int valueInt))
				{
					return valueInt == 1;
				}
			}
			//Pb de conversion du booleen recuperé depuis la base
			else if (type == typeof(bool?))
			{
				if (string.IsNullOrWhiteSpace(value))
				{
					return null;
				}

				if (int.TryParse(value, out int valueInt))
				{
					return valueInt == 1;
				}
			}
			else if (type == typeof(int))
			{
				return XmlConvert.ToInt32(value);
			}
			else if (type == typeof(DateTime))
			{
				// Parsing through DateTimeOffset accepts text with or without an offset, and
				// .DateTime keeps the clock time as written while dropping the offset.
				return XmlConvert.ToDateTimeOffset(value).DateTime;
			}
			else if (type == typeof(DateTime?))
			{
				if (string.IsNullOrWhiteSpace(value))
				{
					return null;
				}
				return XmlConvert.ToDateTimeOffset(value).DateTime;
			}
			else if (type == typeof(TimeSpan))
			{
				// When parsing fails, timeSpanValue stays TimeSpan.Zero, so bad input returns
				// 00:00:00 instead of throwing.
				TimeSpan.TryParse(value, out TimeSpan timeSpanValue);
				return timeSpanValue;
			}
			else if (type == typeof(TimeSpan?))
			{
				if (string.IsNullOrWhiteSpace(value))
				{
					return null;
				}
				TimeSpan.TryParse(value, out TimeSpan timeSpanValue);
				return timeSpanValue;
			}
			//Cas du champ photo en base de donnée
			//Pas de convertion en data row car elles peuvent un element nul xsi:type
			else if (type == typeof(byte[]))
			{
				return StringUtils.HexStringToByteArray(value);
			}
			throw new NotImplementedException(type.FullName);
		}

		public static string Serialize<T>(T element)
		{
			// Uses the runtime type, so a derived object is written with its own contract rather
			// than T's; element must not be null.
			var serializer = new DataContractSerializer(element.GetType());

			var writerSettings = new XmlWriterSettings
			{
				Indent = true,
				Encoding = Encoding.UTF8,
				OmitXmlDeclaration = true
			};

			var stringBuilder = new StringBuilder();
			using (var xmlWriter = XmlWriter.Create(stringBuilder, writerSettings))
			{
				serializer.WriteObject(xmlWriter, element);
			}

			// These two declarations are removed as plain text wherever they appear in the output.
			var xmlSchemaDeclaration = " xmlns:i=\"http://www.w3.org/2001/XMLSchema-instance\"";
			var xmlSchemaDeclaration2 = " xmlns=\"\"";
			return stringBuilder.Replace(xmlSchemaDeclaration, string.Empty).Replace(xmlSchemaDeclaration2, string.Empty).ToString();
		}

		public static T Deserialize<T>(Stream stream)
		{
			var serializer = new DataContractSerializer(typeof(T));

			var element = serializer.ReadObject(stream);

			return (T)element;
		}

		public static T Deserialize<T>(XmlReader reader)
		{
			var serializer = new DataContractSerializer(typeof(T));

			var element = serializer.ReadObject(reader);

			return (T)element;
		}

		/// <summary>
		/// C is the concrete list type the serializer expects, and the result is handed back as
		/// IList&lt;E&gt;.
		/// </summary>
		public static IList<E> DeserializeList<C, E>(Stream stream) where C : List<E>
		{
			var serializer = new DataContractSerializer(typeof(C));
			var element = serializer.ReadObject(stream);
			return (IList<E>)element;
		}

		/// <summary>
		/// Reads elements until the reader sits on the end tag named baliseName, so the reader must
		/// be positioned inside that element and stops on its end tag.
		/// </summary>
		public static Dictionary<string, object> DeserializeDictionary(XmlReader reader, string baliseName)
		{
			var element = new Dictionary<string, object>();
			while (!(reader.NodeType == XmlNodeType.EndElement && reader.Name == baliseName))
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					var key = reader.Name;
					// ReadElementContentAsString also moves the reader past the element, so this
					// branch needs no extra Read.
					var value = reader.ReadElementContentAsString();
					//Ajout uniquement pour les string
					if (!string.IsNullOrWhiteSpace(value) && !element.ContainsKey(key))
					{
						// Any name containing "photo" (case-sensitive) is decoded from hex to
						// bytes; every other value stays a string.
						Type type = key.Contains("photo") ? type = typeof(byte[]) : type = typeof(string);
						element.Add(key, XmlSerializerUtils.ConvertFromXmlType(type, value));
					}
				}
				else
				{
					reader.Read();
				}
			}
			return element;
		}

		/// <summary>
		/// Extrait la valeur de la balise tagname et uniquement le premier enfant
		/// </summary>
		public static string ExtractValueBetweenTags(string xmlData, string tagName)
		{
			// Takes the text of the first element named tagName anywhere in the document,
			// including the text of its descendants. When nothing matches, the result is an empty
			// string.
			var data = (from query in XDocument.Parse(xmlData).Descendants(tagName)
						select query.Value)
							 .FirstOrDefault();

			return data ?? string.Empty;
		}
	}
}

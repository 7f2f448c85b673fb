/*
 * Reads and writes flat property data as XML. The single-value getters scan the text with a
 * forward-only XmlReader and convert the text of a matching element through ConvertFromXmlType.
 * GetValues and GetProperty read the root's direct children into PropertyList or Property objects.
 * They hand Chart, Array, Documents and GeoCoordinate elements to private readers, and turn every
 * other element into a text value or a string list. Each private reader consumes its element and
 * leaves the reader on the next unhandled node, and the calling loop continues from there without
 * another Read. ConvertToXml writes a PropertyList back under a Donnees root, using
 * ConvertToXmlType as the inverse of the conversion.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using Valderel.Core.Arrays;
using Valderel.Core.Charts;
using Valderel.Core.Collections;
using Valderel.Core.Exceptions;
using Valderel.Core.Documents;
using System.IO;
using Valderel.Core.Properties;
using Valderel.Core.GeoCoordinates;

namespace Valderel.Core.Utils
{
    public static class XmlUtils
    {
        /// <summary>
        /// A missing or empty element gives default(T); for example, GetValue&lt;int&gt; on an
        /// absent element returns 0.
        /// </summary>
        public static T GetValue<T>(string xml, string propertyName)
        {
            return GetValue(xml, propertyName, default(T));
        }

        /// <summary>
        /// Only a missing or empty element returns defaultValue; text that does not convert, or a T
        /// the converter does not handle, throws BusinessException.
        /// </summary>
        public static T GetValue<T>(string xml, string propertyName, T defaultValue)
        {
            var stringValue = GetValue(xml, propertyName);
            if (string.IsNullOrEmpty(stringValue))
            {
                return defaultValue;
            }
            return (T)ConvertFromXmlType(typeof(T), stringValue);
        }

        /// <summary>
        /// typeof(T) is the underlying struct, so "true" for GetNullableValue&lt;bool&gt; returns
        /// true and empty text returns null.
        /// </summary>
        public static T? GetNullableValue<T>(string xml, string propertyName)
            where T : struct
        {
            var stringValue = GetValue(xml, propertyName);
            if (string.IsNullOrEmpty(stringValue))
            {
                return null;
            }
            return (T)ConvertFromXmlType(typeof(T), stringValue);
        }
        public static string GetValue(string xml, string propertyName)
        {
            return GetValue(xml, propertyName, null);
        }
        
        /// <summary>
        /// Matches the first element anywhere in the document, including the root, whose name
        /// equals propertyName exactly (case-sensitive); null or empty xml returns defaultValue
        /// without parsing.
        /// </summary>
        public static string GetValue(string xml, string propertyName, string defaultValue)
        {
            if (!string.IsNullOrEmpty(xml))
            {
                using (
                    XmlReader reader = XmlReader.Create(new StringReader(xml))
                    )
                {
                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        if (string.Equals(reader.Name, propertyName))
                        {
                            // Returns the element's text and stops the scan; an empty element such
                            // as <B/> returns "" rather than defaultValue, and an element that has
                            // child elements makes ReadElementContentAsString throw.
                            return reader.ReadElementContentAsString();
                        }
                    }
                }

                }

            }
            return defaultValue;
        }

        public static Dictionary<string, string> GetSimpleValues(string xml)
        {
            // Keys ignore case, so <A> and <a> share one entry and the later value overwrites the
            // earlier one.
            var result = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            if (!string.IsNullOrEmpty(xml))
            {
                using (
                    XmlReader reader = XmlReader.Create(new StringReader(xml))
                    )
                {
                    while (reader.Read())
                    {
                        if (reader.NodeType == XmlNodeType.Element)
                        {
                        // Only direct children of the root become entries; deeper elements are
                        // passed over by the surrounding Read loop.
                        if (reader.Depth == 1)
                        {
                            var propertyName = reader.Name;
                            // Self-closing elements produce no entry at all, not even an empty
                            // string.
                            if (reader.IsEmptyElement)
                            {
                                continue;
                            }
                            // Moves to the first child and keeps it only if it is a text node;
                            // CDATA, whitespace (which these default settings do not drop) or a
                            // child element adds nothing.
                            reader.Read();
                            if (reader.NodeType == XmlNodeType.Text)
                            {
                                result[propertyName] = reader.Value;
                            }
                        }
                    }
                }
                }
            }
            return result;
        }
        public static PropertyList GetValues(string xml)
        {
            var result = new PropertyList();
            // Any exception while parsing is caught: entries read before the failure stay, and an
            // Error entry with the message plus an Xml entry with the raw input are appended.
            try
            {
                if (!string.IsNullOrEmpty(xml))
                {
                    using (
                        XmlReader reader = XmlReader.Create(new StringReader(xml), new XmlReaderSettings{IgnoreComments = true, IgnoreWhitespace = true})
                    )
                    {
                        // Every branch must move the reader forward, or the loop would never reach
                        // EOF: the else branch reads one node, and the special readers and the
                        // generic branch consume their element.
                        while (!reader.EOF)
                        {
                            if (reader.NodeType == XmlNodeType.Element && reader.Depth == 1)
                            {
                                var propertyName = reader.Name;
                                bool visible;
                                // A missing Visible attribute, or one that is not true or false
                                // (case-insensitive), counts as visible.
                                if (!bool.TryParse(reader.GetAttribute("Visible"), out visible)) visible = true;
                                if (propertyName == "Chart")
                                {
                                    var chart = ReadChartFromXml(reader);
                                    // Charts and arrays are keyed by their Name attribute, whereas
                                    // Documents and GeoCoordinate are keyed by the element name,
                                    // so only one of each of those two survives as a distinct key.
                                    result.AddNotNull(chart.Name, chart, visible);
                                }
                                else if (propertyName == "Array")
                                {
                                    var array = ReadArrayFromXml(reader);
                                    result.AddNotNull(array.Name, array, visible);
                                }
                                else if (propertyName == "Documents")
                                {
                                    var documents = ReadDocumentListFromXml(reader);
                                    result.AddNotNull(propertyName, documents, visible);
                                }
                                else if (propertyName == "GeoCoordinate")
                                {
                                    var coordinate = ReadLabeledGeoCoordinateFromXml(reader);
                                    result.AddNotNull(propertyName, coordinate, visible);
                                }
                                else
                                {
                                    // A Name attribute overrides the element name, so <P
                                    // Name="Total">5</P> is stored under "Total" with the value
                                    // "5".
                                    propertyName = reader.GetAttribute("Name") ?? propertyName;
                                    var propertyCaption = reader.GetAttribute("Caption");
                                    // Empty elements are stored with a null value and always
                                    // visible, whatever their Visible attribute says.
                                    if (reader.IsEmptyElement)
                                    {
                                        reader.Read();
                                        result.Add(propertyName, null, true);
                                    }
                                    else
                                    {
                                        // Steps to the first child; the reader stays there and the
                                        // outer loop's else branch moves it on.
                                        reader.Read();
                                        if (reader.NodeType == XmlNodeType.Text)
                                        {
                                            result.AddNotNull(propertyName, propertyCaption, reader.Value, visible);
                                        }
                                        else if (reader.NodeType == XmlNodeType.Element)
                                        {
                                            // A child element means the content is a list of
                                            // strings: <Tags><T>a</T><T>b</T></Tags> gives ["a",
                                            // "b"].
                                            var list = ReadStringListFromXml(reader);
                                            result.AddNotNull(propertyName, propertyCaption, list, visible);
                                        }
                                        else if (reader.NodeType == XmlNodeType.EndElement)
                                        {
                                            // <P></P> steps straight to its end tag and is stored
                                            // like an empty element: null value, always visible.
                                            result.Add(propertyName, null, true);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                reader.Read();
                            }
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                // The message is built with Resources.ErreurLectureXml, and the raw XML is kept
                // alongside it so the caller can see what failed to parse.
                string message = ex.Message;
                result.AddNotNull("Error", string.Format(Resources.ErreurLectureXml, message), true);
                result.AddNotNull("Xml", xml, true);
            }
            return result;
        }
        
        /// <summary>
        /// Returns the first direct child of the root whose name matches exactly, using the same
        /// dispatch as GetValues; the result is null if none matches or the xml is empty. Unlike
        /// GetValues, parsing exceptions propagate to the caller.
        /// </summary>
        public static Property GetProperty(string xml, string propertyName)
        {
            if (!string.IsNullOrEmpty(xml))
            {
                using (
                    XmlReader reader = XmlReader.Create(new StringReader(xml), new XmlReaderSettings{IgnoreComments = true, IgnoreWhitespace = true})
                )
                {
                    while (!reader.EOF)
                    {
                        if (reader.NodeType == XmlNodeType.Element && reader.Depth == 1 && reader.Name == propertyName)
                        {
                            var name = reader.Name;
                            bool visible;
                            if (!bool.TryParse(reader.GetAttribute("Visible"), out visible)) visible = true;
                            if (name == "Chart")
                            {
                                var chart = ReadChartFromXml(reader);
                                return new Property(chart.Name, chart, visible);
                            }
                            if (name == "Array")
                            {
                                var array = ReadArrayFromXml(reader);
                                return new Property(array.Name, array, visible);
                            }
                            if (name == "Documents")
                            {
                                var docs = ReadDocumentListFromXml(reader);
                                return new Property(name, docs, visible);
                            }
                            if (name == "GeoCoordinate")
                            {
                                var coordinate = ReadLabeledGeoCoordinateFromXml(reader);
                                return new Property(name, coordinate, visible);
                            }
                            name = reader.GetAttribute("Name") ?? name;
                            var caption = reader.GetAttribute("Caption");
                            // Steps to the first child: text gives a text property, a child
                            // element gives a string list, and any other node lets the scan
                            // continue, so <P></P> yields nothing and a later matching element can
                            // still be returned.
                            reader.Read();
                            if (reader.NodeType == XmlNodeType.Text)
                            {
                                return new Property(name, caption, reader.Value, visible);
                            }
                            if (reader.NodeType != XmlNodeType.Element)
                            {
                                continue;
                            }
                            var list = ReadStringListFromXml(reader);
                            return new Property(name, caption, list, visible);
                        }
                        reader.Read();
                    }
                }

            }
            return null;
        }

        /// <summary>
        /// Starts with the reader on &lt;Chart&gt;. After reading the attributes, it consumes every
        /// descendant at depth two or more, so it ends on &lt;/Chart&gt;, or on the next sibling
        /// when the element is self-closing.
        /// </summary>
        private static Chart ReadChartFromXml(XmlReader reader)
        {
            var chart = new Chart();
            // Series that come before any Axis element are attached to this standalone axis, which
            // is never added to AxisCollection.
            var axis = new ChartAxis();
            chart.Name = reader.GetAttribute("Name");
            // The chart caption is not HTML-decoded, whereas axis and series captions are.
            chart.Caption = reader.GetAttribute("Caption");
            var chartType = reader.GetAttribute("Type");
            // Enum.TryParse here is case-sensitive and also accepts numeric strings; an
            // unrecognised name leaves chart.Type unchanged.
            if (!string.IsNullOrEmpty(chartType))
            {
                ChartType type = ChartType.ScatterLine;
                if (Enum.TryParse(chartType, out type))
                {
                    chart.Type = type;
                }
            }
            reader.Read();

            while (reader.Depth >= 2)
            {
                // Each Axis element becomes the axis for the Series that follow it; after one
                // Read, a Series coming next is handled in the same pass.
                if (StringUtils.Equals(reader.Name, "Axis") && reader.NodeType == XmlNodeType.Element)
                {
                    // Captions are decoded a second time after XML decoding, so an attribute
                    // written as &amp;lt; ends up as <.
                    axis = new ChartAxis
                    {
                        Name = reader.GetAttribute("Name"),
                        Caption = System.Net.WebUtility.HtmlDecode(reader.GetAttribute("Caption")),
                    };
                    chart.AxisCollection.Add(axis);
                    reader.Read();
                }
                // End tags never reach this check because ReadElementContentAsString has already
                // consumed them; the else branch advances over every other node.
                if (StringUtils.Equals(reader.Name, "Series"))
                {
                    var serie = new ChartSeries(chart)
                    {
                        Axis = axis,
                        Caption = System.Net.WebUtility.HtmlDecode(reader.GetAttribute("Caption")),
                        Category = reader.GetAttribute("Category"),
                    };
                    var type = reader.GetAttribute("Type");
                    if (!string.IsNullOrEmpty(type))
                    {
                        ChartSeriesType serieType = ChartSeriesType.Line;
                        if (Enum.TryParse(type, out serieType))
                        {
                            serie.Type = serieType;
                        }
                    }
                    // ReadElementContentAsString moves past </Series>, so no extra Read is needed;
                    // a Series that contains child elements throws.
                    serie.SetPointsFromString(reader.ReadElementContentAsString());
                    chart.SeriesCollection.Add(serie);
                }
                else
                {
                    reader.Read();
                }
            }
            return chart;
        }
        
        
        /// <summary>
        /// Starts with the reader on &lt;Array&gt;. It reads every attribute first, because
        /// GetAttribute only works while the reader is on the element. It then consumes the direct
        /// children and ends on &lt;/Array&gt;.
        /// </summary>
        private static DataArray ReadArrayFromXml(XmlReader reader)
        {
            var dataArray = new DataArray
            {
                Name = reader.GetAttribute("Name"),
                Caption = reader.GetAttribute("Caption")
            };

            var displayHeaderString = reader.GetAttribute("DisplayHeader");
            var displayAllString = reader.GetAttribute("DisplayAll");
            var displayBorderString = reader.GetAttribute("DisplayBorder");
            var fixedColumnCount = reader.GetAttribute("FixedColumnCount");
            var fillString = reader.GetAttribute("Fill");

            // DisplayHeader, DisplayBorder and Fill default to true and become false only for
            // "false"; DisplayAll defaults to false. Convert.ToBoolean throws FormatException for
            // text other than true or false, and GetValues turns that into an Error entry.
            if (!string.IsNullOrEmpty(displayHeaderString) && !Convert.ToBoolean(displayHeaderString))
            {
                dataArray.DisplayHeader = false;
            }
            else
            {
                dataArray.DisplayHeader = true;
            }
            if (!string.IsNullOrEmpty(displayAllString) && Convert.ToBoolean(displayAllString))
            {
                dataArray.DisplayAll = true;
            }
            else
            {
                dataArray.DisplayAll = false;
            }
            if (!string.IsNullOrEmpty(displayBorderString) && !Convert.ToBoolean(displayBorderString))
            {
                dataArray.DisplayBorder = false;
            }
            else
            {
                dataArray.DisplayBorder = true;
            }
            int count;
            // A missing or non-integer FixedColumnCount leaves the property unchanged.
            if (!string.IsNullOrEmpty(fixedColumnCount) && int.TryParse(fixedColumnCount, out count))
            {
                dataArray.FixedColumnCount = count;
            }
            if (!string.IsNullOrEmpty(fillString) && !Convert.ToBoolean(fillString))
            {
                dataArray.Fill = false;
            }
            else
            {
                dataArray.Fill = true;
            }

            var columnsString = reader.GetAttribute("Columns");
            var widthsString = reader.GetAttribute("ColumnWidths");
            var alignmentsString = reader.GetAttribute("ColumnAlignments");
            var captionsString = reader.GetAttribute("ColumnCaptions");
            var visiblesString = reader.GetAttribute("ColumnVisibles");

            // Columns declared in attributes are added before any Column child elements, which
            // AddColumn appends later.
            dataArray.AddColumns(columnsString, widthsString, alignmentsString, captionsString, visiblesString);
            
            // The auto-filter settings are only read here and are applied after all columns and
            // rows have been added.
            var autoFilterColumns = reader.GetAttribute("AutoFilterColumns");
            var autoFilterKeyboard = reader.GetAttribute("AutoFilterKeyboard");
            
            reader.Read();
            // Column and Row elements use ReadElementContentAsString, which moves past their end
            // tags. Skip steps over any other element together with its subtree, and Read steps
            // over non-element nodes. The loop ends when the reader climbs back to depth one.
            while (reader.Depth == 2)
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    string name = reader.Name;
                    if (name == "Column")
                    {
                        var width = reader.GetAttribute("Width");
                        var alignment = reader.GetAttribute("Alignment");
                        var caption = reader.GetAttribute("Caption");
                        var visible = reader.GetAttribute("Visible");
                        var autoFilter = reader.GetAttribute("AutoFilter");

                        var content = reader.ReadElementContentAsString();
                        dataArray.AddColumn(content, width, alignment, caption, autoFilter, visible);

                    }
                    else if (name == "Row")
                    {
                        var visible = reader.GetAttribute("Visible");
                        var rowString = reader.ReadElementContentAsString();
                        dataArray.AddRowFromString(rowString, visible);
                    }
                    else
                    {
                        reader.Skip();
                    }
                }
                else
                {
                    reader.Read();
                }
            }
            // Must run after the loop, once every column and row exists; visibility is updated
            // last.
            dataArray.InitializeAutoFilter(autoFilterColumns, autoFilterKeyboard);
            dataArray.UpdateColumnsVisibility();
            return dataArray;
        }

        /// <summary>
        /// Expects each depth-two child to be an empty element carrying Identifier and Caption; one
        /// Read moves to the next sibling, and the loop stops at &lt;/Documents&gt;.
        /// </summary>
        private static DocumentList ReadDocumentListFromXml(XmlReader reader)
        {
            DocumentList docs = new DocumentList();
            reader.Read();
            while (reader.Depth == 2)
            {
                var identifier = reader.GetAttribute("Identifier");
                var doc = DocumentService.Instance.GetDocument(identifier);
                // The Caption attribute overwrites the caption of the document returned by
                // DocumentService, even when the attribute is absent.
                doc.Caption = reader.GetAttribute("Caption");
                docs.Add(doc);
                reader.Read();
            }
            return docs;
        }

        private static LabeledGeoCoordinate ReadLabeledGeoCoordinateFromXml(XmlReader reader)
        {
            var result = new LabeledGeoCoordinate();
            result.Label = reader.GetAttribute("Caption");
            result.Latitude = Convert.ToDouble(reader.GetAttribute("Latitude"), CultureInfo.InvariantCulture);
            result.Longitude = Convert.ToDouble(reader.GetAttribute("Longitude"), CultureInfo.InvariantCulture);
            // A single Read assumes <GeoCoordinate> is self-closing and moves to the next sibling.
            reader.Read();
            return result;
        }

        /// <summary>
        /// Called with the reader on the first child element. Each call to
        /// ReadElementContentAsString consumes one child and moves to the next, and the loop stops
        /// at the parent's end tag at depth one.
        /// </summary>
        private static List<string> ReadStringListFromXml(XmlReader reader)
        {
            List<string> list = new List<string>();
            while (reader.Depth == 2)
            {
                list.Add(reader.ReadElementContentAsString());
            }
            return list;
        }
        /// <summary>
        /// Parses XML Schema forms that do not depend on culture: bool accepts true, false, 1 and
        /// 0, and numbers always use a dot. Every failure, including an unsupported type, is
        /// rethrown as BusinessException with the value, the type name and the inner message.
        /// </summary>
        public static object ConvertFromXmlType(Type type, string valeur)
        {
            try
            {
                if (type == typeof(string))
                {
                    return valeur;
                }
                if (type == typeof(bool))
                {
                    return XmlConvert.ToBoolean(valeur);
                }
                if (type == typeof(int))
                {
                    return XmlConvert.ToInt32(valeur);
                }
                if (type == typeof(double))
                {
                    return XmlConvert.ToDouble(valeur);
                }
                if (type == typeof(decimal))
                {
                    return XmlConvert.ToDecimal(valeur);
                }
                if (type == typeof(Guid))
                {
                    return XmlConvert.ToGuid(valeur);
                }
                if (type == typeof(DateTime))
                {
                    // Parsing through DateTimeOffset keeps the clock time as written and drops the
                    // offset.
                    return XmlConvert.ToDateTimeOffset(valeur).DateTime;
                }
                if (type == typeof(DateTime?))
                {
                    // Whitespace gives null only for the nullable types; a plain DateTime or
                    // TimeSpan given empty text throws and is wrapped.
                    if (String.IsNullOrWhiteSpace(valeur))
                    {
                        return null;
                    }
                    return XmlConvert.ToDateTimeOffset(valeur).DateTime;
                }
                if (type == typeof(TimeSpan))
                {
                    // Expects xs:duration text, for example PT1H30M for ninety minutes.
                    return XmlConvert.ToTimeSpan(valeur);
                }
                if (type == typeof(TimeSpan?))
                {
                    if (String.IsNullOrWhiteSpace(valeur))
                    {
                        return null;
                    }
                    return XmlConvert.ToTimeSpan(valeur);
                }
                throw new NotImplementedException(type.FullName);
            }
            catch (Exception exception)
            {
                throw new BusinessException(
                    string.Format(Resources.ErreurConversionValeur, valeur, type.Name, exception.Message),
                    exception, true);
            }
        }

        /// <summary>
        /// Inverse of ConvertFromXmlType for the same types; a boxed DateTime? or TimeSpan? arrives
        /// as its underlying type, so nullable values go through the same branches.
        /// </summary>
        public static string ConvertToXmlType(object value)
        {
            if (value == null)
                return null;
            if (value is string)
                return (string)value;
            if (value is bool)
                return XmlConvert.ToString((bool)value);
            if (value is int)
                return XmlConvert.ToString((int)value);
            if (value is double)
                return XmlConvert.ToString((double)value);
            if (value is decimal)
                return XmlConvert.ToString((decimal)value);
            if (value is Guid)
                return XmlConvert.ToString((Guid)value);
            if (value is DateTime)
            {
                var value1 = (DateTime)value;
                // default(DateTime) becomes null, which ConvertToXml writes as an empty element,
                // and GetValue<DateTime> reads that back as default(DateTime).
                if (value1 == default(DateTime))
                    return null;
                // The DateTimeOffset takes its offset from the value's Kind: UTC gives +00:00,
                // while local and unspecified values get the machine's local offset.
                return XmlConvert.ToString(new DateTimeOffset((DateTime) value));
            }
            if (value is TimeSpan)
            {
                var value1 = (TimeSpan)value;
                return XmlConvert.ToString(value1);
            }
            // Any other type throws here, and ConvertToXml wraps the exception with the property
            // key.
            throw new NotImplementedException(value.GetType().FullName);
        }

        /// <summary>
        /// Writes only each property's key and converted value, with no caption or visibility; each
        /// key becomes an element name, so it must be a valid XML name or the writer throws.
        /// </summary>
        public static string ConvertToXml(PropertyList propertyList)
        {

            var stringBuilder = new System.Text.StringBuilder();
            var settings = new XmlWriterSettings() {Indent = true, Encoding = System.Text.Encoding.UTF8};
            // Disposing the writer flushes it, which is why ToString is called only after the
            // using block.
            using (var xmlWriter = XmlWriter.Create(stringBuilder, settings))
            {
                xmlWriter.WriteStartElement("Donnees");
                foreach (var property in propertyList)
                {
                    try
                    {
                        xmlWriter.WriteElementString(property.Key, ConvertToXmlType(property.Value));
                    }
                    catch (Exception exception)
                    {
                        // Names the property that failed, because the inner exception alone does
                        // not say which property caused it.
                        throw new Exception(string.Format(Resources.ErreurEcritureProprieteXml, property.Key), exception);
                    }
                }
                xmlWriter.WriteEndElement();
            }
            return stringBuilder.ToString();
        }
    }
}

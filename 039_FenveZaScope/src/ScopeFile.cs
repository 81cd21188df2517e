/*
 * Loads a scope export saved as XML and exposes two results: one list of X/Y points per channel,
 * and the INI settings stored as CDATA text under a Settings element. ReadXml, which the path
 * constructor calls, loads the document and runs a dynamic pass over it. It then collects every
 * CDATA node and the last TraceData element in a single walk. The TraceData element is turned into
 * per-channel coordinate lists, and the Settings CDATA is parsed into IniData. If the file does
 * not exist, both public fields keep their previous values, which are null on a new instance.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using System.Xml.Linq;

using IniParser.Model;
using IniParser;


namespace FenveZa.Scope
{
    public class ScopeFile
    {
        private string _path;
        /// <summary>
        /// One inner list per child element of TraceData that has element children of its own,
        /// holding that channel's points in document order.
        /// </summary>
        public List<List<ScopeCoordinate>> _scopeCoordinates;
        public IniData _settingsData;

        /// <summary>
        /// Leaves every field null until ReadXml is called with an existing file.
        /// </summary>
        public ScopeFile() { }

        public ScopeFile(string path)
        {
            _path = path;
            ReadXml(_path);
        }


        public void ReadXml(string path)
        {
            XElement element;
            List<XCData> cDataList;


            // A missing path is ignored without an exception, so callers must check the fields for
            // null.
            if (File.Exists(path))
            {
                _path = path;

                element = RawScopeDataFromDocument(path, out cDataList);
                _scopeCoordinates = ChannelDataFromTraceDataElement(element);
                _settingsData = ParseCData(cDataList);
            }
        }

        private bool ContainsProperty(dynamic dataObject, string propertyName)
        {
            // The cast works only for objects that implement IDictionary<string, object>, such as
            // ExpandoObject; any other object throws InvalidCastException.
            if (((IDictionary<string, object>)dataObject).ContainsKey(propertyName)) { return true; }
            return false;
        }

        private bool ElementHasName(dynamic dataElement, string name)
        {
            bool result = false;

            if (dataElement != null)
            {
                if (ContainsProperty(dataElement, "Name"))
                {
                    string dataName = dataElement.Name;

                    // The match ignores case, so an element named "scope" passes for "Scope"; a
                    // null element, or one with no or an empty Name, gives false.
                    if ((!String.IsNullOrEmpty(dataName)) && (name.Equals(dataName, StringComparison.OrdinalIgnoreCase)))
                    {
                        result = true;
                    }
                }
            }

            return result;
        }

        private bool ProcessCTScopeSettings(string settingsValue)
        {
            return true;
        }

        private bool ProcessCTScopeTraceData(dynamic traceData)
        {
            bool result = false;


            if (traceData.HasElements)
            {
                for (int i = 0; i < traceData.Elements.Count; i++)
                {
                    dynamic traceDataElement = traceData.Elements[i];

                    string traceDataName = traceDataElement.Name;

                    if (traceDataElement.HasAttributes)
                    {
                        if (traceDataElement.Attributes.Count == 2)
                        {
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Visits the children of a root named Scope. A Settings child whose text is rejected ends
        /// the loop, and each TraceData child overwrites the result, so the last one processed
        /// decides it.
        /// </summary>
        private bool ProcessCTScopeData(dynamic ctScopeData)
        {
            bool result = false;


            //  Is this a valid CTScopeData node?
            if (ctScopeData != null)
            {
                //  Process Scope node
                if (ElementHasName(ctScopeData, "Scope"))
                {
                    if (ctScopeData.HasElements)
                    {
                        for (int i = 0; i < ctScopeData.Elements.Count; i++)
                        {
                            dynamic scopeData = ctScopeData.Elements[i];

                            //  Process Settings element
                            if (ElementHasName(scopeData, "Settings"))
                            {
                                string data = (string)scopeData.Value;

                                if (ProcessCTScopeSettings(data))
                                {
                                }
                                else
                                {
                                    break;
                                }
                            }
                            else if (ElementHasName(scopeData, "TraceData"))
                            {
                                //  Process TraceData element
                                result = ProcessCTScopeTraceData(scopeData);
                            }
                        }
                    }
                }
            }

            return result;
        }


        /// <summary>
        /// The TraceData element comes back as the return value and the CDATA nodes through the out
        /// list, both gathered in one pass over DescendantNodes in document order.
        /// </summary>
        private XElement RawScopeDataFromDocument(string path, out List<XCData> cDataNodes)
        {
            XElement document = XElement.Load(path);

            dynamic dynamicDocument = XmlDynamic.Convert(document);

            ProcessCTScopeData(dynamicDocument);



            // An element named "null" stands for "no TraceData found";
            // ChannelDataFromTraceDataElement tests that name instead of a null reference.
            XElement traceData = new XElement("null");

            cDataNodes = new List<XCData>();

            foreach (XNode node in document.DescendantNodes())
            {
                if (node.NodeType == XmlNodeType.CDATA)
                {
                    cDataNodes.Add(node as XCData);
                }

                if (node.NodeType == XmlNodeType.Element)
                {
                    XElement element = (XElement)node;

                    // Comparing with a plain string matches only a TraceData element with no
                    // namespace, exactly cased; a later match replaces an earlier one.
                    if (element.Name == "TraceData")
                    {
                        traceData = element;
                    }
                }
            }

            return traceData;
        }



        private List<List<ScopeCoordinate>> ChannelDataFromTraceDataElement(XElement traceDataNode)
        {
            List<XNode> channelList = new List<XNode>();

            if (traceDataNode.Name != "null")
            {
                // Takes every child node of TraceData in order, whatever its node type.
                XNode subElementNode = traceDataNode.FirstNode;

                if (subElementNode != null)
                {
                    channelList.Add(subElementNode);
                    while (subElementNode.NextNode != null)
                    {
                        subElementNode = subElementNode.NextNode;
                        channelList.Add(subElementNode);
                    }
                }
            }

            // After filtering, each remaining node is a channel with at least one child element,
            // which GenerateCoordinateList relies on to read FirstNode.
            channelList = RemoveEmptyNodes(channelList);

            return GenerateCoordinateList(channelList);
        }

        private List<XNode> RemoveEmptyNodes(List<XNode> nodeList)
        {
            // Walks backwards so that removing an entry never shifts the indexes still to be
            // visited. Each node is cast to XElement, so a non-element child of TraceData throws
            // InvalidCastException.
            for (int i = nodeList.Count - 1; i >= 0; i--)
            {
                if (!((XElement)nodeList[i]).HasElements)
                {
                    nodeList.Remove(nodeList[i]);
                }
            }

            return nodeList;
        }

        private ScopeCoordinate CreateNewCoordinate(XElement currentNode)
        {
            // Reads the first attribute as X and the last as Y, so attribute order in the file
            // decides the axes. With a single attribute, both X and Y come from it. The numbers are
            // written with the decimal separator the TraceData element names in its decsep
            // attribute; it is swapped for "." and the values parsed invariantly, whatever the
            // current culture.
            string decSep = (string)currentNode.Parent.Parent.Attribute("decsep");
            // For example, with decsep="," the text "1,5" becomes "1.5" and parses to 1.5; without
            // the attribute, the text is parsed unchanged.
            Func<string, double> parse = text => double.Parse(String.IsNullOrEmpty(decSep) ? text : text.Replace(decSep, "."), CultureInfo.InvariantCulture);
            return new ScopeCoordinate(parse(currentNode.FirstAttribute.Value), parse(currentNode.LastAttribute.Value));
        }

        private List<List<ScopeCoordinate>> GenerateCoordinateList(List<XNode> channelList)
        {
            List<List<ScopeCoordinate>> scopeCoordinatesList = new List<List<ScopeCoordinate>>();

            foreach (XElement element in channelList)
            {
                List<ScopeCoordinate> coordinates = new List<ScopeCoordinate>();

                // Every child of a channel must be an element, since each node is cast to XElement
                // before its attributes are read.
                XElement coordinate = (XElement)element.FirstNode;

                coordinates.Add(CreateNewCoordinate(coordinate));
                while (coordinate.NextNode != null)
                {
                    coordinate = (XElement)coordinate.NextNode;
                    coordinates.Add(CreateNewCoordinate(coordinate));

                    // Runs after each append, so every new X is compared with the already adjusted
                    // previous point. For example, X values 0, 2, 2, 1 become 0, 2, 3, 4.
                    coordinates = HandleXDecrement(coordinates);
                }
                scopeCoordinatesList.Add(coordinates);
            }

            return scopeCoordinatesList;
        }

        /// <summary>
        /// Needs at least two points, which holds because it is only called after the second point
        /// is added.
        /// </summary>
        private List<ScopeCoordinate> HandleXDecrement(List<ScopeCoordinate> currentData)
        {
            //if the X value is not greater than the previous X value, it becomes the previous X value + 1.0
            if (currentData[currentData.Count - 1].X <= currentData[currentData.Count - 2].X)
            {
                // Writes X in place on the object stored in the list, so the adjusted value is
                // what the next comparison sees.
                currentData[currentData.Count - 1].X = currentData[currentData.Count - 2].X + 1.0;
            }

            return currentData;
        }

        private IniData ParseCData(List<XCData> cdataNodes)
        {
            // With no Settings CDATA, the text of a blank XCData is parsed instead, so no null
            // reaches the INI parser.
            XCData settingsNode = DetermineSettingsNode(cdataNodes);
            return ParseIniData(settingsNode.Value);
        }

        private XCData DetermineSettingsNode(List<XCData> cdataNodes)
        {
            XCData settingsNode = new XCData("");
            foreach (XCData node in cdataNodes)
            {
                // The last CDATA whose parent is named Settings wins; the name test is exact and
                // namespace-free.
                if (node.Parent.Name == "Settings")
                {
                    settingsNode = node;
                }
            }
            return settingsNode;
        }

        private IniData ParseIniData(string data)
        {
            IniData iniData = new IniData();
            FileIniDataParser fileIniData = new FileIniDataParser();
            using (var stringReader = new StringReader(data))
            {

                // Parses the whole CDATA text as INI sections and keys.
                iniData = fileIniData.Parser.Parse(data);
            }
            return iniData;
        }
    }
}

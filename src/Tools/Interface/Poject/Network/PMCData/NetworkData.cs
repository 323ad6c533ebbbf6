/*
 * Keeps a fieldbus network project as one XML document in memory and serves queries and edits on
 * it to the rest of the program, and through COM for the members not marked ComVisible(false).
 * LoadNetwork or NewNetwork has to run first: they set the document and the file path that
 * SaveNetwork writes back to, and the other members read or change that shared document through
 * XPath built from the TXT_ name constants. Node parameters use one of three keys: the position
 * among all Node elements in document order (the count index), the nodeId attribute (internal ID),
 * or the deviceNodeID attribute (device number). Each node holds network variables, user indices,
 * a COB-ID list and a Mapping element with PDO mapping objects, communication parameters and
 * references to PDOs of other nodes. Edit methods set a modified flag that a successful save or
 * NewNetwork clears, and most methods catch failures and return a default such as "", -1, 0 or
 * null instead of throwing.
 */
using System;
using System.Collections;
using System.Xml;
using Jalvolio.PowerMap.SettingsLib;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace Jalvolio.PowerMap.PMCData
{
    /// <summary>
    /// AutoDual generates a COM class interface from the public members, and the fixed Guid gives
    /// the COM class a fixed identity; members marked ComVisible(false) are left out of what COM
    /// clients see, so only the unmarked public methods are reachable through COM.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
	[Guid("D72F2D6C-4B86-4ed1-B61E-98CDDF8826D8")]
    public class NetworkData : IPowerMapProj
    {
        #region Constants

        /// <summary>
        /// The single in-memory network document that every query and edit works on. It is null
        /// until LoadNetwork or NewNetwork runs and again after DeleteNetwork; methods that reach
        /// it without a null check either catch the resulting exception and return their default or
        /// let it reach the caller.
        /// </summary>
        private XmlDocument pmcXmlDoc;
        /// <summary>
        /// Path the document was loaded from or created at, and the path SaveNetwork writes to;
        /// SetNetworkName changes it when it moves the project file, and GetDeviceConfigFile
        /// derives the per-network folder from its directory.
        /// </summary>
        private string sFileName;
        /// <summary>
        /// Dirty flag: set by most edit methods once their change is made, cleared by a successful
        /// SaveNetwork and by NewNetwork, and set again when a save fails. It starts false, and
        /// LoadNetwork changes it only through the save it makes before switching files.
        /// </summary>
        private bool bIsNetworkModified;

        private string TXT_ID = "nodeId";
	    private string TXT_MASTER = "master";
        private string TXT_VISIBLE = "visible";
		private string TXT_LEVEL = "level";

        /// <summary>
        /// A node's device file comes from DCF_FILE when that attribute is non-empty, otherwise
        /// from EDS_FILE; see GetDeviceConfigFile and GetNodeConfigFile.
        /// </summary>
        private string TXT_EDS_FILE = "EDS_FILE";
        private string TXT_DCF_FILE = "DCF_FILE";
        private string TXT_NAME	 = "name";
        private string TXT_PARENT = "parent";

        private string TXT_USER_INDIZES = "UserIndizes";
        private string TXT_INDEX = "Index";
        private string TXT_VALUE = "value";
    
        private string TXT_NODE = "Node";

        /// <summary>
        /// NetworkVar elements are direct children of a Node; the attributes below are written
        /// together by SetNetworkVar in the order of its strValues array.
        /// </summary>
        private string TXT_NETWORK_VAR     = "NetworkVar";
        private string TXT_NETWORK_ID      = "networkID";
        private string TXT_ADRESS   = "adress";
        private string TXT_DTYPE    = "fielbusDType";
        private string TXT_INPUT    = "input";
        private string TXT_START_INDEX    = "startIndex";
        private string TXT_ACCESSTYPE    = "accessType";

		/// <summary>
		/// Element created by NewNetwork under the PMCData root; network-wide attributes such as
		/// name, type, baudrate, networkID and PIV_FILE sit on it, and the description and
		/// Synchronization elements sit under it.
		/// </summary>
		private string TXT_NETWORK_DATA = "PMNetworkData";

		/// <summary>
		/// Both description constants share one text: for a node it is an attribute set by
		/// AppendNode, for the network it is a child element of PMNetworkData, so queries tell them
		/// apart by axis, not by name.
		/// </summary>
		private string TXT_DEVICE_DESCRIPTION	= "description";
		/// <summary>
		/// The device number, separate from the internal nodeId; AppendNode starts it at -1 and
		/// ChangeNodeNumber sets it.
		/// </summary>
		private string TXT_DEVICE_NUMBER		= "deviceNodeID";
		
        private string TXT_NETWORK_DESCRIPTION	= "description";
        private string TXT_NETWORK_SYNCHRONIZATION = "Synchronization";
		private string TXT_SYNC_PERIOD			= "cyclePeriode";
        private string TXT_SYNC_WINDOW			= "WindowLength";
        private string TXT_SYNC_MANAGER			= "Manager";
        private string TXT_BAUDRATE				= "baudrate";

        /// <summary>
        /// Each Node may own one Mapping element; SetPDOMapObject and SetPDOComParameter create it
        /// on demand and RemoveMapping deletes it with all its contents.
        /// </summary>
        private string TXT_MAPPING			= "Mapping";
        private string TXT_MAPPING_OBJECT	= "MappingObject";
        private string TXT_TXPDO			= "TxPDO";
		private string TXT_RXPDO			= "RxPDO";
        private string TXT_ODINDEX			= "odIndex";

		/// <summary>
		/// CommunicationParameter elements sit directly in Mapping and carry odIndex, COBID,
		/// TransmissionType, InhibitTime and eventTimer attributes, written by SetPDOComParameter.
		/// </summary>
		private string TXT_COM_PARAMETER	= "CommunicationParameter";
        /// <summary>
        /// COBID serves as an attribute name on CommunicationParameter and as an element name
        /// inside COB_ID_List; GetCOBIds and SetCOBIds use the element form.
        /// </summary>
        private string TXT_COBID			= "COBID";
        private string TXT_TRANS_TYPE		= "TransmissionType";
        private string TXT_INHIBIT_TIME		= "InhibitTime";
        private string TXT_EVENT_TIME		= "eventTimer";
		
        private string TXT_IO_ODINDEX		= "IO_odIndex";
        private string TXT_IO_NAME			= "IO_Name";
        private string TXT_IO_ACCESS		= "IO_Access";
        private string TXT_IO_DATATYPE		= "IO_DataType";
		
        /// <summary>
        /// A reference element links a PDO of this node to a PDO of another node: PDOComIndex is
        /// this node's communication index, refInternalID the other node's nodeId and
        /// refMainPDOIndex the other node's mapping index.
        /// </summary>
        private string TXT_RXPDO_REF		= "RxPDOref";
		private string TXT_TXPDO_REF		= "TxPDOref";
		private string TXT_REF_INTERNAL_ID	= "refInternalID";
		private string TXT_REF_PDO_INDEX	= "refMainPDOIndex";
        private string TXT_PDO_COMID		= "PDOComIndex";

        private string TXT_COB_ID_LIST = "COB_ID_List";

        #endregion

        #region Constructor

		/// <summary>
		/// Starts with no document; LoadNetwork or NewNetwork has to be called before the query and
		/// edit methods have anything to work on.
		/// </summary>
		public NetworkData()
		{
			pmcXmlDoc = null;
            sFileName = "";
		}

        #endregion
		
		#region Interface methods

        /// <summary>
        /// Opens a network file, returning "" on success or the exception message on failure, so
        /// callers test for an empty string.
        /// </summary>
        public string LoadNetwork(string fileName)
        {
            // A document already open is first saved to its own path, because sFileName is
            // overwritten right after; the result of that save is not checked.
            if (pmcXmlDoc != null)
            {
                SaveNetwork();
                pmcXmlDoc = null;
            }   
            sFileName = fileName;

            // On a load failure the field keeps this new empty document and sFileName keeps the
            // new path, so later queries see an empty network rather than the previous one.
            pmcXmlDoc = new XmlDocument();

            try
            {
                pmcXmlDoc.Load(sFileName);
            }
            catch (System.Exception e)
            {
                Trace.WriteLine(e.Message);
                return e.Message;
            }

            return "";
        }

        /// <summary>
        /// Counts every Node element anywhere in the document, which is also the exclusive upper
        /// bound for the count index used by GetNodeAttribute and the by-count getters; returns 0
        /// when no document is open.
        /// </summary>
        public int GetNodeCount()
        {
            if (pmcXmlDoc != null)
            {
                string strXPath = "//Node";
                XmlNodeList aNodes = pmcXmlDoc.SelectNodes(strXPath);
                return aNodes.Count;
            }
            return 0;
        }

        /// <summary>
        /// Reads the type attribute written by NewNetwork and falls back to "EtherCAT" when the
        /// document has no PMNetworkData element.
        /// </summary>
        public string GetNetworkType()
        {
            string strXPath = "//" + TXT_NETWORK_DATA;

            XmlNode aNetworkNode = pmcXmlDoc.SelectSingleNode(strXPath);
            if (aNetworkNode != null)
                return aNetworkNode.Attributes["type"].Value;

            return "EtherCAT";
        }

        /// <summary>
        /// Returns a node's device file, preferring DCF_FILE over EDS_FILE. With absPath the stored
        /// name is placed in a folder named after the network between dollar signs, next to the
        /// project file: for a project in dir with network name Line and file Drive.dcf the result
        /// is dir/$Line$/Drive.dcf. Any exception yields its message instead of a path.
        /// </summary>
        public string GetDeviceConfigFile(int indexCount, bool absPath)
        {
            string name = "";
            try
            {
                name = GetNodeAttribute(TXT_DCF_FILE, indexCount);

                // GetNodeAttribute returns "" both for a missing attribute and for a bad index, so
                // an out-of-range index yields "" here, or only the folder part when absPath is
                // set.
                if (name=="")
                {
                    name = GetNodeAttribute(TXT_EDS_FILE, indexCount); // if no DCF take EDS
                }

                if (absPath)
                {
                    System.IO.FileInfo aInfo = new System.IO.FileInfo(sFileName);
                    return aInfo.DirectoryName + System.IO.Path.DirectorySeparatorChar + "$" + this.GetNetworkName() + "$" + System.IO.Path.DirectorySeparatorChar + name;
                }
            }
            catch (System.Exception Exp)
            {
				return Exp.Message;
            }
            return name;
        }

        /// <summary>
        /// Parses the master attribute, which UpdateMasterAttribute writes as bool.ToString() text,
        /// True or False. A missing attribute reaches Convert.ToBoolean as "", which throws and is
        /// reported as false.
        /// </summary>
        [ComVisible(true)]
        public bool IsMaster(int countIndex)
        {
            bool master = false;
            try
            {
                master = Convert.ToBoolean(GetNodeAttribute(TXT_MASTER, countIndex));
            }
            catch (System.Exception)
            {
                return false;
            }
            return master;
        }

        [ComVisible(true)]
        public int GetNodeID(int countIndex)
        {
            return GetNodeNumber(countIndex);
        }

        [ComVisible(true)]
        public int GetNetworkID()
        {
            string strXPath = "//" + TXT_NETWORK_DATA;
            try
            {
                return Convert.ToInt32((pmcXmlDoc.SelectSingleNode(strXPath).Attributes[TXT_NETWORK_ID]).Value);
            }
            catch
            {
                return 0;
            }            
        }

        [ComVisible(true)]
        public string GetNodeNameByNodeID(int nodeID)
        {
            try
            {
                if (pmcXmlDoc != null)
                {
                    string strXPath = "//" + TXT_NODE + "[@" + TXT_DEVICE_NUMBER + "='" + nodeID + "']";
                    return (pmcXmlDoc.SelectSingleNode(strXPath).Attributes[TXT_NAME]).Value;
                }
            }
            catch
            {
                return "";
            }
            return "";
        }

        [ComVisible(true)]
        public string GetNodeNameByCount(int indexCount)
        {
            return GetNodeAttribute(TXT_NAME, indexCount);
        }

        /// <summary>
        /// Writes the document to sFileName and keeps the dirty flag in step: false after success,
        /// true after any failure, including having no open document.
        /// </summary>
        [ComVisible(false)]
        public bool SaveNetwork()
        {
            try
            {
                 pmcXmlDoc.Save(sFileName);
                 Trace.WriteLine("PMNetwork: SaveNetwork: Modefied = false -----------------");
            }
            catch
            {
                bIsNetworkModified = true;
                return false;
            }
            bIsNetworkModified = false;
            return true;
        }

        [ComVisible(false)]
        public string NewNetwork(string fName, string sTyp)
        {
            sFileName = fName;
            string name = System.IO.Path.GetFileNameWithoutExtension(sFileName);

            // The old document is dropped without saving, unlike in LoadNetwork.
            if (pmcXmlDoc != null)
                pmcXmlDoc = null;

            pmcXmlDoc = new XmlDocument();

            try
            {
                XmlNode aTopNode = pmcXmlDoc.CreateElement("PMCData");

                XmlNode aNode = pmcXmlDoc.CreateElement(TXT_NETWORK_DATA);

                XmlAttribute aAttributes = pmcXmlDoc.CreateAttribute("version");
                aAttributes.Value = "1";
                aNode.Attributes.Append(aAttributes);

                aAttributes = pmcXmlDoc.CreateAttribute(TXT_NAME);
                aAttributes.Value = name;
                aNode.Attributes.Append(aAttributes);
                
                aAttributes = pmcXmlDoc.CreateAttribute("type");
                aAttributes.Value = sTyp;
                aNode.Attributes.Append(aAttributes);
               
                aAttributes = pmcXmlDoc.CreateAttribute(TXT_BAUDRATE);
                aAttributes.Value = "125";
                aNode.Attributes.Append(aAttributes);

                aAttributes = pmcXmlDoc.CreateAttribute(TXT_NETWORK_ID);
                aAttributes.Value = "-1";
                aNode.Attributes.Append(aAttributes);

                aNode.AppendChild(pmcXmlDoc.CreateElement(TXT_NETWORK_DESCRIPTION));

                // The three Synchronization attributes are created empty so that
                // GetSynchronization and SetSynchronization can index them directly instead of
                // adding them.
                XmlNode aSyncNode = pmcXmlDoc.CreateElement(TXT_NETWORK_SYNCHRONIZATION);
                aSyncNode.Attributes.Append(pmcXmlDoc.CreateAttribute(TXT_SYNC_MANAGER));
                aSyncNode.Attributes.Append(pmcXmlDoc.CreateAttribute(TXT_SYNC_PERIOD));
                aSyncNode.Attributes.Append(pmcXmlDoc.CreateAttribute(TXT_SYNC_WINDOW));
                aNode.AppendChild(aSyncNode);

                // AppendNode adds each new Node under the first CNodeCollection, so this container
                // has to exist in a network file for nodes to be added.
                XmlNode aChild = pmcXmlDoc.CreateElement("CNodeCollection");
                aNode.AppendChild(aChild);

                aTopNode.AppendChild(aNode);
                pmcXmlDoc.AppendChild(aTopNode);

                pmcXmlDoc.Save(sFileName);
            }
            catch (System.Exception e)
            {
                Trace.WriteLine(e.Message);
                return e.Message;
            }
            bIsNetworkModified = false;
            return "";
        }

        [ComVisible(false)]
        public string GetNetworkName()
        {
            try
            {
                string strXPath = "//" + TXT_NETWORK_DATA;
                return (pmcXmlDoc.SelectSingleNode(strXPath).Attributes[TXT_NAME]).Value;
            }
            catch
            {
                return "";
            }
        }

        [ComVisible(false)]
        public string GetPIVFile()
        {
            string strXPath = "//" + TXT_NETWORK_DATA;
            try
            {
                return (pmcXmlDoc.SelectSingleNode(strXPath).Attributes["PIV_FILE"]).Value;
            }
            catch (System.Exception ex)
            {
                return ex.Message;
            }
        }

        [ComVisible(false)]
        public string SetNetworkName(string name, bool isOpenPCS)
        {
            string strXPath = "//" + TXT_NETWORK_DATA;
            XmlNode networkNode = null;
            string newPath = null;
            try
            {
                string oldPath = sFileName;
                networkNode = pmcXmlDoc.SelectSingleNode(strXPath);
                System.IO.FileInfo aInfo = new System.IO.FileInfo(sFileName);
                // The new path keeps the directory and extension and swaps only the base name:
                // dir/Old.xml renamed to New gives dir/New.xml.
                newPath = aInfo.Directory + System.IO.Path.DirectorySeparatorChar.ToString() + name + aInfo.Extension;

                networkNode.Attributes[TXT_NAME].Value = name;
                if (!newPath.Equals(oldPath) & isOpenPCS)
                {
                    // The document, already carrying the new name attribute, is saved at the old
                    // path before the file is moved, so the moved file contains it.
                    pmcXmlDoc.Save(sFileName);
                    System.IO.FileInfo aOldFileInfo = new System.IO.FileInfo(oldPath);
                    // Companion folder next to the project file: its base name between dollar
                    // signs, for example dir/$Old$ for dir/Old.xml.
                    string oldDir = aOldFileInfo.DirectoryName + System.IO.Path.DirectorySeparatorChar + "$" + aOldFileInfo.Name.Replace(aOldFileInfo.Extension,"") + "$" ;
                    aOldFileInfo.MoveTo(newPath);
                    // FileInfo.MoveTo updates the instance to the destination, so this yields the
                    // folder name for the new base name, for example dir/$New$.
                    string newDir = aOldFileInfo.DirectoryName + System.IO.Path.DirectorySeparatorChar + "$" + aOldFileInfo.Name.Replace(aOldFileInfo.Extension,"") + "$" ;
                    System.IO.DirectoryInfo aOldDirInfo = new System.IO.DirectoryInfo(oldDir);
                    aOldDirInfo.MoveTo(newDir);

                    sFileName = newPath;
                    // Reloads from the moved file so the following DCF path rewrite acts on that
                    // copy; those rewrites are marked as modified but not saved here.
                    pmcXmlDoc = new XmlDocument();
                    pmcXmlDoc.Load(sFileName);
                    strXPath = "//Node";
                    XmlNodeList aNodes = pmcXmlDoc.SelectNodes(strXPath);
                    for (int nodeCount = 0; nodeCount < aNodes.Count; nodeCount++)
                    {
                        networkNode = aNodes[nodeCount];
                        if (networkNode.Attributes[TXT_DCF_FILE] == null || networkNode.Attributes[TXT_DCF_FILE].Value == "")
                            continue;
                        string oldDCFPath = networkNode.Attributes[TXT_DCF_FILE].Value;
                        // Substring(pos) keeps the last separator together with the file name;
                        // when the path has no separator, LastIndexOf returns -1 and Math.Max
                        // makes it 0, so the whole value is kept.
                        int pos = Math.Max(0, oldDCFPath.LastIndexOf(System.IO.Path.DirectorySeparatorChar));
                        networkNode.Attributes[TXT_DCF_FILE].Value = newDir + System.IO.Path.DirectorySeparatorChar + oldDCFPath.Substring(pos);
                    }
                }
                // Set after every successful rename, moved or not, because at least the name
                // attribute changed.
                this.bIsNetworkModified = true;
            }
            catch (System.Exception e)
            {
                return e.Message;
            }
            return sFileName;
        }

        [ComVisible(false)]
        public void SetNetworkID(int networkID)
        {
            string strXPath = "//" + TXT_NETWORK_DATA;
            try
            {
                XmlNode aNetworkNode = pmcXmlDoc.SelectSingleNode(strXPath);

                if(aNetworkNode.Attributes[TXT_NETWORK_DATA] != null)
                    aNetworkNode.Attributes[TXT_NETWORK_ID].Value = networkID + "";
                else
                {
                    XmlAttribute aAttributes = pmcXmlDoc.CreateAttribute(TXT_NETWORK_ID);
                    aAttributes.Value = networkID + "";
                    aNetworkNode.Attributes.Append(aAttributes);
                }
                this.bIsNetworkModified = true;

            }
            catch
            {
            }
        }

        [ComVisible(false)]
        public int GetNodeIndex(int indexCount)
        {
            return Convert.ToInt32(GetNodeAttribute(TXT_ID, indexCount));
        }
        [ComVisible(false)]
        public int GetNodeLevel(int indexCount)
        {
			return Convert.ToInt32(GetNodeAttribute(TXT_LEVEL, indexCount));
        }	

        [ComVisible(false)]
        public int GetNodeNumber(int indexCount)
        {
            int nodeNumber = -1; 
            try
            {
                nodeNumber = Convert.ToInt32(GetNodeAttribute(TXT_DEVICE_NUMBER, indexCount));        
            }
            catch (System.Exception)
            {
                return -1;
            }
            return nodeNumber;
        }

        [ComVisible(false)]
        public string GetNodeDescription(int indexCount)
        {
            string nodeDescription = "";
            try
            {
                nodeDescription =  GetNodeAttribute(TXT_DEVICE_DESCRIPTION, indexCount);        
             }
            catch (System.Exception)
            {
                return "";
            }
            return nodeDescription;
        }

        [ComVisible(false)]
        public string GetNodeConfigFile(int indexCount)
        {
            string name = "";

            try
            {
                name = GetNodeAttribute(TXT_DCF_FILE, indexCount);

                if (name=="")
                {
                    name = GetNodeAttribute(TXT_EDS_FILE, indexCount); // if no DCF take EDS
                }
            }
            catch (System.Exception)
            {
                return "";
            }
            return name;
        }

        [ComVisible(false)]
        public bool NodeHasParent(int indexCount)
        {
			if (GetNodeAttribute(TXT_PARENT, indexCount) != "-1")
				return true;
			return false;
        }

        [ComVisible(false)]
        public string GetBaudrate()
        {
            string strXPath = "//" + TXT_NETWORK_DATA;
            string baudRate = null;
            try
            {
                baudRate = (pmcXmlDoc.SelectSingleNode(strXPath).Attributes[TXT_BAUDRATE]).Value;
            }
            catch
            {
            }
            return baudRate;
        }

        [ComVisible(false)]
        public string[] GetSynchronization()
        {
            string[] values = { "", "", ""};
            try
            {
                XmlNode aNode = pmcXmlDoc.SelectSingleNode("//" + TXT_NETWORK_DATA + "/" + TXT_NETWORK_SYNCHRONIZATION);
                values[0] = aNode.Attributes[TXT_SYNC_MANAGER].Value;
                values[1] = aNode.Attributes[TXT_SYNC_PERIOD].Value;
                values[2] = aNode.Attributes[TXT_SYNC_WINDOW].Value;
           }
            catch
            {
            }
            return values;
        }

        [ComVisible(false)]
        public string GetNetworkDescription()
        {
            string description = "";
            try
            {
                description = pmcXmlDoc.SelectSingleNode("//" + TXT_NETWORK_DESCRIPTION).InnerText;
            }
            catch
            {
            }
            return description;
        }

        [ComVisible(false)]
        public int GetUserDefIndexCount(int nodeID)
        {
            try
            {
                string strXPath = "//" + TXT_NODE + "[@" + TXT_ID + "='" + nodeID + "']/" + TXT_USER_INDIZES + "/*";
                XmlNodeList aNodeList = pmcXmlDoc.SelectNodes(strXPath);
                return aNodeList.Count;
            }
            catch
            {
                return -1;
            }
        }

        [ComVisible(false)]
        public string GetUserDefIndex(int nCount, int nodeID)
        {
            try
            {
                string strXPath = "//" + TXT_NODE + "[@" + TXT_ID + "='" + nodeID + "']/" + TXT_USER_INDIZES + "/*";
                XmlNodeList aNodeList = pmcXmlDoc.SelectNodes(strXPath);
                return ((aNodeList[nCount].Attributes[TXT_VALUE]).Value);
            }
            catch
            {
                return "";
            }
        }

        [ComVisible(false)]
        public ArrayList GetPDOMapMainIndices(int internalID, bool bForPDO)
        {
            try
            {
                string strXPath = "//" + TXT_NODE + "[@" + TXT_ID + "='" + internalID + "']//" + TXT_TXPDO;
                if (bForPDO)
                    strXPath = "//" + TXT_NODE + "[@" + TXT_ID + "='" + internalID + "']//" + TXT_RXPDO;

                XmlNodeList aNodeList = pmcXmlDoc.SelectNodes(strXPath);

                ArrayList ODIndexList = new ArrayList();

                for (int nodeCount = 0; nodeCount < aNodeList.Count; nodeCount++)
                {
                    if(aNodeList[nodeCount].Attributes[TXT_ODINDEX] != null)
                        ODIndexList.Add((aNodeList[nodeCount].Attributes[TXT_ODINDEX]).Value);
                }
                return ODIndexList;
            }
            catch
            {
                return null;
            }
        }

        [ComVisible(false)]
        public ArrayList GetPDOMapSubIndices(int internalID, string sTxPDO, bool bForPDO)
        {
            try
            {
                string strXPath = "//" + TXT_NODE + "[@" + TXT_ID + "='" + internalID + "']//" + TXT_TXPDO + "[@" + TXT_ODINDEX + "='" + sTxPDO + "']" + "/" + TXT_MAPPING_OBJECT;
                if (bForPDO)
                    strXPath = "//" + TXT_NODE + "[@" + TXT_ID + "='" + internalID + "']//" + TXT_RXPDO + "[@" + TXT_ODINDEX + "='" + sTxPDO + "']" + "/" + TXT_MAPPING_OBJECT;
                
                XmlNodeList aNodeList = pmcXmlDoc.SelectNodes(strXPath);

                ArrayList ODIndexList = new ArrayList();

                for (int nodeCount = 0; nodeCount < aNodeList.Count; nodeCount++)
                    ODIndexList.Add((aNodeList[nodeCount].Attributes[TXT_ODINDEX]).Value);

                return ODIndexList;
            }
            catch
            {
                return null;
            }
        }
       
        [ComVisible(false)]
        public string GetPDOMapParameter(int internalID, string sMappingIndex, string sAttribute)
        {
            try
            {
                string strXPath = "//" + TXT_NODE + "[@" + TXT_ID + "='" + internalID + "']//" + TXT_MAPPING_OBJECT + "[@" + TXT_ODINDEX + "='" + sMappingIndex + "']";
                return (pmcXmlDoc.SelectSingleNode(strXPath).Attributes[sAttribute].Value);

            }
            catch
            {
                return "";
            }
        }

        [ComVisible(false)]
        public string GetPDOComParameter(int internalID, string sODIndex, string sName)
        {
            try
            {
                string strXPath = "//" + TXT_NODE + "[@" + TXT_ID + "='" + internalID + "']//" + TXT_COM_PARAMETER + "[@" + TXT_ODINDEX + "='" + sODIndex + "']";
                return (pmcXmlDoc.SelectSingleNode(strXPath).Attributes[sName].Value);
            }
            catch
            {
                return "";
            }
        }

        [ComVisible(false)]
        public string[] GetTxPDOComParameterIndices(int internalID)
        {
            try
            {
                string[] IndexParameter = null;
                string strXPath = "//" + TXT_NODE + "[@" + TXT_ID + "='" + internalID + "']//" + TXT_COM_PARAMETER + "[substring(@" + TXT_ODINDEX + ",1,2) = '18']";
                
                XmlNodeList aNodeList = pmcXmlDoc.SelectNodes(strXPath);

                strXPath = "//" + TXT_NODE + "[@" + TXT_ID + "='" + internalID + "']//" + TXT_COM_PARAMETER + "[substring(@" + TXT_ODINDEX + ",1,2) = '19']";

                XmlNodeList aNodeList2 = pmcXmlDoc.SelectNodes(strXPath);

                // Sized for both groups; the second loop writes at an offset of the first group's
                // count so the two groups do not overlap.
                IndexParameter = new string[aNodeList.Count+ aNodeList2.Count];

                for (int nodeCount = 0; nodeCount < aNodeList.Count; nodeCount++)
                {
                    if(aNodeList[nodeCount].Attributes[TXT_ODINDEX] != null)
                        IndexParameter[nodeCount] = (aNodeList[nodeCount].Attributes[TXT_ODINDEX]).Value;
                }

                for (int nodeCount = 0; nodeCount < aNodeList2.Count; nodeCount++)
                {
                    if(aNodeList2[nodeCount].Attributes[TXT_ODINDEX] != null)
                        IndexParameter[aNodeList.Count + nodeCount] = (aNodeList2[nodeCount].Attributes[TXT_ODINDEX]).Value;
                }

                return IndexParameter;
            }
            catch
            {
                return null;
            }
        }

        [ComVisible(false)]
        public string[] GetRxPDOComParameterIndices(int internalID)
        {
            try
            {
                string[] IndexParameter = null;
                string strXPath = "//" + TXT_NODE + "[@" + TXT_ID + "='" + internalID + "']//" + TXT_COM_PARAMETER + "[substring(@" + TXT_ODINDEX + ",1,2) = '14']";
                
                XmlNodeList aNodeList = pmcXmlDoc.SelectNodes(strXPath);

                strXPath = "//" + TXT_NODE + "[@" + TXT_ID + "='" + internalID + "']//" + TXT_COM_PARAMETER + "[substring(@" + TXT_ODINDEX + ",1,2) = '15']";

                XmlNodeList aNodeList2 = pmcXmlDoc.SelectNodes(strXPath);

                IndexParameter = new string[aNodeList.Count+ aNodeList2.Count];

                for (int nodeCount = 0; nodeCount < aNodeList.Count; nodeCount++)
                {
                    if(aNodeList[nodeCount].Attributes[TXT_ODINDEX] != null)
                        IndexParameter[nodeCount] = (aNodeList[nodeCount].Attributes[TXT_ODINDEX]).Value;
                }

                for (int nodeCount = 0; nodeCount < aNodeList2.Count; nodeCount++)
                {
                    if(aNodeList2[nodeCount].Attributes[TXT_ODINDEX] != null)
                        IndexParameter[aNodeList.Count + nodeCount] = (aNodeList2[nodeCount].Attributes[TXT_ODINDEX]).Value;
                }

                return IndexParameter;
            }
            catch
            {
                return null;
            }
        }

        [ComVisible(false)]
        public int GetDeviceIDByInternalID(int internalID)
        {
            try
            {
                string strXPath = "//" + TXT_NODE + "[@" + TXT_ID + "='" + internalID + "']";
                return Convert.ToInt32((pmcXmlDoc.SelectSingleNode(strXPath).Attributes[TXT_DEVICE_NUMBER]).Value);
            }
            catch
            {
                return -1;
            }
        }

        [ComVisible(false)]
        public int GetInternalIDByDeviceID(int deviceID)
        {
            try
            {
                string strXPath = "//" + TXT_NODE + "[@" + TXT_DEVICE_NUMBER + "='" + deviceID + "']";
                return Convert.ToInt32((pmcXmlDoc.SelectSingleNode(strXPath).Attributes[TXT_ID]).Value);
            }
            catch
            {
                return -1;
            }
        }

        [ComVisible(false)]
        public bool ExistConTxPDOToRxPDO(int ownInternalID, string rPDOComIndex)
        {
            try
            {
                string strXPath = "//" + TXT_NODE + "[@" + TXT_ID + "='" + ownInternalID + "']//" + TXT_RXPDO_REF + "[@" + TXT_PDO_COMID + "='" + rPDOComIndex + "']";
                XmlNode aNode = pmcXmlDoc.SelectSingleNode(strXPath);
                if (aNode != null)
                    return true;
            }
            catch
            {
                return false;
            }

            return false;
        }

        public bool ExistConRxPDOToTxPDO(int ownInternalID, string tPDOComIndex)
        {
            try
            {
                string strXPath = "//" + TXT_NODE + "[@" + TXT_ID + "='" + ownInternalID + "']//" + TXT_TXPDO_REF + "[@" + TXT_PDO_COMID + "='" + tPDOComIndex + "']";
                XmlNode aNode = pmcXmlDoc.SelectSingleNode(strXPath);
                if (aNode != null)
                    return true;
            }
            catch
            {
                return false;
            }
            return false;
        }

        [ComVisible(false)]
        public int ExistTxPDOCOBIdInNetwork(string sCobId)
        {
            try
            {
                int count = 0;
                string strXPath = "//" + TXT_COM_PARAMETER + "[@" + TXT_COBID + "='" + sCobId + "']";
                XmlNodeList aNodeList = pmcXmlDoc.SelectNodes(strXPath);

                if (aNodeList.Count > 1)
                {
                    foreach (XmlNode aNode in aNodeList)
                    {
                        // In the multi-match branch an element without odIndex throws, and the
                        // method returns 0.
                        string id = aNode.Attributes[TXT_ODINDEX].Value;
                        if (id.StartsWith("18") || id.StartsWith("19"))
                            count++;
                    }
                }
                else
                    count = aNodeList.Count;

                return count;

            }
            catch
            {
                return 0;
            }
        }

        [ComVisible(false)]
        public int GetInternalIdFromUniqueCOBId(string cobId)
        {
            try
            {
                string strXPath = "//" + TXT_COM_PARAMETER + "[@" + TXT_COBID + "='" + cobId + "']";
                return Convert.ToInt32(pmcXmlDoc.SelectSingleNode(strXPath).ParentNode.ParentNode.Attributes[TXT_ID].Value);
            }
            catch
            {
                return 0;
            }
        }

        [ComVisible(false)]
        public int GetConInternalNodeIdByPDO(int ownInternalID, string rPDOComIndex, bool rxPDO_ref)
        {
            try
            {
                string strXPath = "//" + TXT_NODE + "[@" + TXT_ID + "='" + ownInternalID + "']//" + TXT_RXPDO_REF + "[@" + TXT_PDO_COMID + "='" + rPDOComIndex + "']";
                if (rxPDO_ref)
                    strXPath = "//" + TXT_NODE + "[@" + TXT_ID + "='" + ownInternalID + "']//" + TXT_TXPDO_REF + "[@" + TXT_PDO_COMID + "='" + rPDOComIndex + "']";

                return Convert.ToInt32((pmcXmlDoc.SelectSingleNode(strXPath).Attributes[TXT_REF_INTERNAL_ID]).Value);
            }
            catch
            {
                return -1;
            }
        }

        [ComVisible(false)]
        public string GetConPDOMapIndexByPDO(int ownInternalID, string rPDOComIndex, bool rxPDO_ref)
        {
            try
            {
                string strXPath = "//" + TXT_NODE + "[@" + TXT_ID + "='" + ownInternalID + "']//" + TXT_RXPDO_REF + "[@" + TXT_PDO_COMID + "='" + rPDOComIndex + "']";
                if (rxPDO_ref)
                    strXPath = "//" + TXT_NODE + "[@" + TXT_ID + "='" + ownInternalID + "']//" + TXT_TXPDO_REF + "[@" + TXT_PDO_COMID + "='" + rPDOComIndex + "']";

                return (pmcXmlDoc.SelectSingleNode(strXPath).Attributes[TXT_REF_PDO_INDEX].Value);
            }
            catch
            {
                return "";
            }
        }

        [ComVisible(false)]
        public ArrayList GetCOBIds(int internalIndex)
        {
            string COBId = "";
            string index = "";
            string name = "";
            ArrayList aList = new ArrayList();
            string strXPath = "//" + TXT_NODE + "[@" + TXT_ID + "='" + internalIndex + "']//" +TXT_COBID;
            foreach (XmlNode aNode in pmcXmlDoc.SelectNodes(strXPath))
            {
                COBId = aNode.Attributes[TXT_VALUE].Value;
                index = aNode.Attributes[TXT_INDEX].Value;
                if (aNode.Attributes[TXT_NAME] != null)
                    name = aNode.Attributes[TXT_NAME].Value;
                string[] cobData = { COBId, index, name };
                aList.Add(cobData);
            }
            return aList;
        }


        /// <summary>
        /// Finds the I/O on another node that is connected to the named I/O of this node and
        /// returns [IO_Name, IO_odIndex] of that counterpart, or null when any step fails. The link
        /// is found in reverse: the other node holds a reference whose refMainPDOIndex and
        /// refInternalID point at this node's PDO.
        /// </summary>
        public ArrayList GetMappedIOInformation(int ownInternalID, string referenceIOName)
        {
            try
            {
                ArrayList retVal = new ArrayList();
                string strXPath = "//" + TXT_NODE + "[@" + TXT_ID + "='" + ownInternalID + "']//" + TXT_MAPPING_OBJECT
                                          + "[@" + TXT_IO_NAME + "='" + referenceIOName + "']";

                XmlNode aNode = pmcXmlDoc.SelectSingleNode(strXPath);
                // Mapping index of the PDO that owns the named MappingObject; the reference on the
                // other side records it as refMainPDOIndex.
                string referencedMapIndex = aNode.ParentNode.Attributes[TXT_ODINDEX].Value;
                strXPath = "//" + TXT_TXPDO_REF + "[@" + TXT_REF_PDO_INDEX + "='" + referencedMapIndex + "' and @"
                                          + TXT_REF_INTERNAL_ID + "='" + ownInternalID + "']";
                // A mapping object in a TxPDO is matched with an RxPDOref on the other node, and
                // the counterpart is read from that node's RxPDO; otherwise TxPDOref and TxPDO are
                // used.
                string typePDO = TXT_TXPDO;
                if (aNode.ParentNode.Name.Equals(TXT_TXPDO))
                {
                    strXPath = "//" + TXT_RXPDO_REF + "[@" + TXT_REF_PDO_INDEX + "='" + referencedMapIndex + "' and @"
                                              + TXT_REF_INTERNAL_ID + "='" + ownInternalID + "']";
                    typePDO = TXT_RXPDO;
                }

                XmlNode tmpNode = pmcXmlDoc.SelectSingleNode(strXPath);
                string foreignComIndex = tmpNode.Attributes[TXT_PDO_COMID].Value;
                XmlNode inConNode = tmpNode.ParentNode;
                // Walks up from the reference through its container elements to the owning Node,
                // to read the other node's nodeId.
                while (!inConNode.Name.Equals(TXT_NODE))
                    inConNode = inConNode.ParentNode;
                // Convert.ToInt16 throws for IDs outside -32768 to 32767, which ends in the null
                // result.
                int foreignInternalID = Convert.ToInt16(inConNode.Attributes[TXT_ID].Value);
                // Position of the named MappingObject among its PDO's MappingObject siblings; the
                // counterpart is taken at the same position. If it is the third mapping object,
                // counter is 2 and the third MappingObject of the other PDO is used.
                int counter = 0;
                foreach (XmlNode childNode in aNode.ParentNode.ChildNodes)
                {
                    if (childNode.Name.Equals(TXT_MAPPING_OBJECT))
                    {
                        if (childNode.Attributes[TXT_IO_NAME].Value.Equals(referenceIOName))
                            break;
                        counter++;
                    }
                }

                // Defines.CalculateMappIndexFromCommIndex turns the other node's communication
                // index into the mapping index that selects its PDO.
                string newMapping = Defines.CalculateMappIndexFromCommIndex(foreignComIndex);
                string xPath = "//" + TXT_NODE + "[@" + TXT_ID + "='" + foreignInternalID + "']//" + typePDO + "[@" + TXT_ODINDEX
                                          + "='" + newMapping + "']";
                XmlNode ioNode = pmcXmlDoc.SelectSingleNode(xPath);
                // If the other PDO has fewer mapping objects than counter + 1, the index lookup
                // throws and the result is null.
                retVal.Add(ioNode.SelectNodes(TXT_MAPPING_OBJECT)[counter].Attributes[TXT_IO_NAME].Value);
                retVal.Add(ioNode.SelectNodes(TXT_MAPPING_OBJECT)[counter].Attributes[TXT_IO_ODINDEX].Value);
                return retVal;
            }
            catch
            {
            }

            return null;
        }


        [ComVisible(false)]
        public bool IsNetworkModified()
        {
            return bIsNetworkModified;
        }

        [ComVisible(false)]
        public int GetNetworkVarCount(int nodeID)
        {
            string strXPath = "//" + TXT_NODE + "[@" + TXT_ID + "='" + nodeID + "']/" + TXT_NETWORK_VAR;
            XmlNodeList aNodeList = pmcXmlDoc.SelectNodes(strXPath);
            return aNodeList.Count;
        }

        [ComVisible(false)]
        public XmlNodeList GetNetworkEtherCATVariables()
        {
            string strXPath = "//Variable";
            XmlNodeList aNodeList = pmcXmlDoc.SelectNodes(strXPath);
            return aNodeList;
        }

        [ComVisible(false)]
        public string GetNodeNWName(int nodeID, int varIndex)
        {
            string strXPath = "//" + TXT_NODE + "[@" + TXT_ID + "='" + nodeID + "']/" + TXT_NETWORK_VAR;
            XmlNodeList aNodeList = pmcXmlDoc.SelectNodes(strXPath);
            return (aNodeList[varIndex].Attributes[TXT_NAME]).Value;
        }
        [ComVisible(false)]
        public string GetNodeNWType(int nodeID, int varIndex)
        {
            string strXPath = "//" + TXT_NODE + "[@" + TXT_ID + "='" + nodeID + "']/" + TXT_NETWORK_VAR;
            XmlNodeList aNodeList = pmcXmlDoc.SelectNodes(strXPath);
            return (aNodeList[varIndex].Attributes[TXT_DTYPE]).Value;
        }

        [ComVisible(false)]
        public bool IsNodeNWInput(int nodeID, int varIndex)
        {
            string strXPath = "//" + TXT_NODE + "[@" + TXT_ID + "='" + nodeID + "']/" + TXT_NETWORK_VAR;
            XmlNodeList aNodeList = pmcXmlDoc.SelectNodes(strXPath);
            return Convert.ToBoolean((aNodeList[varIndex].Attributes[TXT_INPUT]).Value);
        }

        [ComVisible(false)]
        public string GetNodeNWAdress(int nodeID, int varIndex)
        {
            try
            {
                string strXPath = "//" + TXT_NODE + "[@" + TXT_ID + "='" + nodeID + "']/" + TXT_NETWORK_VAR;
                XmlNodeList aNodeList = pmcXmlDoc.SelectNodes(strXPath);
                return ((aNodeList[varIndex].Attributes[TXT_ADRESS]).Value);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message);
                return "";
            }
        }

        [ComVisible(false)]
        public string GetNodeNWID(int nodeID, int varIndex)
        {
            try
            {
                string strXPath = "//" + TXT_NODE + "[@" + TXT_ID + "='" + nodeID + "']/" + TXT_NETWORK_VAR;
                XmlNodeList aNodeList = pmcXmlDoc.SelectNodes(strXPath);
                return ((aNodeList[varIndex].Attributes[TXT_ID]).Value);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message);
                return "";
            }
        }

        [ComVisible(false)]
        public string GetNodeNWAccessType(int nodeID, int varIndex)
        {
            try
            {
                string strXPath = "//" + TXT_NODE + "[@" + TXT_ID + "='" + nodeID + "']/" + TXT_NETWORK_VAR;
                XmlNodeList aNodeList = pmcXmlDoc.SelectNodes(strXPath);
                return ((aNodeList[varIndex].Attributes[TXT_ACCESSTYPE]).Value);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message);
                return "";
            }
        }

        [ComVisible(false)]
        public string GetNodeNWArrayStartIndex(int nodeID, int varIndex)
        {
            try
            {
                string strXPath = "//" + TXT_NODE + "[@" + TXT_ID + "='" + nodeID + "']/" + TXT_NETWORK_VAR;
                XmlNodeList aNodeList = pmcXmlDoc.SelectNodes(strXPath);
                return ((aNodeList[varIndex].Attributes[TXT_START_INDEX]).Value);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message);
                return "";
            }
        }


        [ComVisible(false)]
        public void SetNetworkVar(int nodeId, string[] strValues)
        {
            try
            {
                string strXPath = "//" + TXT_NODE + "[@" + TXT_ID + "='" + nodeId + "']";
                XmlNode aNodeNW = pmcXmlDoc.SelectSingleNode(strXPath + "/" + TXT_NETWORK_VAR + "[@" + TXT_ID + "='" + strValues[2] + "']");
                if (aNodeNW != null)
                {
                    // Attributes are overwritten one by one; if a later one is missing, the
                    // exception is swallowed with the earlier ones already changed and the dirty
                    // flag not set.
                    aNodeNW.Attributes[TXT_ADRESS].Value = strValues[0];
                    aNodeNW.Attributes[TXT_NAME].Value = strValues[1];
                    aNodeNW.Attributes[TXT_DTYPE].Value = strValues[3];
                    aNodeNW.Attributes[TXT_INPUT].Value = strValues[4];
                    aNodeNW.Attributes[TXT_ACCESSTYPE].Value = strValues[5];
                    aNodeNW.Attributes[TXT_START_INDEX].Value = strValues[6];

                }
                else
                {
                    aNodeNW = pmcXmlDoc.CreateElement(TXT_NETWORK_VAR);

                    XmlAttribute aAttributes = pmcXmlDoc.CreateAttribute(TXT_ADRESS);
                    aAttributes.Value = strValues[0];
                    aNodeNW.Attributes.Append(aAttributes);

                    aAttributes = pmcXmlDoc.CreateAttribute(TXT_NAME);
                    aAttributes.Value = strValues[1];
                    aNodeNW.Attributes.Append(aAttributes);

                    aAttributes = pmcXmlDoc.CreateAttribute(TXT_ID);
                    aAttributes.Value = strValues[2];
                    aNodeNW.Attributes.Append(aAttributes);

                    aAttributes = pmcXmlDoc.CreateAttribute(TXT_DTYPE);
                    aAttributes.Value = strValues[3];
                    aNodeNW.Attributes.Append(aAttributes);

                    aAttributes = pmcXmlDoc.CreateAttribute(TXT_INPUT);
                    aAttributes.Value = strValues[4];
                    aNodeNW.Attributes.Append(aAttributes);

                    aAttributes = pmcXmlDoc.CreateAttribute(TXT_ACCESSTYPE);
                    aAttributes.Value = strValues[5];
                    aNodeNW.Attributes.Append(aAttributes);

                    aAttributes = pmcXmlDoc.CreateAttribute(TXT_START_INDEX);
                    aAttributes.Value = strValues[6];
                    aNodeNW.Attributes.Append(aAttributes);

                   // The new element is attached only after all attributes are set; if the node
                   // does not exist, this throws and nothing is added.
                   pmcXmlDoc.SelectSingleNode(strXPath).AppendChild(aNodeNW);
                }

                bIsNetworkModified = true;
                Trace.WriteLine("PMNetwork: SetNetworkVar: Modefied ");
            }
            catch
            {
            }
        }


        [ComVisible(false)]
        public void DeleteNetworkVar(int nodeId, string sNetworkVarID)
        {
            string strXPath = "//" + TXT_NODE + "[@" + TXT_ID + "='" + nodeId + "']";
            string condition = "/" + TXT_NETWORK_VAR + "[@" + TXT_ID + "='" + sNetworkVarID + "']";
            try
            {
                XmlNode aNode = pmcXmlDoc.SelectSingleNode(strXPath + condition);
                pmcXmlDoc.SelectSingleNode(strXPath).RemoveChild(aNode);
                
                bIsNetworkModified = true;
                Trace.WriteLine("PMNetwork: DeleteNetworkVar: Modefied ");
            }
            catch
            {
            }
        }

        [ComVisible(false)]
        public void RemoveAllNetworkVariables(int internalID)
        {
            try
            {
                string strXPath = "//" + TXT_NODE + "[@" + TXT_ID + "='" + internalID + "']";
                foreach (XmlNode aNode in pmcXmlDoc.SelectNodes(strXPath + "/" + TXT_NETWORK_VAR))
                    pmcXmlDoc.SelectSingleNode(strXPath).RemoveChild(aNode);
                bIsNetworkModified = true;
                Trace.WriteLine("PMNetwork: RemoveAllNetworkVariables: Modefied ");
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Failured: " + ex.Message + ex.StackTrace);
            }
        }

        [ComVisible(false)]
        public void UpdateMasterAttribute(int id, bool attrValue)
        {
            try
            {
                string strXPath = "//Node[@" + TXT_ID + "='" + id + "']";  
                pmcXmlDoc.SelectSingleNode(strXPath).Attributes[TXT_MASTER].Value = attrValue.ToString();
                bIsNetworkModified = true;
                Trace.WriteLine("PMNetwork: UpdateMasterAttribute: Modefied ");
            }
            catch
            {
            }
        }

        [ComVisible(false)]
        public void AppendNode(string sDcfFile, int id)
        {
            try
            {
                XmlNode aChild;
                aChild = pmcXmlDoc.CreateElement(TXT_NODE);

				XmlAttribute aAttributes = pmcXmlDoc.CreateAttribute("Version");
				aAttributes.Value = "1";
				aChild.Attributes.Append(aAttributes);

				aAttributes = pmcXmlDoc.CreateAttribute(TXT_DCF_FILE);
				aAttributes.Value = sDcfFile;
				aChild.Attributes.Append(aAttributes);

                System.IO.FileInfo aInfo = new System.IO.FileInfo(sDcfFile);
                aAttributes = pmcXmlDoc.CreateAttribute(TXT_NAME);
                // The node name is the file name up to its first dot, so Drive.v2.dcf gives Drive.
                aAttributes.Value = aInfo.Name.Split(new char[]{'.'})[0];
                aChild.Attributes.Append(aAttributes);

				aAttributes = pmcXmlDoc.CreateAttribute(TXT_ID);
				aAttributes.Value = id.ToString();
				aChild.Attributes.Append(aAttributes);

				aAttributes = pmcXmlDoc.CreateAttribute(TXT_MASTER);
				aAttributes.Value = false.ToString();
				aChild.Attributes.Append(aAttributes);

				aAttributes = pmcXmlDoc.CreateAttribute(TXT_VISIBLE);
				aAttributes.Value = false.ToString();
				aChild.Attributes.Append(aAttributes);

				aAttributes = pmcXmlDoc.CreateAttribute(TXT_LEVEL);
				aAttributes.Value = "1";
				aChild.Attributes.Append(aAttributes);

				aAttributes = pmcXmlDoc.CreateAttribute(TXT_PARENT);
				aAttributes.Value = "-1";
				aChild.Attributes.Append(aAttributes);

				aAttributes = pmcXmlDoc.CreateAttribute(TXT_DEVICE_NUMBER);
				aAttributes.Value = "-1";
				aChild.Attributes.Append(aAttributes);

				aAttributes = pmcXmlDoc.CreateAttribute(TXT_DEVICE_DESCRIPTION);
				aAttributes.Value = "";
				aChild.Attributes.Append(aAttributes);

                pmcXmlDoc.SelectSingleNode("//CNodeCollection").AppendChild(aChild);
                bIsNetworkModified = true;
                Trace.WriteLine("PMNetwork: AppendNode: Modefied ");
            }
            catch
            {
            }
        }

        [ComVisible(false)]
        public void DeleteNode(int id)
        {
            string strXPath = "//" + TXT_NODE + "[@" + TXT_ID + "='" + id + "']";   
            try
            {
                XmlNode aNode = pmcXmlDoc.SelectSingleNode(strXPath);

                if(aNode != null)
                {
                    aNode.ParentNode.RemoveChild(aNode);
                    bIsNetworkModified = true;
                    Trace.WriteLine("PMNetwork: DeleteNode: Modefied ");
                }
            }
            catch
            {
            }
        }

        [ComVisible(false)]
        public void DeleteNetwork()
        {
            System.IO.File.Delete( sFileName);
            pmcXmlDoc = null;
        }

        [ComVisible(false)]
        public void RenameNode(int id, string newName)
        {
            try
            {
                string strXPath = "//Node[@" + TXT_ID + "='" + id + "']";  
                XmlNode aNode = pmcXmlDoc.SelectSingleNode(strXPath);

                aNode.Attributes[TXT_NAME].Value = newName;
                // The flag is set before the DCF rewrite, so if DCF_FILE is missing or has no dot,
                // the exception leaves the new name in place and the network still marked
                // modified.
                bIsNetworkModified = true;

                string oldNameAndPath = aNode.Attributes[TXT_DCF_FILE].Value;
                // LastIndexOf returns -1 for a value without a separator, and adding 1 makes the
                // directory part empty.
                string newNameAndPath = oldNameAndPath.Substring(0, oldNameAndPath.LastIndexOf(System.IO.Path.DirectorySeparatorChar) + 1);
                newNameAndPath += newName;
                newNameAndPath += oldNameAndPath.Substring(oldNameAndPath.LastIndexOf("."));
                aNode.Attributes[TXT_DCF_FILE].Value = newNameAndPath;

                Trace.WriteLine("PMNetwork: RenameNode: Modefied ");
            }
            catch
            {
            }
        }

        [ComVisible(false)]
        public void ChangeNodeDescription(int id, string newDescription)
        {
            try
            {
                string strXPath = "//Node[@" + TXT_ID + "='" + id + "']";  
                pmcXmlDoc.SelectSingleNode(strXPath).Attributes[TXT_DEVICE_DESCRIPTION].Value = newDescription;
                bIsNetworkModified = true;
                Trace.WriteLine("PMNetwork: ChangeNodeDescription: Modefied ");
            }
            catch
            {
            }
        }

        [ComVisible(false)]
        public void ChangeNodeNumber(int id, int newNumber)
        {
            try
            {
                string strXPath = "//Node[@" + TXT_ID + "='" + id + "']";  
                pmcXmlDoc.SelectSingleNode(strXPath).Attributes[TXT_DEVICE_NUMBER].Value = newNumber + "";
                bIsNetworkModified = true;
                Trace.WriteLine("PMNetwork: ChangeNodeNumber: Modefied ");
            }
            catch
            {
            }
        }

        [ComVisible(false)]
        public void SetSynchronization(string[] synchronization)
        {
            try
            {
                XmlNode aNode = pmcXmlDoc.SelectSingleNode("//" + TXT_NETWORK_DATA + "/" + TXT_NETWORK_SYNCHRONIZATION);
                aNode.Attributes[TXT_SYNC_MANAGER].Value = synchronization[0];
                aNode.Attributes[TXT_SYNC_PERIOD].Value = synchronization[1];
                aNode.Attributes[TXT_SYNC_WINDOW].Value = synchronization[2];
                bIsNetworkModified = true;
                Trace.WriteLine("PMNetwork: SetSynchronization: Modefied ");
            }
            catch
            {
            }
        }

        [ComVisible(false)]
        public void SetBaudrate(string baudRate)
        {
            try
            {
                pmcXmlDoc.SelectSingleNode("//" + TXT_NETWORK_DATA ).Attributes[TXT_BAUDRATE].Value = baudRate;
                bIsNetworkModified = true;
                Trace.WriteLine("PMNetwork: SetBaudrate: Modefied ");
            }
            catch
            {
            }
        }

        [ComVisible(false)]
        public void SetDescription(string description)
        {
            try
            {
                pmcXmlDoc.SelectSingleNode("//" + TXT_NETWORK_DATA + "/" + TXT_NETWORK_DESCRIPTION).InnerText = description;
                bIsNetworkModified = true;
                Trace.WriteLine("PMNetwork: SetDescription: Modefied ");
            }
            catch
            {
            }
        }

        [ComVisible(false)]
        public void UpdateObjectIndizes(int nodeId, ArrayList alObjects)
        {
            try
            {
                string strXPath = "";
                for (int index = 0; index < alObjects.Count; index++)
                {
                    // Null entries are skipped here; entries are cast to string, so any other type
                    // throws and ends the update part way, without setting the flag.
                    if (alObjects[index] != null)
                    {
                        strXPath = "//Node[@" + TXT_ID + "='" + nodeId + "']/" + TXT_USER_INDIZES + "/" + "*[@" + TXT_VALUE + "='" + alObjects[index] + "']";
                        if (pmcXmlDoc.SelectSingleNode(strXPath) == null)
                            AddUserDefineIndex((string)alObjects[index], nodeId);
                    }
                }

                strXPath = "//Node[@" + TXT_ID + "='" + nodeId + "']";
                foreach (XmlNode aNode in pmcXmlDoc.SelectNodes(strXPath + "/" + TXT_USER_INDIZES + "/" + "*"))
                {
                    bool found = false;
                    string value = aNode.Attributes[TXT_VALUE].Value;
                    for (int index = 0; index < alObjects.Count; index++)
                    {
                        // string.Equals(object) matches only string entries with the same text,
                        // case-sensitive.
                        if (value.Equals(alObjects[index]))
                            found = true;
                    }
                    if (!found)
                        aNode.ParentNode.RemoveChild(aNode);
                }
                bIsNetworkModified = true;
                Trace.WriteLine("PMNetwork: UpdateObjectIndizes: Modefied ");
            }
            catch
            {
            }
        }

        [ComVisible(false)]
        public void RemoveUserDefineIndex(string index, int intIndex)
        {
            try
            {
                string strXPath = "//Node[@" + TXT_ID + "='" + intIndex + "']/" + TXT_USER_INDIZES;
                XmlNode aINDIZES = pmcXmlDoc.SelectSingleNode(strXPath);
                XmlNode aNode = pmcXmlDoc.SelectSingleNode(strXPath + "/" + TXT_INDEX + "[@" + TXT_VALUE + "='" + index + "']");
                aINDIZES.RemoveChild(aNode);
                bIsNetworkModified = true;
                Trace.WriteLine("PMNetwork: RemoveUserDefineIndex: Modefied ");
            }
            catch
            {
            }
        }

        [ComVisible(false)]
        private void AddUserDefineIndex(string index, int intIndex)
        {
            try
            {
                bool newParent = false;
                string strXPath = "//Node[@" + TXT_ID + "='" + intIndex + "']";
                XmlNode aINDIZES = pmcXmlDoc.SelectSingleNode(strXPath + "/" + TXT_USER_INDIZES);
                if (aINDIZES == null)
                {
                    aINDIZES = pmcXmlDoc.CreateElement(TXT_USER_INDIZES);
                    newParent = true;
                }
                XmlNode aIndex = pmcXmlDoc.CreateElement(TXT_INDEX);
                
                XmlAttribute aAttributes = pmcXmlDoc.CreateAttribute(TXT_VALUE);
				aAttributes.Value = index;
				aIndex.Attributes.Append(aAttributes);

                aINDIZES.AppendChild(aIndex);
                // A new container is attached to the node only after it holds its first Index, so
                // it arrives with that entry already in it.
                if (newParent)
                    pmcXmlDoc.SelectSingleNode(strXPath).AppendChild(aINDIZES);
                bIsNetworkModified = true;
                Trace.WriteLine("PMNetwork: AddUserDefineIndex: Modefied ");
            }
            catch
            {
            }
        }

        [ComVisible(false)]
        public void SetPDOMapObject(int internalID, string odIndex, string odSubIndex, string[] sValues, bool rPDO)
        {
            try
            {
                XmlAttribute aAttributes = null;
                string strXPath = "//" + TXT_NODE + "[@" + TXT_ID + "='" + internalID + "']";
                if (pmcXmlDoc.SelectSingleNode(strXPath + "/" + TXT_MAPPING) == null)
                    pmcXmlDoc.SelectSingleNode(strXPath).AppendChild(pmcXmlDoc.CreateElement(TXT_MAPPING));
                
                string pdoString = TXT_TXPDO;
                // The // axis finds the PDO anywhere under the node; the odIndex predicate keeps
                // reference containers, which carry no odIndex, from matching.
                strXPath = "//" + TXT_NODE + "[@" + TXT_ID + "='" + internalID + "']//" + TXT_TXPDO + "[@" + TXT_ODINDEX + "='" + odIndex + "']";

                if (rPDO)
                {
                    strXPath = "//" + TXT_NODE + "[@" + TXT_ID + "='" + internalID + "']//" + TXT_RXPDO + "[@" + TXT_ODINDEX + "='" + odIndex + "']";
                    pdoString = TXT_RXPDO;
                }

                XmlNode aNodeParent = pmcXmlDoc.SelectSingleNode(strXPath);
                if (aNodeParent == null)
                {
                    aNodeParent = pmcXmlDoc.CreateElement(pdoString);

                    aAttributes = pmcXmlDoc.CreateAttribute(TXT_ODINDEX);
                    aAttributes.Value = odIndex;
                    aNodeParent.Attributes.Append(aAttributes);

                    strXPath = "//" + TXT_NODE + "[@" + TXT_ID + "='" + internalID + "']";
                    aNodeParent = pmcXmlDoc.SelectSingleNode(strXPath + "/" + TXT_MAPPING).AppendChild(aNodeParent);
                }

                strXPath += "/" + TXT_MAPPING_OBJECT;
                // An existing entry is matched by IO name first, then by odSubIndex. When it is
                // matched by name, its odIndex attribute stays as it was and odSubIndex is not
                // written.
                XmlNode aNode = pmcXmlDoc.SelectSingleNode(strXPath + "[@" + TXT_IO_NAME + "='" + sValues[1] + "']");
                if (aNode == null)
                {
                    // No node named with the same IO_IdentifierName found so search for the odIndex
                    aNode = pmcXmlDoc.SelectSingleNode(strXPath + "[@" + TXT_ODINDEX + "='" + odSubIndex + "']");
                }
                if (aNode != null)
                {
                    // Overwriting needs all four IO attributes to exist; a missing one throws and
                    // the exception is swallowed.
                    aNode.Attributes[TXT_IO_ODINDEX].Value = sValues[0];
                    aNode.Attributes[TXT_IO_NAME].Value = sValues[1];
                    aNode.Attributes[TXT_IO_ACCESS].Value = sValues[2];
                    aNode.Attributes[TXT_IO_DATATYPE].Value = sValues[3];
                }
                else
                {
                    aNode = pmcXmlDoc.CreateElement(TXT_MAPPING_OBJECT);

                    aAttributes = pmcXmlDoc.CreateAttribute(TXT_ODINDEX);
                    aAttributes.Value = odSubIndex;
                    aNode.Attributes.Append(aAttributes);

                    aAttributes = pmcXmlDoc.CreateAttribute(TXT_IO_ODINDEX);
                    aAttributes.Value = sValues[0];
                    aNode.Attributes.Append(aAttributes);

                    aAttributes = pmcXmlDoc.CreateAttribute(TXT_IO_NAME);
                    aAttributes.Value = sValues[1];
                    aNode.Attributes.Append(aAttributes);

                    aAttributes = pmcXmlDoc.CreateAttribute(TXT_IO_ACCESS);
                    aAttributes.Value = sValues[2];
                    aNode.Attributes.Append(aAttributes);

                    aAttributes = pmcXmlDoc.CreateAttribute(TXT_IO_DATATYPE);
                    aAttributes.Value = sValues[3];
                    aNode.Attributes.Append(aAttributes);

                    aNodeParent.AppendChild(aNode);
                }
                bIsNetworkModified = true;
                Trace.WriteLine("PMNetwork: SetPDOMapObject: Modefied ");
            }
            catch
            {
            }
        }

        [ComVisible(false)]
        public void SetPDOComParameter(int internalID, string sODIndex, string[] slParamter)
        {
            try
            {
                XmlAttribute aAttributes = null;
                string strXPath = "//" + TXT_NODE + "[@" + TXT_ID + "='" + internalID + "']";
                if (pmcXmlDoc.SelectSingleNode(strXPath + "/" + TXT_MAPPING) == null)
                    pmcXmlDoc.SelectSingleNode(strXPath).AppendChild(pmcXmlDoc.CreateElement(TXT_MAPPING));

                strXPath += "//" + TXT_COM_PARAMETER + "[@" + TXT_ODINDEX + "='" + sODIndex + "']";
                XmlNode aNode = pmcXmlDoc.SelectSingleNode(strXPath);
                bool newNode = false;
                if (aNode == null)
                {
                    aNode = pmcXmlDoc.CreateElement(TXT_COM_PARAMETER);
                    newNode = true;
                }

                // For a found element the odIndex value is unchanged, since it matched on
                // sODIndex; for a new element this adds its key.
                if (aNode.Attributes[TXT_ODINDEX] == null)
                {
                    aAttributes = pmcXmlDoc.CreateAttribute(TXT_ODINDEX);
                    aNode.Attributes.Append(aAttributes);
                }
                aNode.Attributes[TXT_ODINDEX].Value = sODIndex;

                if (aNode.Attributes[TXT_COBID] == null)
                {
                    aAttributes = pmcXmlDoc.CreateAttribute(TXT_COBID);
                    aNode.Attributes.Append(aAttributes);
                }
                aNode.Attributes[TXT_COBID].Value = slParamter[0];

                if (aNode.Attributes[TXT_TRANS_TYPE] == null)
                {
                    aAttributes = pmcXmlDoc.CreateAttribute(TXT_TRANS_TYPE);
                    aNode.Attributes.Append(aAttributes);
                }
                aNode.Attributes[TXT_TRANS_TYPE].Value = slParamter[1];

                if (aNode.Attributes[TXT_INHIBIT_TIME] == null)
                {
                    aAttributes = pmcXmlDoc.CreateAttribute(TXT_INHIBIT_TIME);
                    aNode.Attributes.Append(aAttributes);
                }
                aNode.Attributes[TXT_INHIBIT_TIME].Value = slParamter[2];
                
                if (aNode.Attributes[TXT_EVENT_TIME] == null)
                {
                    aAttributes = pmcXmlDoc.CreateAttribute(TXT_EVENT_TIME);
                    aNode.Attributes.Append(aAttributes);
                }
                aNode.Attributes[TXT_EVENT_TIME].Value = slParamter[3];

                // A new element is attached only after all attributes are filled, directly into
                // Mapping, where RemoveTxPDOComParameter and RemoveAllComParameter look for it.
                if (newNode)
                {
                    strXPath = "//" + TXT_NODE + "[@" + TXT_ID + "='" + internalID + "']/" + TXT_MAPPING;
                    pmcXmlDoc.SelectSingleNode(strXPath).AppendChild(aNode);
                }
                bIsNetworkModified = true;
                Trace.WriteLine("PMNetwork: SetPDOComParameter: Modefied ");
            }
            catch
            {
            }
        }

        [ComVisible(false)]
        public void RemoveTxPDOComParameter(int internalID, string sODIndex)
        {
            try
            {
                string strXPath = "//" + TXT_NODE + "[@" + TXT_ID + "='" + internalID + "']/" + TXT_MAPPING;
                XmlNode aNode = pmcXmlDoc.SelectSingleNode(strXPath + "/" + TXT_COM_PARAMETER + "[@" + TXT_ODINDEX + "='" + sODIndex + "']");
                pmcXmlDoc.SelectSingleNode(strXPath).RemoveChild(aNode);

                bIsNetworkModified = true;
                Trace.WriteLine("PMNetwork: RemoveTxPDOComParameter: Modefied ");
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Failured: " + ex.Message + ex.StackTrace);
            }
        }

        [ComVisible(false)]
        public void RemoveTxPDO(int internalID, string sODIndex, bool rPDO)
        {
            try
            {
                string strXPath = "//" + TXT_NODE + "[@" + TXT_ID + "='" + internalID + "']/" + TXT_MAPPING;
                XmlNode aNode;
                if( !rPDO )
                   aNode = pmcXmlDoc.SelectSingleNode(strXPath + "/" + TXT_TXPDO + "[@" + TXT_ODINDEX + "='" + sODIndex + "']");
                else
                   aNode = pmcXmlDoc.SelectSingleNode(strXPath + "/" + TXT_RXPDO + "[@" + TXT_ODINDEX + "='" + sODIndex + "']");
                
                pmcXmlDoc.SelectSingleNode(strXPath).RemoveChild(aNode);

				if (!rPDO)
                {
					string strXPathMain = "//" + TXT_RXPDO_REF + "[@" + TXT_REF_PDO_INDEX + "='" + sODIndex + "']";
                    foreach (XmlNode aNodeRxMainRef in pmcXmlDoc.SelectNodes(strXPathMain))
                    {
						// refInternalID is stored as text, so internalID is compared through its
						// decimal string.
						if (aNodeRxMainRef.Attributes[TXT_REF_INTERNAL_ID].Value.Equals(internalID.ToString()))
                        {
							aNodeRxMainRef.ParentNode.RemoveChild(aNodeRxMainRef);
                        }
                    }
				}

                bIsNetworkModified = true;
                Trace.WriteLine("PMNetwork: RemoveTxPDO: Modefied ");
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Failured: " + ex.Message + ex.StackTrace);
            }
        }

        [ComVisible(false)]
        public void RemoveMapping(int internalID)
        {
            try
            {
                string strXPath = "//" + TXT_NODE + "[@" + TXT_ID + "='" + internalID + "']";
                XmlNode aNode = pmcXmlDoc.SelectSingleNode(strXPath + "/" + TXT_MAPPING);

                pmcXmlDoc.SelectSingleNode(strXPath).RemoveChild(aNode);

                bIsNetworkModified = true;
                Trace.WriteLine("PMNetwork: RemoveMapping: Modefied ");
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Failured: " + ex.Message + ex.StackTrace);
            }
        }

        [ComVisible(false)]
        public void RemoveAllMapTxPDO(int internalID)
        {
            try
            {
                string strXPath = "//" + TXT_NODE + "[@" + TXT_ID + "='" + internalID + "']/" + TXT_MAPPING;
                
                foreach (XmlNode aNode in pmcXmlDoc.SelectNodes(strXPath + "/" + TXT_TXPDO))
                    pmcXmlDoc.SelectSingleNode(strXPath).RemoveChild(aNode);

                bIsNetworkModified = true;
                Trace.WriteLine("PMNetwork: RemoveAllMapTxPDO: Modefied ");
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Failured: " + ex.Message + ex.StackTrace);
            }
        }

        [ComVisible(false)]
        public void RemoveAllComParameter(int internalID)
        {
            try
            {
                string strXPath = "//" + TXT_NODE + "[@" + TXT_ID + "='" + internalID + "']/" + TXT_MAPPING;
                
                foreach (XmlNode aNode in pmcXmlDoc.SelectNodes(strXPath + "/" + TXT_COM_PARAMETER))
                    pmcXmlDoc.SelectSingleNode(strXPath).RemoveChild(aNode);

                bIsNetworkModified = true;
                Trace.WriteLine("PMNetwork: RemoveAllComParameter: Modefied ");
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Failured: " + ex.Message + ex.StackTrace);
            }
        }

        [ComVisible(false)]
        public void SetConRxPDOToTxPDOMapIndex(int ownInternalID, string rPDOComIndex, int internalIDOfForeignNode, string tPDOMapIndexOfForeignNode)
        {
            try
            {
                string strXPath = "//" + TXT_NODE + "[@" + TXT_ID + "='" + ownInternalID + "']//" + TXT_RXPDO_REF + "[@" + TXT_PDO_COMID + "='" + rPDOComIndex + "']";
                XmlNode aNode = pmcXmlDoc.SelectSingleNode(strXPath);
                if (aNode != null)
                {
                    aNode.Attributes[TXT_REF_PDO_INDEX].Value = tPDOMapIndexOfForeignNode;
                    aNode.Attributes[TXT_REF_INTERNAL_ID].Value = internalIDOfForeignNode + "";
                }
                else
                {
                    aNode = pmcXmlDoc.CreateElement(TXT_RXPDO_REF);

                    XmlAttribute aAttributes = pmcXmlDoc.CreateAttribute(TXT_PDO_COMID);
                    aAttributes.Value = rPDOComIndex;
                    aNode.Attributes.Append(aAttributes);

                    aAttributes = pmcXmlDoc.CreateAttribute(TXT_REF_PDO_INDEX);
                    aAttributes.Value = tPDOMapIndexOfForeignNode;
                    aNode.Attributes.Append(aAttributes);

                    aAttributes = pmcXmlDoc.CreateAttribute(TXT_REF_INTERNAL_ID);
                    aAttributes.Value = internalIDOfForeignNode + "";
                    aNode.Attributes.Append(aAttributes);

					strXPath = "//" + TXT_NODE + "[@" + TXT_ID + "='" + ownInternalID + "']/" + TXT_MAPPING;
					// The new reference goes into the first RxPDO child of Mapping, which may be a
					// mapping RxPDO with odIndex; only when there is none is a container without
					// odIndex created.
					XmlNode rxRefNode = pmcXmlDoc.SelectSingleNode(strXPath + "/" + TXT_RXPDO);
					if (rxRefNode == null)
					{
						rxRefNode = pmcXmlDoc.CreateElement(TXT_RXPDO);
						rxRefNode.AppendChild(aNode);
						pmcXmlDoc.SelectSingleNode(strXPath).AppendChild(rxRefNode);
					}
					else
						rxRefNode.AppendChild(aNode);
                }

                bIsNetworkModified = true;
                Trace.WriteLine("PMNetwork: SetConRxPDOToTxPDOMapIndex: Modefied ");
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Failured: " + ex.Message + ex.StackTrace);
            }
        }

        [ComVisible(false)]
        public void SetConTxPDOToRxPDOMapIndex(int ownInternalID, string tPDOComIndex, int internalIDOfForeignNode, string rPDOMapIndexOfForeignNode)
        {
            try
            {
                string strXPath = "//" + TXT_NODE + "[@" + TXT_ID + "='" + ownInternalID + "']//" + TXT_TXPDO_REF + "[@" + TXT_PDO_COMID + "='" + tPDOComIndex + "']";
                XmlNode aNode = pmcXmlDoc.SelectSingleNode(strXPath);
                if (aNode != null)
                {
                    aNode.Attributes[TXT_REF_PDO_INDEX].Value = rPDOMapIndexOfForeignNode;
                    aNode.Attributes[TXT_REF_INTERNAL_ID].Value = internalIDOfForeignNode + "";
                }
                else
                {
                    aNode = pmcXmlDoc.CreateElement(TXT_TXPDO_REF);

                    XmlAttribute aAttributes = pmcXmlDoc.CreateAttribute(TXT_PDO_COMID);
                    aAttributes.Value = tPDOComIndex;
                    aNode.Attributes.Append(aAttributes);

                    aAttributes = pmcXmlDoc.CreateAttribute(TXT_REF_PDO_INDEX);
                    aAttributes.Value = rPDOMapIndexOfForeignNode;
                    aNode.Attributes.Append(aAttributes);

                    aAttributes = pmcXmlDoc.CreateAttribute(TXT_REF_INTERNAL_ID);
                    aAttributes.Value = internalIDOfForeignNode + "";
                    aNode.Attributes.Append(aAttributes);

					strXPath = "//" + TXT_NODE + "[@" + TXT_ID + "='" + ownInternalID + "']/" + TXT_MAPPING;
					XmlNode txRefNode = pmcXmlDoc.SelectSingleNode(strXPath + "/" + TXT_TXPDO);
					if (txRefNode == null)
					{
						txRefNode = pmcXmlDoc.CreateElement(TXT_TXPDO);
						txRefNode.AppendChild(aNode);
						pmcXmlDoc.SelectSingleNode(strXPath).AppendChild(txRefNode);
					}
					else
						txRefNode.AppendChild(aNode);
                }

                bIsNetworkModified = true;
                Trace.WriteLine("PMNetwork: SetConRxPDOToTxPDOMapIndex: Modefied ");
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Failured: " + ex.Message + ex.StackTrace);
            }
        }

        [ComVisible(false)]
        public void DelConRxPDOToTxPDOMapIndex(int ownInternalID, string rPDOComIndex, int internalIDOfForeignNode, string tPDOMapIndexOfForeignNode)
        {
            try
            {
                string strXPath = "//" + TXT_NODE + "[@" + TXT_ID + "='" + ownInternalID + "']//" + TXT_RXPDO_REF + "[@" + TXT_PDO_COMID + "='" + rPDOComIndex + "']";
                XmlNode aNode = pmcXmlDoc.SelectSingleNode(strXPath);
                if (aNode != null)
                    aNode.ParentNode.RemoveChild(aNode);

                bIsNetworkModified = true;
                Trace.WriteLine("PMNetwork: DelConRxPDOToTxPDOMapIndex: Modefied ");
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Failured: " + ex.Message + ex.StackTrace);
            }
        }

        [ComVisible(false)]
        public void RemoveMappingObjectFromPDO(int internalID, string objectIndex, bool rPDO)
        {
            try
            {
                string strXPath = "//" + TXT_NODE + "[@" + TXT_ID + "='" + internalID + "']/" + TXT_MAPPING;
                XmlNode aNode = pmcXmlDoc.SelectSingleNode(strXPath + "//" + TXT_MAPPING_OBJECT + "[@" + TXT_ODINDEX + "='" + objectIndex + "']");
                if (aNode == null)
                    return;

                // Split breaks on each of the characters s, u and b, not on the text sub, and the
                // first part names the PDO: 1A00sub2 gives 1A00. If that PDO is missing or does
                // not hold the object, the call throws and is swallowed.
                string[] mappingIndex = objectIndex.Split("sub".ToCharArray());
                
                if (rPDO)
                {
                    strXPath += "/" + TXT_RXPDO + "[@" + TXT_ODINDEX + "='" + mappingIndex[0] + "']";
                    pmcXmlDoc.SelectSingleNode(strXPath).RemoveChild(aNode);
                }
                else
                {
                    strXPath += "/" + TXT_TXPDO + "[@" + TXT_ODINDEX + "='" + mappingIndex[0] + "']";
                    pmcXmlDoc.SelectSingleNode(strXPath).RemoveChild(aNode);
                }
            }
            catch
            {
            }
        }

        [ComVisible(false)]
        public void SetCOBIds(int internalIndex, string cobId, string index, string name)
        {
            try
            {
                string strXPath = "//" + TXT_NODE + "[@" + TXT_ID + "='" + internalIndex + "']";
                XmlNode cobList = pmcXmlDoc.SelectSingleNode(strXPath + "/" + TXT_COB_ID_LIST);
                if (cobList == null)
                {
                    cobList = pmcXmlDoc.CreateElement(TXT_COB_ID_LIST);
                    pmcXmlDoc.SelectSingleNode(strXPath).AppendChild(cobList);
                }
                string xPath = TXT_COBID + "[@" + TXT_INDEX + "='" + index + "']";
                // The // axis searches the whole node, not only COB_ID_List, for a COBID element
                // with this Index.
                XmlNode cobNode = pmcXmlDoc.SelectSingleNode(strXPath + "//" + xPath);
                if (cobNode != null)
                {
                    // Updating needs Index, value and name attributes on the found element; a
                    // missing one throws and is traced.
                    cobNode.Attributes[TXT_INDEX].Value = index;
                    cobNode.Attributes[TXT_VALUE].Value = cobId;
                    cobNode.Attributes[TXT_NAME].Value = name;
                }
                else
                {
                    cobNode = pmcXmlDoc.CreateElement(TXT_COBID);
                    XmlAttribute aAttributes = pmcXmlDoc.CreateAttribute(TXT_INDEX);
                    aAttributes.Value = index;
                    cobNode.Attributes.Append(aAttributes);
                    aAttributes = pmcXmlDoc.CreateAttribute(TXT_VALUE);
                    aAttributes.Value = cobId;
                    cobNode.Attributes.Append(aAttributes);
                    aAttributes = pmcXmlDoc.CreateAttribute(TXT_NAME);
                    aAttributes.Value = name;
                    cobNode.Attributes.Append(aAttributes);
                    cobList.AppendChild(cobNode);
                }
                bIsNetworkModified = true;
                Trace.WriteLine("PMNetwork: SetCOBIds: Modefied ");
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Failured: " + ex.Message + ex.StackTrace);
            }
        }

        #endregion
		
		#region privat functions

        /// <summary>
        /// Shared reader for the by-count methods: selects all Node elements in document order and
        /// reads one attribute of the one at indexCount. Returns "" for no document, an index
        /// outside 0 to GetNodeCount() - 1, or a missing attribute, so callers cannot tell these
        /// cases from an empty value.
        /// </summary>
        private string GetNodeAttribute(string attribName, int indexCount)
        {
            try
            {
                if (pmcXmlDoc != null)
                {
                    string strXPath = "//Node";
                    XmlNodeList aNodes = pmcXmlDoc.SelectNodes(strXPath);

                    return aNodes[indexCount].Attributes[attribName].Value;
                }
            }
            catch
            {
                return "";
            }
            return "";
        }

		#endregion
	}
}

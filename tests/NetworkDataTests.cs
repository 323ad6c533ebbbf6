/*
 * Tests NetworkData, the network project model, with xunit facts that each build or load a
 * network, change it and check what its getters answer. Each test instance creates its own
 * temporary folder in a field initializer and deletes it in Dispose, so files written by one fact
 * never reach another. NewNet and ConnectedNet build fresh CANopen networks in that folder. Facts
 * that only read Sample.pmc use the copy beside the test assembly, and the fact that renames the
 * sample first copies it into the temporary folder.
 */
using System;
using System.Collections;
using System.IO;
using Xunit;

namespace Jalvolio.PowerMap.PMCData.Tests
{
    public class NetworkDataTests : IDisposable
    {
        /// <summary>
        /// Each instance gets a new, uniquely named folder under the system temp path, and xunit
        /// creates one instance per fact.
        /// </summary>
        private readonly string strDir = Directory.CreateTempSubdirectory("pmc").FullName;
        private readonly string strSample = Path.Combine(AppContext.BaseDirectory, "Sample.pmc");

        public void Dispose()
        {
            // Deleted recursively because facts leave .pmc files and "$name$" folders inside it.
            Directory.Delete(strDir, true);
        }

        /// <summary>
        /// NewNetwork must answer "" for success. Nodes get IDs 1 to nodeCount and files
        /// "DevN.dcf", so nodeCount 2 gives Dev1.dcf with ID 1 and Dev2.dcf with ID 2.
        /// </summary>
        private NetworkData NewNet(string fileName, int nodeCount)
        {
            NetworkData aNet = new NetworkData();
            Assert.Equal("", aNet.NewNetwork(Path.Combine(strDir, fileName), "CANopen"));
            for (int id = 1; id <= nodeCount; id++)
                aNet.AppendNode("Dev" + id + ".dcf", id);
            return aNet;
        }

        private string WriteEtherCATFile()
        {
            string fileName = Path.Combine(strDir, "Cat.xml");
            // Two Variable elements, so GetNetworkEtherCATVariables is expected to count 2 after
            // this file is loaded.
            File.WriteAllText(fileName, "<EtherCAT><Variable name='a'/><Variable name='b'/></EtherCAT>");
            return fileName;
        }

        // A transmitting node 1 (TxPDO 1A00) whose inputs are connected to the outputs of node 2 (RxPDO 1600).
        private NetworkData ConnectedNet()
        {
            NetworkData aNet = NewNet("Con.pmc", 2);
            // The array holds object, name, access and data type, and GetPDOMapParameter reads the
            // type back as "IO_DataType". The last argument is false for transmit maps and true
            // for receive maps.
            aNet.SetPDOMapObject(1, "1A00", "1A00sub1", new[] { "6000sub1", "In1", "ro", "BOOL" }, false);
            aNet.SetPDOMapObject(1, "1A00", "1A00sub2", new[] { "6000sub2", "In2", "ro", "BOOL" }, false);
            aNet.SetPDOMapObject(2, "1600", "1600sub1", new[] { "6200sub1", "Out1", "rw", "BOOL" }, true);
            aNet.SetPDOMapObject(2, "1600", "1600sub2", new[] { "6200sub2", "Out2", "rw", "BOOL" }, true);
            // The links run both ways, pairing each communication index with the partner's mapping
            // index: 0x1400 + 0x200 is node 2's own 1600, and 0x1800 + 0x200 is node 1's 1A00.
            aNet.SetConRxPDOToTxPDOMapIndex(2, "1400", 1, "1A00");
            aNet.SetConTxPDOToRxPDOMapIndex(1, "1800", 2, "1600");
            return aNet;
        }

        [Fact]
        public void HostReadsTheSampleNetwork()
        {
            // Used through IPowerMapProj, so only the interface members are reached here.
            IPowerMapProj aProj = new NetworkData();
            Assert.Equal("", aProj.LoadNetwork(strSample));
            Assert.Equal("CANopen", aProj.GetNetworkType());
            Assert.Equal(1, aProj.GetNetworkID());
            Assert.Equal(3, aProj.GetNodeCount());
            // Counts are zero-based positions and differ from node IDs: position 1 holds node ID
            // 2, and ID 3 is "Drive".
            Assert.Equal("IOModule", aProj.GetNodeNameByCount(1));
            Assert.Equal("Drive", aProj.GetNodeNameByNodeID(3));
            Assert.Equal(2, aProj.GetNodeID(1));
            Assert.True(aProj.IsMaster(0));
            Assert.False(aProj.IsMaster(1));
            Assert.Equal("IOModule.dcf", aProj.GetDeviceConfigFile(1, false));
            // With true the bare file name is joined to a folder named after the network file in
            // dollar signs, so Sample.pmc gives "$Sample$".
            Assert.Equal(Path.Combine(AppContext.BaseDirectory, "$Sample$", "Drive.eds"), aProj.GetDeviceConfigFile(2, true));
        }

        [Fact]
        public void LoadNetworkAnswersTheErrorAndEtherCATFiles()
        {
            IPowerMapProj aProj = new NetworkData();
            // A missing file is answered with a message naming it, not an exception.
            Assert.Contains("Missing.pmc", aProj.LoadNetwork(Path.Combine(strDir, "Missing.pmc")));
            Assert.Equal("", aProj.LoadNetwork(WriteEtherCATFile()));
            Assert.Equal("EtherCAT", aProj.GetNetworkType());
        }

        [Fact]
        public void NewSaveReloadAndDelete()
        {
            string fileA = Path.Combine(strDir, "A.pmc");
            string fileB = Path.Combine(strDir, "B.pmc");
            NetworkData aNet = NewNet("B.pmc", 2);
            // A network stays modified until it is saved.
            Assert.True(aNet.IsNetworkModified());
            Assert.True(aNet.SaveNetwork());
            Assert.False(aNet.IsNetworkModified());

            aNet.NewNetwork(fileA, "CANopen");
            aNet.AppendNode("Dev1.dcf", 1);
            aNet.SetBaudrate("500");
            // fileA is never saved explicitly, yet reloading it below finds its node and baud
            // rate, so loading another network is expected to write the unsaved one first.
            Assert.Equal("", aNet.LoadNetwork(fileB));
            Assert.Equal(2, aNet.GetNodeCount());

            Assert.Equal("", aNet.LoadNetwork(fileA));
            Assert.Equal(1, aNet.GetNodeCount());
            Assert.Equal("500", aNet.GetBaudrate());
            aNet.DeleteNetwork();
            Assert.False(File.Exists(fileA));
        }

        [Fact]
        public void NetworkSettingsAreSavedAndTheNetworkRenamed()
        {
            NetworkData aNet = NewNet("Net1.pmc", 1);
            // The path points into "$Net1$" even though that folder does not exist yet.
            Assert.Equal(Path.Combine(strDir, "$Net1$", "Dev1.dcf"), aNet.GetDeviceConfigFile(0, true));
            // With false only the stored name changes. The file keeps its name, as the reload from
            // Net1.pmc shows.
            aNet.SetNetworkName("Line1", false);
            aNet.SetNetworkID(3);
            aNet.SetBaudrate("250");
            aNet.SetSynchronization(new[] { "1", "1000", "100" });
            aNet.SetDescription("Line 4");
            aNet.SaveNetwork();

            NetworkData aRead = new NetworkData();
            aRead.LoadNetwork(Path.Combine(strDir, "Net1.pmc"));
            Assert.Equal("Line1", aRead.GetNetworkName());
            Assert.Equal(3, aRead.GetNetworkID());
            Assert.Equal("250", aRead.GetBaudrate());
            Assert.Equal(new[] { "1", "1000", "100" }, aRead.GetSynchronization());
            Assert.Equal("Line 4", aRead.GetNetworkDescription());

            // Renaming with true moves the "$Net1$" folder too, so it must exist first.
            Directory.CreateDirectory(Path.Combine(strDir, "$Net1$"));
            // Returns the new .pmc path, then moves the file and the folder and repoints node
            // files into "$Net2$".
            Assert.Equal(Path.Combine(strDir, "Net2.pmc"), aNet.SetNetworkName("Net2", true));
            Assert.True(File.Exists(Path.Combine(strDir, "Net2.pmc")));
            Assert.False(File.Exists(Path.Combine(strDir, "Net1.pmc")));
            Assert.True(Directory.Exists(Path.Combine(strDir, "$Net2$")));
            Assert.Equal("Net2", aNet.GetNetworkName());
            Assert.Equal(Path.Combine(strDir, "$Net2$"), Path.GetDirectoryName(aNet.GetNodeConfigFile(0)));
            Directory.Delete(Path.Combine(strDir, "$Net2$"));
            // With its folder gone, the rename answers a message naming "$Net2$" instead of a
            // path.
            Assert.Contains("$Net2$", aNet.SetNetworkName("Net3", true));

            // The sample's first node has no DCF_FILE and its last an empty one: only the others point into the new folder.
            File.Copy(strSample, Path.Combine(strDir, "Sample.pmc"));
            Directory.CreateDirectory(Path.Combine(strDir, "$Sample$"));
            NetworkData aSample = new NetworkData();
            aSample.LoadNetwork(Path.Combine(strDir, "Sample.pmc"));
            Assert.Equal("Sample.piv", aSample.GetPIVFile());
            // The same rename on a loaded file returns the path of Plant.pmc.
            Assert.Equal(Path.Combine(strDir, "Plant.pmc"), aSample.SetNetworkName("Plant", true));
            Assert.Equal(Path.Combine(strDir, "$Plant$", "IOModule.dcf"), aSample.GetNodeConfigFile(1));
            Assert.Equal("Drive.eds", aSample.GetNodeConfigFile(2));
        }

        [Fact]
        public void NodesAreAppendedChangedAndDeleted()
        {
            NetworkData aNet = NewNet("Net.pmc", 1);
            // The relative folder "dev" is kept when the node is renamed below.
            aNet.AppendNode(Path.Combine("dev", "Dev2.dcf"), 2);
            aNet.AppendNode("Dev3.dcf", 3);
            // Node numbers address internal IDs: internal ID 2 gets device number 5.
            aNet.ChangeNodeNumber(2, 5);
            aNet.ChangeNodeDescription(2, "Valve");
            aNet.UpdateMasterAttribute(1, true);
            aNet.RenameNode(2, "Valve1");
            // Removing internal ID 3 leaves two nodes, internal IDs 1 and 2 at positions 0 and 1.
            aNet.DeleteNode(3);

            Assert.Equal(2, aNet.GetNodeCount());
            Assert.True(aNet.IsMaster(0));
            Assert.Equal(2, aNet.GetNodeIndex(1));
            Assert.Equal(1, aNet.GetNodeLevel(1));
            Assert.Equal(5, aNet.GetNodeNumber(1));
            Assert.Equal("Valve", aNet.GetNodeDescription(1));
            Assert.Equal("Valve1", aNet.GetNodeNameByCount(1));
            // The rename replaces only the file's base name: dev/Dev2.dcf becomes dev/Valve1.dcf.
            Assert.Equal(Path.Combine("dev", "Valve1.dcf"), aNet.GetNodeConfigFile(1));
            Assert.False(aNet.NodeHasParent(1));
            Assert.Equal(5, aNet.GetDeviceIDByInternalID(2));
            Assert.Equal(2, aNet.GetInternalIDByDeviceID(5));

            NetworkData aSample = new NetworkData();
            aSample.LoadNetwork(strSample);
            aSample.RenameNode(0, "Plc");
            // Renaming a node of a loaded network marks it modified without saving.
            Assert.True(aSample.IsNetworkModified());
        }

        [Fact]
        public void UserDefinedIndicesFollowTheList()
        {
            NetworkData aNet = NewNet("Net.pmc", 1);
            aNet.UpdateObjectIndizes(1, new ArrayList { "2000", "2001", "2002" });
            // The second list replaces the first: 2000 and 2001 are dropped and 2002 is kept,
            // giving 2002, 2003, 2004.
            aNet.UpdateObjectIndizes(1, new ArrayList { "2002", "2003", "2004" });
            Assert.Equal(3, aNet.GetUserDefIndexCount(1));
            aNet.RemoveUserDefineIndex("2003", 1);
            Assert.Equal(2, aNet.GetUserDefIndexCount(1));
            Assert.Equal("2002", aNet.GetUserDefIndex(0, 1));
            // Removing 2003 moves 2004 up to position 1.
            Assert.Equal("2004", aNet.GetUserDefIndex(1, 1));
        }

        [Fact]
        public void PDOMappingIsSetAndRemoved()
        {
            NetworkData aNet = ConnectedNet();
            // Setting an existing subindex overwrites it, so 1A00 still has two entries and sub2
            // now reads BYTE.
            aNet.SetPDOMapObject(1, "1A00", "1A00sub2", new[] { "6000sub3", "In2", "ro", "BYTE" }, false);
            aNet.SetPDOMapObject(1, "1A01", "1A01sub1", new[] { "6000sub4", "In4", "ro", "BOOL" }, false);
            // The repeated 1A01sub1 replaces its entry instead of adding one.
            aNet.SetPDOMapObject(1, "1A01", "1A01sub1", new[] { "6000sub5", "In5", "ro", "BOOL" }, false);
            Assert.Equal(new ArrayList { "1A01sub1" }, aNet.GetPDOMapSubIndices(1, "1A01", false));
            Assert.Equal(new ArrayList { "1A00", "1A01" }, aNet.GetPDOMapMainIndices(1, false));
            Assert.Equal(new ArrayList { "1600" }, aNet.GetPDOMapMainIndices(2, true));
            Assert.Equal(new ArrayList { "1A00sub1", "1A00sub2" }, aNet.GetPDOMapSubIndices(1, "1A00", false));
            Assert.Equal("BYTE", aNet.GetPDOMapParameter(1, "1A00sub2", "IO_DataType"));

            aNet.RemoveMappingObjectFromPDO(1, "1A00sub1", false);
            Assert.Equal(new ArrayList { "1A00sub2" }, aNet.GetPDOMapSubIndices(1, "1A00", false));
            // Removing 1A00 also drops the link node 2's 1400 held to it.
            aNet.RemoveTxPDO(1, "1A00", false);
            Assert.Equal(new ArrayList { "1A01" }, aNet.GetPDOMapMainIndices(1, false));
            Assert.False(aNet.ExistConTxPDOToRxPDO(2, "1400"));
            // Clears node 2's receive maps.
            aNet.RemoveMapping(2);
            Assert.Empty(aNet.GetPDOMapMainIndices(2, true));
        }

        [Fact]
        public void RemoveAllMapTxPDO_RemovesEveryTxPDO()
        {
            NetworkData aNet = ConnectedNet();
            aNet.SetPDOMapObject(1, "1A01", "1A01sub1", new[] { "6000sub4", "In4", "ro", "BOOL" }, false);
            // Both 1A00 and 1A01 are removed.
            aNet.RemoveAllMapTxPDO(1);
            Assert.Empty(aNet.GetPDOMapMainIndices(1, false));
        }

        [Fact]
        public void PDOComParameters()
        {
            NetworkData aNet = NewNet("Net.pmc", 2);
            aNet.SetPDOComParameter(1, "1800", new[] { "0x181", "255", "0", "100" });
            aNet.SetPDOComParameter(1, "1400", new[] { "0x201", "255", "0", "0" });
            // Replaces the earlier 1800 entry, so the getters see 0x182 and 254.
            aNet.SetPDOComParameter(1, "1800", new[] { "0x182", "254", "0", "100" });
            aNet.SetPDOComParameter(2, "1400", new[] { "0x182", "255", "0", "0" });
            // Array positions are read by name: COBID first, TransmissionType second.
            Assert.Equal("0x182", aNet.GetPDOComParameter(1, "1800", "COBID"));
            Assert.Equal("254", aNet.GetPDOComParameter(1, "1800", "TransmissionType"));
            Assert.Equal(new[] { "1800" }, aNet.GetTxPDOComParameterIndices(1));
            Assert.Equal(new[] { "1400" }, aNet.GetRxPDOComParameterIndices(1));
            Assert.Equal(1, aNet.ExistTxPDOCOBIdInNetwork("0x182"));
            // 0x201 is used only by node 1's receive PDO, so it resolves to internal ID 1.
            Assert.Equal(1, aNet.GetInternalIdFromUniqueCOBId("0x201"));

            aNet.RemoveTxPDOComParameter(1, "1800");
            Assert.Empty(aNet.GetTxPDOComParameterIndices(1));
            // Clears what is left, here the 1400 entry.
            aNet.RemoveAllComParameter(1);
            Assert.Empty(aNet.GetRxPDOComParameterIndices(1));
        }

        [Fact]
        public void ConnectedPDOsFindEachOthersIO()
        {
            NetworkData aNet = ConnectedNet();
            Assert.True(aNet.ExistConTxPDOToRxPDO(2, "1400"));
            Assert.True(aNet.ExistConRxPDOToTxPDO(1, "1800"));
            Assert.Equal(1, aNet.GetConInternalNodeIdByPDO(2, "1400", false));
            // Follows node 1's 1800 link to node 2's receive map 1600.
            Assert.Equal("1600", aNet.GetConPDOMapIndexByPDO(1, "1800", true));
            // Inputs and outputs pair by position across the linked maps: In2 at 1A00sub2 meets
            // Out2 at 1600sub2. The list holds the partner's name, then its object.
            Assert.Equal(new ArrayList { "Out2", "6200sub2" }, aNet.GetMappedIOInformation(1, "In2"));
            Assert.Equal(new ArrayList { "In1", "6000sub1" }, aNet.GetMappedIOInformation(2, "Out1"));
            aNet.SetPDOMapObject(1, "1A00", "1A00sub3", new[] { "6000sub3", "In3", "ro", "BOOL" }, false);
            aNet.SetPDOMapObject(2, "1600", "1600sub3", new[] { "6200sub3", "Out3", "rw", "BOOL" }, true);
            // The sub3 pair matches without relinking.
            Assert.Equal(new ArrayList { "Out3", "6200sub3" }, aNet.GetMappedIOInformation(1, "In3"));

            // Deletes only the link from node 2's 1400.
            aNet.DelConRxPDOToTxPDOMapIndex(2, "1400", 1, "1A00");
            Assert.False(aNet.ExistConTxPDOToRxPDO(2, "1400"));
        }

        [Fact]
        public void COBIdsAreAddedAndUpdated()
        {
            NetworkData aNet = NewNet("Net.pmc", 1);
            aNet.SetCOBIds(1, "0x181", "1800", "TxPDO1");
            aNet.SetCOBIds(1, "0x201", "1400", "RxPDO1");
            // Replaces the first 1800 entry in place, so the count stays 2 and position 0 holds
            // the new values.
            aNet.SetCOBIds(1, "0x182", "1800", "TxPDO2");
            ArrayList aList = aNet.GetCOBIds(1);
            Assert.Equal(2, aList.Count);
            Assert.Equal(new[] { "0x182", "1800", "TxPDO2" }, aList[0]);
        }

        [Fact]
        public void NetworkVariables()
        {
            NetworkData aNet = NewNet("Net.pmc", 1);
            // The array holds address, name, ID, type, input flag, access type and array start
            // index.
            aNet.SetNetworkVar(1, new[] { "%IX0.0", "Start", "7", "BOOL", "True", "ro", "0" });
            aNet.SetNetworkVar(1, new[] { "%QX0.0", "Lamp", "8", "BOOL", "False", "rw", "0" });
            // ID 7 is already used, so Start is replaced in place at position 0 and the count
            // stays 2.
            aNet.SetNetworkVar(1, new[] { "%IB1", "Level", "7", "BYTE", "True", "ro", "2" });
            Assert.Equal(2, aNet.GetNetworkVarCount(1));
            Assert.Equal("Level", aNet.GetNodeNWName(1, 0));
            Assert.Equal("BYTE", aNet.GetNodeNWType(1, 0));
            Assert.True(aNet.IsNodeNWInput(1, 0));
            Assert.Equal("%IB1", aNet.GetNodeNWAdress(1, 0));
            Assert.Equal("7", aNet.GetNodeNWID(1, 0));
            Assert.Equal("ro", aNet.GetNodeNWAccessType(1, 0));
            Assert.Equal("2", aNet.GetNodeNWArrayStartIndex(1, 0));

            // Deletes by ID, so Lamp moves up to position 0.
            aNet.DeleteNetworkVar(1, "7");
            Assert.Equal("Lamp", aNet.GetNodeNWName(1, 0));
            aNet.SetNetworkVar(1, new[] { "%IX0.0", "Start", "9", "BOOL", "True", "ro", "0" });
            // Clears every variable, including ID 9 just added.
            aNet.RemoveAllNetworkVariables(1);
            Assert.Equal(0, aNet.GetNetworkVarCount(1));

            // Loading the EtherCAT file reuses the same object.
            aNet.LoadNetwork(WriteEtherCATFile());
            Assert.Equal(2, aNet.GetNetworkEtherCATVariables().Count);
        }
    }
}

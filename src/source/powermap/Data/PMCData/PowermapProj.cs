/*
 * Declares a COM automation interface for loading a network file and querying its type, ID and
 * node details, either by position in the node list or by node ID.
 */
using System;
using System.Runtime.InteropServices;

namespace Jalvolio.PowerMap.PMCData
{
    /// <summary>
    /// Being IDispatch-only, clients bind to these members through the DispId numbers below.
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IPowerMapProj
    {
        [DispId(1)]
        string LoadNetwork(string fileName);

        [DispId(2)]
        int GetNodeCount();

        [DispId(3)]
        String GetNetworkType();

        [DispId(4)]
        String GetDeviceConfigFile(int countIndex, bool absPath);

        [DispId(5)]
        bool IsMaster(int countIndex);

        [DispId(6)]
        int GetNodeID(int countIndex);

        [DispId(7)]
        int GetNetworkID();

        [DispId(8)]
        String GetNodeNameByNodeID(int nodeID);

        [DispId(9)]
        String GetNodeNameByCount(int indexCount);
    }
}

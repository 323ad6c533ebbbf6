/*
 * Loads the network named by the first argument (an empty path when none is given), prints the
 * returned message and exits with 1 if it is non-empty, otherwise prints the network type and ID
 * and one line per node, exiting with 0.
 */
using System;
using Jalvolio.PowerMap.PMCData;

namespace Jalvolio.PowerMap.Example
{
    // Reads a network file as the COM host does, through IPowerMapProj only.
    public class Program
    {
        public static int Main(string[] args)
        {
            IPowerMapProj aProj = new NetworkData();
            string message = aProj.LoadNetwork(args.Length > 0 ? args[0] : "");
            if (message != "")
            {
                Console.WriteLine(message);
                return 1;
            }

            Console.WriteLine("Network type: " + aProj.GetNetworkType() + ", ID: " + aProj.GetNetworkID());
            // Nodes are addressed by a zero-based count, and GetNodeCount is called again on every
            // pass.
            for (int nodeCount = 0; nodeCount < aProj.GetNodeCount(); nodeCount++)
            {
                Console.WriteLine(aProj.GetNodeNameByCount(nodeCount) + ": node ID " + aProj.GetNodeID(nodeCount)
                                  + ", master " + aProj.IsMaster(nodeCount) + ", " + aProj.GetDeviceConfigFile(nodeCount, false));
            }
            return 0;
        }
    }
}

using System;

namespace Jalvolio.PowerMap.SettingsLib
{
    public class Defines
    {
        // The mapping parameter of a PDO stands 0x200 above its communication parameter:
        // receive 1400-15FF map at 1600-17FF, transmit 1800-19FF at 1A00-1BFF.
        public static string CalculateMappIndexFromCommIndex(string commIndex)
        {
            return (Convert.ToInt32(commIndex, 16) + 0x200).ToString("X4");
        }
    }
}

/*
 * Collects hardware identifiers from WMI so a machine can be told apart. Each getter goes through
 * one of two GetIdentifier overloads, which list a WMI class's instances and take the value of a
 * property from the first instance that qualifies. A null from GetIdentifier means WMI or the read
 * failed, while "" means no instance had the value. Each getter maps these cases in its own way:
 * the processor, disk and MAC getters fall back to "0", and the BIOS and motherboard getters
 * return null. GetIPAddress runs its own WQL query instead.
 */
using System;
using System.Management;

namespace GarsaNex.PAW.Common.LicenseManager
{
    /// <summary>
    /// Reads hardware identifiers of the machine through WMI.
    /// </summary>
    public class HardwareInfo
    {
        /// <summary>
        /// The WMI class's instances, or null where the platform has no WMI (Mono throws
        /// NotImplementedException); the identifier is then unknown, like a failed read.
        /// </summary>
        private ManagementObjectCollection GetInstances(string sWmiClass)
        {
            try
            {
                return new ManagementClass(sWmiClass).GetInstances();
            }
            catch (Exception ex)
            {
                // The failure is logged and turned into null, so callers treat a missing WMI like
                // an unreadable identifier.
                ErrorLogger.LogException(ex);
                return null;
            }
        }

        /// <summary>
        /// Find the appropriate identifier matching the WMI class and property.
        /// </summary>
        /// <param name="sWmiClass">WMI class identifier.</param>
        /// <param name="sWmiProperty">WMI property identifier.</param>
        /// <param name="sWmiMustBeTrue">WMI property identifier for filtering searches.</param>
        /// <returns>WMI class's value for the identifier.</returns>
        private string GetIdentifier(string sWmiClass, string sWmiProperty, string sWmiMustBeTrue)
        {
            // "" marks that nothing was found yet. The loop keeps the first matching instance's
            // value and stops.
            string sResult = "";

            ManagementObjectCollection moc = GetInstances(sWmiClass);
            // Null is passed on unchanged so callers can tell "WMI unavailable" from "no matching
            // instance".
            if (moc == null) return null;

            foreach (ManagementObject mo in moc)
            {
                // WMI booleans convert to "True" or "False", so only instances whose filter
                // property is true, such as IPEnabled adapters, are considered.
                if ((mo[sWmiMustBeTrue].ToString() == "True" && sResult == ""))
                {
                    try
                    {
                        sResult = mo[sWmiProperty].ToString();
                        break;
                    }
                    catch (Exception ex)
                    {
                        // Any failure while reading the value gives null, but only an
                        // AccessViolationException is logged.
                        if (ex is AccessViolationException) ErrorLogger.LogException(ex);
                        return null;
                    }
                }
            }
            return sResult;
        } // GetIdentifier

        /// <summary>
        /// Without a filter, the first instance whose property is not null wins.
        /// </summary>
        private string GetIdentifier(string sWmiClass, string sWmiProperty)
        {
            string result = "";

            ManagementObjectCollection moc = GetInstances(sWmiClass);
            if (moc == null) return null;

            foreach (ManagementObject mo in moc)
            {
                if (result == "" && mo[sWmiProperty] != null)
                {
                    try
                    {
                        result = mo[sWmiProperty].ToString();
                        break;
                    }
                    catch (Exception ex)
                    {
                        if (ex is AccessViolationException) ErrorLogger.LogException(ex);
                        return null;
                    }
                }
            }

            return result;
        } // GetIdentifier

        public string GetProcessorID()
        {
            // UniqueId is tried first, and ProcessorId is used only when UniqueId is null or
            // empty.
            string strRet = GetIdentifier("Win32_Processor", "UniqueId");
            if (strRet == null || strRet == "")
            {
                strRet = GetIdentifier("Win32_Processor", "ProcessorId");
            }
            // Any unknown or blank result becomes "0", so this never returns null.
            if (string.IsNullOrWhiteSpace(strRet))
            {
                return "0";
            }
            return strRet;
        }

        public string GetBiosID()
        {
            // Both parts are required; if either is null or empty, the whole BIOS ID is null.
            string strRet = GetIdentifier("Win32_BIOS", "IdentificationCode");
            if (strRet == null || strRet == "")
            {
                return null;
            }

            string Manufacturer = GetIdentifier("Win32_BIOS", "SerialNumber");
            if (Manufacturer == null || Manufacturer == "")
            {
                return null;
            }
            // The values are joined with no separator, so "A1" and "S9" give "A1S9".
            return strRet + Manufacturer;
        }

        public string GetDiskID()
        {
            // The Signature of the first drive that reports one; a failure or blank value maps to
            // "0".
            string strRet = GetIdentifier("Win32_DiskDrive", "Signature");
            if (string.IsNullOrWhiteSpace(strRet))
            {
                return "0";
            }
            return strRet;
        }

        public string GetMotherboardID()
        {
            string strRet = GetIdentifier("Win32_BaseBoard", "SerialNumber");
            // Only "" is turned into null here, and a null from GetIdentifier is returned as is,
            // so both cases reach the caller as null.
            if (strRet == "")
            {
                return null;
            }
            return strRet;
        } // GetMotherboardID

        public string GetMacID()
        {
            // The MAC of the first adapter reporting IPEnabled as True.
            string strRet = GetIdentifier("Win32_NetworkAdapterConfiguration", "MACAddress", "IPEnabled");
            if (string.IsNullOrWhiteSpace(strRet))
            {
                return "0";
            }
            return strRet;
        } // GetMacID

        /// <summary>
        /// Only the first IP-enabled adapter that reports addresses is used, because the loop stops
        /// once ipAddr is set. With isIp6, that adapter's first address containing "::" is
        /// returned; otherwise, or if none matches, its first address is returned. The result is
        /// null when no adapter qualifies.
        /// </summary>
        public string GetIPAddress(bool isIp6)
        {
            string ipAddr = null;

            // Define query and init scanner
            ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_NetworkAdapterConfiguration WHERE IPEnabled = 'TRUE'");

            // Get collection of NIC that are IP-Enabled
            ManagementObjectCollection filteredNICs = searcher.Get();

            if (filteredNICs != null)
            {
                // Foreach result in collection
                foreach (ManagementObject manObj in filteredNICs)
                {
                    // Get IP Address
                    String[] IP = (String[])manObj["IPAddress"];

                    // Get array of NIC IP addresses
                    if (IP.Length != 0)
                    {
                        ipAddr = IP[0].ToString(); // IPv4

                        if (isIp6)
                        {
                            // Find and return IPv6
                            for (int x = 0; x < IP.Length; x++) {
                                // Only addresses written with a "::" run are recognised; "fe80::1"
                                // matches.
                                if (IP[x].Contains("::"))
                                    return IP[x].ToString();
                            }
                        }
                    }

                    if (!string.IsNullOrEmpty(ipAddr))
                        break;
                }
            }

            // Return results
            return ipAddr;
        }
    }
}

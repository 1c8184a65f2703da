/*
 * Builds a DEMOGRAPHICS section in an XML file from two registry keys under the local machine
 * hive, writing through one shared XmlHelper. Execute creates the file and opens the section, then
 * adds an asset table and a user table, each only when its key exists. Every row has a Name and a
 * Value column. The table builders depend on Execute having set the helper first, and the file is
 * closed in finally on both success and failure.
 */
using System;
using Microsoft.Win32;
using Provider.Util;

namespace Demographics
{
    internal class DemographicsCollector
    {
        /// <summary>
        /// Assigned by Execute on each run; the other methods write through it and assume it is
        /// already set.
        /// </summary>
        private static XmlHelper helper;

        public static int Execute(string path)
        {
            try
            {
                helper = new XmlHelper();
                helper.CreateXml(path);
                helper.CreateSection("DEMOGRAPHICS");
                // The return codes are ignored, so a missing key just leaves its table out while
                // the section is still written and closed.
                GetAssetDG();
                GetUserDG();
                helper.CloseSection();
            }
            catch (Exception e)
            {
                // Any exception during writing yields 1, while the finally block still closes the
                // XML.
                return (1);
            }
            finally
            {
                helper.CloseXml();
            }
            return (0);
        }

        /// <summary>
        /// Returns 1 without writing when the key is absent; otherwise writes a two-column table of
        /// fixed value names in this order and returns 0.
        /// </summary>
        private static int GetAssetDG()
        {
            using RegistryKey key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\IBM\\System Information Gatherer\\Demographics\\assetform");
            if (key == null)
            {
                //No asset DG, so return
                return 1;
            }
            
            helper.CreateTable("Asset Demographics");
            helper.InsertCols(2);

            ReadRegAndAddRow(key, "address_1");
            ReadRegAndAddRow(key, "address_2");
            ReadRegAndAddRow(key, "assettag");
            ReadRegAndAddRow(key, "assettype");
            ReadRegAndAddRow(key, "custom1");   
            ReadRegAndAddRow(key, "custom2");
            ReadRegAndAddRow(key, "custom3");
            ReadRegAndAddRow(key, "custom4");
            ReadRegAndAddRow(key, "custom5");
            ReadRegAndAddRow(key, "custom6");
            ReadRegAndAddRow(key, "custom7");
            ReadRegAndAddRow(key, "custom8");
            ReadRegAndAddRow(key, "custom9");
            helper.CreateRow();
            // Floor is read as an integer defaulting to 0, so a missing value shows "0" rather
            // than "unknown"; the cast needs an integer-typed registry value.
            int floor = (int) key.GetValue("floor", 0);
            helper.InsertSTR("Name", "floor");
            helper.InsertSTR("Value", floor.ToString());
            helper.CloseRow();
            ReadRegAndAddRow(key, "location");
            ReadRegAndAddRow(key, "room");
            helper.CloseTable();

            return 0;
        }

        /// <summary>
        /// Calls XmlHelper commands to create row with name and value read from registry with registry value name "valuename"
        /// </summary>
        /// <param name="key">Registry Key to be checked</param>
        /// <param name="valuename">Data Value name</param>
        private static int ReadRegAndAddRow(RegistryKey key, String valuename)
        {
            // A missing value becomes "unknown"; the cast needs a string-typed registry value.
            string value = (string) key.GetValue(valuename, "unknown");
            helper.CreateRow();
            helper.InsertSTR("Name", valuename);
            helper.InsertSTR("Value", value);
            helper.CloseRow();
            return 0;
        }

        /// <summary>
        /// Mirrors GetAssetDG for the user key with its own list of value names.
        /// </summary>
        private static int GetUserDG()
        {
            using RegistryKey key = Registry.LocalMachine.OpenSubKey("Software\\IBM\\System Information Gatherer\\Demographics\\userform");
            if (key == null)
            {
                //No user DG, so return;
                return 1;
            }

            helper.CreateTable("User Demographics");
            helper.InsertCols(2);

            ReadRegAndAddRow(key, "address_1");
            ReadRegAndAddRow(key, "address_2");
            ReadRegAndAddRow(key, "company");
            ReadRegAndAddRow(key, "department");
            ReadRegAndAddRow(key, "email");
            ReadRegAndAddRow(key, "employeeid");
            helper.CreateRow();
            int floor = (int) key.GetValue("floor", 0);
            helper.InsertSTR("Name", "floor");
            helper.InsertSTR("Value", floor.ToString());
            helper.CloseRow();
            ReadRegAndAddRow(key, "forename");
            ReadRegAndAddRow(key, "initials");
            ReadRegAndAddRow(key, "location");
            ReadRegAndAddRow(key, "org");
            ReadRegAndAddRow(key, "room");
            ReadRegAndAddRow(key, "surname");
            ReadRegAndAddRow(key, "team");
            ReadRegAndAddRow(key, "userid");
            helper.CloseTable();
            return 0;
        }
    }
}

/*
 * Tests call Execute against the registry, seed the assetform and userform subkeys, then load the
 * XML written to a temp file and check cell values, exit codes and well-formedness. The
 * constructor clears the key tree so each test starts from no keys. Value finds a cell by table
 * name and row name.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Win32;
using Xunit;

namespace Demographics.Tests
{
    /// <summary>
    /// Runs Execute against the registry that MONO_REGISTRY_PATH points at; one class, since the registry is one per process.
    /// </summary>
    public class DemographicsCollectorTests
    {
        private const string Keys = "SOFTWARE\\IBM\\System Information Gatherer\\Demographics";

        public DemographicsCollectorTests()
        {
            Assert.NotNull(Environment.GetEnvironmentVariable("MONO_REGISTRY_PATH"));
            // Passing false means a missing tree is not an error, so the first run on a fresh
            // registry does not throw.
            Registry.LocalMachine.DeleteSubKeyTree(Keys, false);
        }

        [Fact]
        public void WritesBothTablesWithGivenAndUnsetValues()
        {
            RegistryKey asset = Registry.LocalMachine.CreateSubKey(Keys + "\\assetform");
            asset.SetValue("assettag", "A-1");
            // Floor is stored as an integer and is expected back as the text "4".
            asset.SetValue("floor", 4);
            Registry.LocalMachine.CreateSubKey(Keys + "\\userform").SetValue("surname", "Smith");
            string path = Path.GetTempFileName();

            Assert.Equal(0, DemographicsCollector.Execute(path));

            XDocument report = XDocument.Load(path);
            Assert.Equal("A-1", Value(report, "Asset Demographics", "assettag"));
            // Unset text fields are expected as "unknown", but unset floor in the user table is
            // expected as "0".
            Assert.Equal("unknown", Value(report, "Asset Demographics", "address_1"));
            Assert.Equal("4", Value(report, "Asset Demographics", "floor"));
            Assert.Equal("Smith", Value(report, "User Demographics", "surname"));
            Assert.Equal("unknown", Value(report, "User Demographics", "email"));
            Assert.Equal("0", Value(report, "User Demographics", "floor"));
        }

        [Fact]
        public void WritesNoTableWithoutKeys()
        {
            string path = Path.GetTempFileName();

            Assert.Equal(0, DemographicsCollector.Execute(path));

            // Without keys the section is still written, but it holds no tables.
            Assert.Empty(XDocument.Load(path).Root.Element("SECTION").Elements());
        }

        [Fact]
        public void FailsOnFloorStoredAsStringAndLeavesWellFormedXml()
        {
            Registry.LocalMachine.CreateSubKey(Keys + "\\assetform").SetValue("floor", "4");
            string path = Path.GetTempFileName();

            // A string-typed floor makes Execute return 1, yet the file must still load with
            // REPORT as its root.
            Assert.Equal(1, DemographicsCollector.Execute(path));

            Assert.Equal("REPORT", XDocument.Load(path).Root.Name.LocalName);
        }

        [Fact]
        public void FailsOnPathInMissingFolder()
        {
            // A fresh GUID folder cannot exist, so opening the file fails.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString(), "report.xml");

            Assert.Equal(1, DemographicsCollector.Execute(path));
        }

        private static string Value(XDocument report, string table, string name)
        {
            // The row is the one whose first STR holds the name, and the value is its last STR;
            // Single throws if the table or row is missing or repeated.
            return report.Descendants("TABLE").Single(t => (string) t.Attribute("name") == table)
                .Elements("ROW").Single(r => r.Elements("STR").First().Value == name)
                .Elements("STR").Last().Value;
        }
    }
}

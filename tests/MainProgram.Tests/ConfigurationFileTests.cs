/*
 * Checks MainForm's configuration file handling. Values survive saving and reopening, and XML
 * comments inside elements are passed over when opening. A file with another root element is
 * refused and the current configuration object is kept. IsModified follows changes against what
 * was last saved. Each test works in a temporary folder that the constructor creates and Dispose
 * deletes with its contents. Channel builds the one-entry hardware lists the last test swaps in.
 */
using System;
using System.IO;
using System.Xml;
using ConfigurationXMLParser;
using ConfXMLFileDef;
using MainProgram;
using Xunit;

namespace MainProgram.Tests
{
    public class ConfigurationFileTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "cfgtest" + Guid.NewGuid().ToString("N"));

        public ConfigurationFileTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        [Fact]
        public void SavedConfigurationOpensWithTheSameValues()
        {
            string file = Path.Combine(_folder, "setup.cantrace");
            using (MainForm form = new MainForm())
            {
                cantrace_config config = form.Parser.m_XMLConfigurations;
                config.log.UserSelectedFileName = @"C:\logs\bus.asc";
                config._generalSettings.PAUSEBUFFERSIZE = 1234;
                // One entry with OPEN_EXCLUSIVE set; reading it back casts the first list element
                // to active_can_interface.
                config._hardwareInterfases.activeCanInterfaseList.Add(new active_can_interface { OPEN_EXCLUSIVE = true });
                form.SaveConfiguration(file);
                // Saving sets the window title to end with the file's path.
                Assert.EndsWith(file, form.Text);
            }

            using (MainForm form = new MainForm(file))
            {
                cantrace_config config = form.Parser.m_XMLConfigurations;
                Assert.Equal(@"C:\logs\bus.asc", config.log.UserSelectedFileName);
                Assert.Equal(1234, config._generalSettings.PAUSEBUFFERSIZE);
                Assert.True(((active_can_interface)config._hardwareInterfases.activeCanInterfaseList[0]).OPEN_EXCLUSIVE);
                Assert.EndsWith(file, form.Text);
                Assert.False(form.IsModified);
            }

            // A comment inside an element of the file is passed over.
            XmlDocument document = new XmlDocument();
            // A comment becomes the first child of each of the three elements and the file is
            // saved again. A fresh form opening it must still read PAUSEBUFFERSIZE and
            // OPEN_EXCLUSIVE.
            document.Load(file);
            foreach (string element in new[] { "generalSettings", "canopenNodeScannerTabConfig", "activeCanInterfase" })
                document.GetElementsByTagName(element)[0].PrependChild(document.CreateComment("note"));
            document.Save(file);
            using (MainForm form = new MainForm())
            {
                form.OpenConfiguration(file);
                Assert.Equal(1234, form.Parser.m_XMLConfigurations._generalSettings.PAUSEBUFFERSIZE);
                Assert.True(((active_can_interface)form.Parser.m_XMLConfigurations._hardwareInterfases.activeCanInterfaseList[0]).OPEN_EXCLUSIVE);
            }
        }

        [Fact]
        public void FileWithAnotherRootIsRefusedAndTheConfigurationStays()
        {
            string file = Path.Combine(_folder, "other.cantrace");
            File.WriteAllText(file, "<settings><ShowTabs/></settings>");
            using (MainForm form = new MainForm())
            {
                // The reference is kept so the check can require the very same object after the
                // failed open, not just equal values.
                cantrace_config before = form.Parser.m_XMLConfigurations;
                Assert.Throws<XMLParserException>(() => form.OpenConfiguration(file));
                Assert.Same(before, form.Parser.m_XMLConfigurations);
                Assert.Null(form.ConfigFileName);
            }
        }

        [Fact]
        public void ChangeAfterSavingIsSeenAndSavingClearsIt()
        {
            string file = Path.Combine(_folder, "changed.cantrace");
            using (MainForm form = new MainForm())
            {
                Assert.False(form.IsModified);
                form.Parser.m_XMLConfigurations.log.LoggingActive = true;
                Assert.True(form.IsModified);
                form.SaveConfiguration(file);
                Assert.False(form.IsModified);

                // The channel setup hands back new channel entries; one that differs only in loop
                // playback or in the FD bus speed is a change.
                form.Parser.m_XMLConfigurations._hardwareInterfases = Channel(entry => { });
                // Saving right after assigning a default one-entry list makes that list the saved
                // state, so each later list differs from it in one field only. The bus speed list
                // leaves LOOPPLAYBACK at its default, so the speed alone makes the form modified.
                form.SaveConfiguration(file);
                form.Parser.m_XMLConfigurations._hardwareInterfases = Channel(entry => entry.LOOPPLAYBACK = true);
                Assert.True(form.IsModified);
                form.Parser.m_XMLConfigurations._hardwareInterfases = Channel(entry => entry.CANFDBUSSPEED = 2000000);
                Assert.True(form.IsModified);
            }
        }

        /// <summary>
        /// Returns a list holding one default entry after change has been applied to it.
        /// </summary>
        private static hardware_interfaces Channel(Action<active_can_interface> change)
        {
            hardware_interfaces hardware = new hardware_interfaces();
            active_can_interface entry = new active_can_interface();
            change(entry);
            hardware.activeCanInterfaseList.Add(entry);
            return hardware;
        }
    }
}

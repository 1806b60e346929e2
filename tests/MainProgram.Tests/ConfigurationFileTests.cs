using System;
using System.IO;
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
                form.SaveConfiguration(file);
                Assert.EndsWith(file, form.Text);
            }

            using (MainForm form = new MainForm(file))
            {
                cantrace_config config = form.Parser.m_XMLConfigurations;
                Assert.Equal(@"C:\logs\bus.asc", config.log.UserSelectedFileName);
                Assert.Equal(1234, config._generalSettings.PAUSEBUFFERSIZE);
                Assert.EndsWith(file, form.Text);
                Assert.False(form.IsModified);
            }
        }

        [Fact]
        public void FileWithAnotherRootIsRefusedAndTheConfigurationStays()
        {
            string file = Path.Combine(_folder, "other.cantrace");
            File.WriteAllText(file, "<settings><ShowTabs/></settings>");
            using (MainForm form = new MainForm())
            {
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
            }
        }
    }
}

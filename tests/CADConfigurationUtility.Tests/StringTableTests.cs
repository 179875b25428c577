using Xunit;

namespace CADConfigurationUtility.Tests
{
    /// <summary>
    /// The string table laid into the install tree, read by CADConfig.getLocalizedString, which finds
    /// a key by plain text search: a key that stands inside a longer key must still give its own text.
    /// </summary>
    public class StringTableTests
    {
        private static readonly string[] Keys = { "CONFIG_SUCCESS", "UNCONFIG_SUCCESS", "UNINSTALL", "UNINSTALL_WARN" };

        public StringTableTests()
        {
            Installed.Use();
        }

        [Fact]
        public void EachKeyGivesItsOwnWholeText()
        {
            var config = new CADConfig();
            string configured = config.getLocalizedString("CONFIG_SUCCESS");
            string unconfigured = config.getLocalizedString("UNCONFIG_SUCCESS");
            string uninstallButton = config.getLocalizedString("UNINSTALL");
            string uninstallWarning = config.getLocalizedString("UNINSTALL_WARN");

            Assert.NotEqual(configured, unconfigured);
            Assert.NotEqual(uninstallButton, uninstallWarning);
            foreach (string text in new[] { configured, unconfigured, uninstallButton, uninstallWarning })
            {
                Assert.False(string.IsNullOrWhiteSpace(text));
                Assert.DoesNotContain("<", text);
                Assert.DoesNotContain("[", text);
                foreach (string key in Keys)
                    Assert.DoesNotContain(key, text);
            }
            // Callers glue the result messages to a product name, as in "NX  Workbench PlugIn" + text.
            Assert.StartsWith(" ", configured);
            Assert.StartsWith(" ", unconfigured);
        }

        [Fact]
        public void AKeyTheTableLacksComesBackInBrackets()
        {
            Assert.Equal("[NO_SUCH_MESSAGE]", new CADConfig().getLocalizedString("NO_SUCH_MESSAGE"));
        }
    }
}

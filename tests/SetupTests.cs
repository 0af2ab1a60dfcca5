/*
 * Runs the plugin's setup through PluginTest.Setup, clicking slots and typing into the input
 * dialogs. It then checks what reaches config.xml, the language file and the running plugin.
 */
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace Tests
{
	/// <summary>The plugin's two-page setup as the host opens it.</summary>
	public class SetupTests : PluginTest
	{
		[Fact]
		public void OkStoresSettingsAndNextShowRestartsProgram()
		{
			Start("EXE", Program, "CMD", "-x");
			plugin.CF_pluginShow();

			Assert.Equal(DialogResult.OK, Setup(Press("Arguments"), Type("one & two"), Press("Fullscreen"), Press("OK")));
			// The argument text is stored HTML-encoded inside the XML, so the file's text reads
			// &amp; where the user typed &.
			Assert.Equal("one &amp; two", OnDisk(ConfigFile, "/APPCONFIG/CMD"));
			Assert.Equal("False", OnDisk(ConfigFile, "/APPCONFIG/FULLSCREEN"));

			// After OK, the next show starts the program again with the new arguments.
			plugin.CF_pluginShow();
			Assert.Equal(2, Started.Length);
			Assert.EndsWith("|one & two", Started[1]);
		}

		[Fact]
		public void CancelSavesNothing()
		{
			Start();
			string before = File.ReadAllText(ConfigFile);

			Assert.Equal(DialogResult.Cancel, Setup(Press("Arguments"), Type("changed"), Press("Cancel")));
			Assert.Equal(before, File.ReadAllText(ConfigFile));
			// Cancel reads config.xml again, which drops the typed arguments from memory too.
			Assert.Equal("", plugin.pluginConfig.ReadField("/APPCONFIG/CMD"));
		}

		[Fact]
		public void SecondPageHoldsBottomOffset()
		{
			Start();
			Setup(Press("Next"), Press("Bottom offset"), Type("15"), Press("OK"));
			Assert.Equal("15", OnDisk(ConfigFile, "/APPCONFIG/BOTTOM_OFFSET"));
		}

		[Fact]
		public void DisplayNameGoesUnencodedToLanguageFile()
		{
			Start();
			Setup(Press("Display name"), Type("Me & You"), Press("OK"));
			Assert.Equal("Me & You", OnDisk(LangFile, "/APPLANG/APPLOADER/DISPLAYNAME"));
			Assert.Equal("Me & You", plugin.CF_params.displayName);
		}
	}
}

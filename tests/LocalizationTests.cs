/*
 * Checks the translation texts, their help files and the saved settings against the program's data
 * files and the source tree. SourceFolder walks up from the test binaries to the folder holding
 * src/Chronoport.csproj, and the instrument tests also use it to find their script. These tests
 * load values into the shared Localizer and AppSettings instances, and those values stay in place
 * after each test.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Chronoport.Tests
{
    public class LocalizationTests
    {
        public LocalizationTests()
        {
            // The program reads its data files relative to the folder it starts in.
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
        }

        internal static string SourceFolder()
        {
            DirectoryInfo folder = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!File.Exists(Path.Combine(folder.FullName, "src", "Chronoport.csproj")))
            {
                folder = folder.Parent;
            }
            return folder.FullName;
        }

        [Fact]
        public void TextsHoldEveryTranslatedKeyInEachLanguage()
        {
            // Collects every distinct key passed as a string literal to a Translate( call under
            // src; keys built at run time are not found.
            string[] keys = Directory.GetFiles(Path.Combine(SourceFolder(), "src"), "*.cs", SearchOption.AllDirectories)
                .SelectMany(file => Regex.Matches(File.ReadAllText(file), "Translate\\(\\s*\"(\\w+)\"").Cast<Match>())
                .Select(match => match.Groups[1].Value).Distinct().ToArray();
            Utilities.Localizer.TranslationList languages = Utilities.Localizer.LoadLanguageList(Protocol.AppSettings.Instance.TextsPath);
            // The lower bounds make sure the scan and the language list found something, so the
            // loop below cannot pass by checking nothing.
            Assert.True(keys.Length > 30);
            Assert.True(languages.Entries().Count >= 2);

            foreach (Graphics.Pair<string, string> language in languages.Entries())
            {
                // Each listed language is loaded in turn into the shared localizer before every
                // key is checked.
                Utilities.Localizer.Instance().LoadTranslations(Protocol.AppSettings.Instance.TextsPath, language.Key());
                foreach (string key in keys)
                {
                    // A key with no text comes back starting with #NOTRANS; the message names the
                    // language and the key.
                    Assert.False(Utilities.Localizer.Translate(key).StartsWith("#NOTRANS"), language.Key() + ": " + key);
                }
                // Every language lists its help file where Help > Help opens it.
                Assert.True(File.Exists("Data/ChronoportHelp-" + language.Key() + ".chm"), language.Key());
            }
        }

        [Fact]
        public void LanguageSwitchChangesTheTexts()
        {
            Utilities.Localizer.Instance().LoadTranslations(Protocol.AppSettings.Instance.TextsPath, "pl");
            Assert.Equal("Plik", Utilities.Localizer.Translate("MenuItem_File"));
            Assert.Equal("pl", Utilities.Localizer.Instance().Language());

            Utilities.Localizer.Instance().LoadTranslations(Protocol.AppSettings.Instance.TextsPath, "en");
            Assert.Equal("File", Utilities.Localizer.Translate("MenuItem_File"));
            // An unknown key does not throw; it returns a #NOTRANS-prefixed text.
            Assert.StartsWith("#NOTRANS", Utilities.Localizer.Translate("No_Such_Key"));
        }

        [Fact]
        public void SettingsSavedLoadAgain()
        {
            Protocol.AppSettings settings = Protocol.AppSettings.Instance;
            // Loads first so the stored values can be put back at the end.
            settings.Load();
            string port = settings.comPort, language = settings.language;
            settings.comPort = "/dev/ttyUSB5";
            settings.language = "pl";
            settings.Save();
            // Blanking the fields shows that the next Load reads the saved values rather than
            // keeping the ones in memory.
            settings.comPort = "";
            settings.language = "";

            Assert.True(settings.Load());
            Assert.Equal("/dev/ttyUSB5", settings.comPort);
            Assert.Equal("pl", settings.language);
            settings.comPort = port;
            settings.language = language;
            settings.Save();
            // When the port was empty before, the COM_Port value written by the restoring Save is
            // deleted from the registry key.
            if (port == "")
            {
                using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(settings.RegistryPath, true))
                {
                    key.DeleteValue("COM_Port");
                }
            }
        }
    }
}

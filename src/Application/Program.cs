/*
 * Starts the desktop app in a fixed order: load settings, pick and load a translation, start the
 * background port monitor, then show an optional splash window followed by the main window.
 * Settings must load first, because both the language choice and the monitor's saved port read
 * them.
 */
using System;

namespace Application
{
    static class Program
    {
		[STAThread]
		static void Main()
		{
			System.Windows.Forms.Application.EnableVisualStyles();
			System.Windows.Forms.Application.SetCompatibleTextRenderingDefault(false);
            Protocol.AppSettings.Instance.Load();
            InitializeLanguage();
            // The port search starts before any window opens, so it runs on its own thread while
            // the splash is showing.
            Protocol.AppContext.Instance.Monitor.Start();
            if (Protocol.AppSettings.Instance.useSplashWindow)
            {
                // Run blocks until the splash closes, either by its timer or at once when no
                // splash image exists; only then does the main window start.
                System.Windows.Forms.Application.Run(new Forms.SplashForm());
            }

            System.Windows.Forms.Application.Run(new Forms.MainForm());
        }

        static void InitializeLanguage()
        {
            string language;
            Utilities.Localizer.TranslationList languages = Utilities.Localizer.LoadLanguageList(Protocol.AppSettings.Instance.TextsPath);
            // The saved language is used if set and listed, then the system culture code if
            // listed; "en" is the last fallback and is not checked against the list.
            if (Protocol.AppSettings.Instance.language != "" && languages.Contains(Protocol.AppSettings.Instance.language))
            {
                language = Protocol.AppSettings.Instance.language;
            }
            else if (languages.Contains(Utilities.Localizer.CurrentCultureCode()))
            {
                language = Utilities.Localizer.CurrentCultureCode();
            }
            else
            {
                language = "en";
            }
            try
            {
                Utilities.Localizer.Instance().LoadTranslations(Protocol.AppSettings.Instance.TextsPath, language);
                // The choice is stored only after its translations load; on failure the message is
                // shown, the old setting is kept and startup goes on.
                Protocol.AppSettings.Instance.language = language;
            }
            catch
            {
                System.Windows.Forms.MessageBox.Show(Protocol.AppSettings.Instance.TextsPath + "\n\nCannot read translation file.\n{german}.\nBłąd odczytu pliku z tłumaczeniami.");
            }
        }
    }
}

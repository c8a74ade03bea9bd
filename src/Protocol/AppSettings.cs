/*
 * Keeps the COM port, language and splash flag in one shared instance, moved to and from a key
 * under the current user's registry hive. Load reads only string-typed values and returns false
 * when the key is missing or a read throws; fields read before the exception keep their new
 * values. Save writes the port and language but not the splash flag.
 */
using System;
using System.Windows.Forms;
using System.IO.Ports;
using Microsoft.Win32;

namespace Protocol
{
    class AppSettings
    {
		public readonly string TextsPath = "Data/Texts.xml";
		public readonly string RegistryPath = "Software\\Eltetor\\Chronoport";
        
        public string comPort = "";
        public string language = "";
        public bool useSplashWindow = true;
        
        private static readonly AppSettings _instance = new AppSettings();
        public static AppSettings Instance { get { return _instance; } }

        private AppSettings() { }

        public bool Load()
        {
			try
			{
				using (RegistryKey RegKey = Registry.CurrentUser.OpenSubKey(RegistryPath))
				{
					// not exists
					if (RegKey == null)
					{
						return false;
					}

					// verify COM PORT
					if (RegKey.GetValueKind("COM_Port") == RegistryValueKind.String)
					{
						comPort = (string)RegKey.GetValue("COM_Port");
					}

					// verify Language attribute
					if (RegKey.GetValueKind("Language") == RegistryValueKind.String)
					{
						language = (string)RegKey.GetValue("Language");
					}

					// verify show slpash window attribute
					if (RegKey.GetValueKind("UseSplashWindow") == RegistryValueKind.String)
					{
						// The flag is stored as text; only a value parsing to 1 turns it on, and
						// non-numeric text throws, so Load returns false.
						useSplashWindow = (Convert.ToInt32((string)RegKey.GetValue("UseSplashWindow")) == 1);
					}
				}
			}
			catch
			{
				return false;
			}
			return true;
        }


        public Boolean Save()
        {
			// Opens the key writable, or creates it when absent.
			RegistryKey RegKey = Registry.CurrentUser.OpenSubKey(RegistryPath, true);

			if (RegKey == null)
			{RegKey = Registry.CurrentUser.CreateSubKey(RegistryPath);}

			using (RegKey)
            {
				if (RegKey == null)
					throw new Codec.CodecException("Cannot create registry key for the application config");


                // An empty port leaves any stored port unchanged, while the language is written
                // even when empty.
                if (comPort != "")
                {
                    RegKey.SetValue("COM_Port", comPort);
                }

				RegKey.SetValue("Language", language);
			}

			return true;
        }
    }
}

/*
 * Holds one process-wide table of translated strings. LoadTranslations reads the translations
 * section of an XML file and takes each entry's id attribute and the child element named by the
 * language. It turns escaped newlines and tabs into real ones and stores the pairs. Translate
 * looks keys up in that table and returns a marked placeholder for any key not loaded.
 * LoadLanguageList reads the languages section of the same kind of file into an ordered list and
 * leaves the table alone. Both loaders set XmlResolver to null, so external references in the file
 * are not fetched.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;

using Codec;
using Graphics;
using Protocol;

namespace Utilities
{
    class Localizer
    {
        /// <summary>
        /// Built with the class, so Translate works, returning placeholders, before any file is
        /// loaded.
        /// </summary>
        static readonly Localizer instance = new Localizer();
        /// <summary>
        /// Keeps pairs in file order and accepts repeated keys; Contains scans the list from the
        /// start.
        /// </summary>
        public class TranslationList
        {
            public TranslationList() {}

            private List<Pair<string,string>> translations = new List<Pair<string,string>>();

            public List<Pair<string,string>> Entries() {
                return translations;
            }
            void Entries( List<Pair<string,string>> value ) {
                translations = value;
            }

            public void Add( string id, string value )
            {
                Entries().Add( new Pair<string,string>( id, value ) );
            }
            public bool Contains( string key )
            {
                foreach( Pair<string,string> p in Entries() )
                    if( p.Key() == key )
                        return true;
                return false;
            }
        }
        #region fields
        /// <summary>
        /// Filled only by LoadTranslations, which clears it first; the static Translate reads it
        /// through the single instance.
        /// </summary>
        private Dictionary<string, string> Trads = new Dictionary<string, string>();
        private string SelectedLang;
        #endregion

        private Localizer()
        {
            Language( "" );
        }

        #region properties
        public static Localizer Instance()
        {
            return instance;
        }
        public string Language()
        {
            return SelectedLang;
        }
        private void Language(string value)
        {
            SelectedLang = value;
        }
        #endregion

        /// <summary>
        /// Get the two first letters of the current culture, lowercased.
        /// </summary>
        public static string CurrentCultureCode()
        {
            // Takes the first two characters of the culture name, so "fr-FR" gives "fr". A name
            // shorter than two characters makes Substring throw.
            return Thread.CurrentThread.CurrentCulture.Name.Substring( 0, 2 ).ToLower();
        }

        public static string Translate( string key )
        {
            string value;

            // A missing key does not throw; the result begins with a marker and the key, so gaps
            // show up on screen.
            if( instance.Trads.TryGetValue( key, out value ) )
                return value;
            else
                return "#NOTRANS: " + key;
        }

        /// <summary>
        /// Load an XML file containing the list of languages supported by the application.
        /// </summary>
        /// <param name="file">Full path to a file</param>
        public static TranslationList LoadLanguageList( string file )
        {
            if( !File.Exists( file ) )
            {
                throw new CodecException("LANG FILE MISSING");
            }

            TranslationList data = new TranslationList();

            using( FileStream fs = File.OpenRead( file ) )
            {
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load( fs );
                
                // SelectSingleNode with a bare name matches a direct child of the document, so the
                // file's root element must have this name. If the root or the section is missing,
                // the null result makes the next call throw.
                XmlNode root = doc.SelectSingleNode( "ChronoportLocalisation" );
                XmlNode node = root.SelectSingleNode( "languages" );
                
                foreach( XmlNode child in node )
                {
                    // Every child of the languages node needs an id attribute; its inner text
                    // becomes the paired value.
                    XmlNode id = child.Attributes.GetNamedItem( "id" );
                    data.Add( id.Value, child.InnerText );
                }
            }
            return data;
        }

        /// <summary>
        /// Loads an XML file containing all translastions
        /// in the desired language.
        /// </summary>
        /// <param name="file">Full path to a file</param>
        /// <param name="lang">Name of the language element to read</param>
        public void LoadTranslations( string file, string lang )
        {
            // The old table is cleared before the file is even checked, so a failed load leaves
            // Translate with no entries.
            Trads.Clear();
            // Language stays empty until the whole file has loaded; only the method's end sets it.
            Language( "" );
        
            if( !File.Exists( file ) )
            {
                throw new CodecException("LANG FILE MISSING");
            }

            //
            // load document
            //
            try
            {
                using( FileStream fs = File.OpenRead( file ) )
                {
                    XmlDocument doc = new XmlDocument();
                    doc.XmlResolver = null;
                    doc.Load( fs );
                    
                    XmlNode root = doc.SelectSingleNode( "ChronoportLocalisation" );
        
                    XmlNode node = root.SelectSingleNode("translations");
                    
                    XmlNodeList entries = node.SelectNodes("entry");
                    
                    {
                        int entry_num = 1;
                        foreach( XmlNode child in entries )
                        {
                            // obtain ID
                            XmlAttributeCollection attributes = child.Attributes;
                            string id = "";
                            foreach( XmlAttribute att in attributes )
                            {
                                if( att.Name == "id" )
                                    id = att.Value;
                            }
                            // An entry with no id, or an empty one, stops the load; the message
                            // carries the entry's one-based position.
                            if( id == "" )
                            {
                                throw new RuntimeCodecException( String.Format( Translate( "ERR_XML_No_ID_Attribute" ), entry_num ) );
                            }
        
                            //
                            // store pair <ID,VALUE>
                            //
                            XmlNode translation = child.SelectSingleNode(lang);
                            // An entry without an element for the language gives a null node and
                            // throws here, and the catch below turns that into the load error.
                            string val = translation.InnerText;
                            // The C# literal is two backslashes followed by n, so file text with a
                            // doubled backslash before n becomes a real newline, while a single
                            // backslash before n stays as written. The tab line works the same
                            // way.
                            val = val.Replace( "\\\\n","\n" );
                            val = val.Replace( "\\\\t","\t" );
        
                            // A repeated id keeps the first value and only shows a message;
                            // loading goes on.
                            if( Trads.ContainsKey( id ) )
                            {
                                Checksums.ShowMessage( String.Format( Translate( "ERR_XML_Duplicate_Entry" ), entry_num, id, val ) );
                            }
                            else
                            {
                                Trads.Add( id, val );
                            }
        
                            entry_num++;
                        }
                    }
                }
            }
            catch( Exception ex )
            {
                // Every failure inside the try, including the missing-id exception, is shown in a
                // message box and rethrown as a new exception that carries only this text.
                string msg = "XML translation file loading error:\n" + ex.Message;
                MessageBox.Show(msg);
                throw new RuntimeCodecException(msg);
            }
            // Reached only after every entry has loaded, so Language names a language only when
            // the table is complete.
            Language( lang );
        }

    }
}

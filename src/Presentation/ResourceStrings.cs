/*
 * Gives access to the assembly's embedded string resources through one shared ResourceManager and
 * an optional culture override.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace Presentation
{
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    class ResourceStrings
    {
        static global::System.Resources.ResourceManager resourceMan;
        static global::System.Globalization.CultureInfo resourceCulture;

        /// <summary>
        /// All members are static, so no instance is needed.
        /// </summary>
        internal ResourceStrings()
        {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                // The manager is created on first use for a fixed resource base name in this
                // assembly and kept for all later calls.
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager manager = new global::System.Resources.ResourceManager("Chronoport.Resource1", typeof(ResourceStrings).Assembly);
                    resourceMan = manager;
                }

                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            // Holds a culture override, which stays null until a caller assigns one.
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }
    }
}

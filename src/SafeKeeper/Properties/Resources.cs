// Strongly typed access to Resources.resx, in the manner of a Visual Studio Resources.Designer.cs.
// The images are blank placeholders: the original art is missing.
namespace SafeKeeper.Properties
{
    using System.Drawing;
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// Gives typed access to the SafeKeeper.Properties.Resources resources of this assembly. Every
    /// member is static, and each image is fetched from the resource manager on every access rather
    /// than kept.
    /// </summary>
    [System.Diagnostics.DebuggerNonUserCode()]
    [System.Runtime.CompilerServices.CompilerGenerated()]
    internal class Resources
    {
        /// <summary>
        /// Created on the first use of ResourceManager and reused after that.
        /// </summary>
        private static ResourceManager resourceMan;
        /// <summary>
        /// Null until Culture is set. While it is null, the resource manager looks resources up for
        /// the current UI culture.
        /// </summary>
        private static CultureInfo resourceCulture;

        internal Resources() { }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                // The base name must match the name of the embedded resources, or the lookups
                // fail.
                if (resourceMan == null)
                    resourceMan = new ResourceManager("SafeKeeper.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        /// <summary>
        /// Each image property looks up its own name with resourceCulture and casts the result to
        /// Bitmap. A name missing from the resources gives null, and an entry that is not a Bitmap
        /// makes the cast throw.
        /// </summary>
        internal static Bitmap add { get { return (Bitmap)ResourceManager.GetObject("add", resourceCulture); } }
        internal static Bitmap books { get { return (Bitmap)ResourceManager.GetObject("books", resourceCulture); } }
        internal static Bitmap delete { get { return (Bitmap)ResourceManager.GetObject("delete", resourceCulture); } }
        internal static Bitmap export { get { return (Bitmap)ResourceManager.GetObject("export", resourceCulture); } }
        internal static Bitmap files { get { return (Bitmap)ResourceManager.GetObject("files", resourceCulture); } }
        internal static Bitmap format { get { return (Bitmap)ResourceManager.GetObject("format", resourceCulture); } }
        internal static Bitmap help { get { return (Bitmap)ResourceManager.GetObject("help", resourceCulture); } }
        internal static Bitmap import { get { return (Bitmap)ResourceManager.GetObject("import", resourceCulture); } }
        internal static Bitmap exit { get { return (Bitmap)ResourceManager.GetObject("exit", resourceCulture); } }
        internal static Bitmap change_pin { get { return (Bitmap)ResourceManager.GetObject("change_pin", resourceCulture); } }
        internal static Bitmap read_only { get { return (Bitmap)ResourceManager.GetObject("read_only", resourceCulture); } }
        internal static Bitmap reserved { get { return (Bitmap)ResourceManager.GetObject("reserved", resourceCulture); } }
        internal static Bitmap settings { get { return (Bitmap)ResourceManager.GetObject("settings", resourceCulture); } }
        internal static Bitmap background { get { return (Bitmap)ResourceManager.GetObject("background", resourceCulture); } }
        internal static Bitmap tools { get { return (Bitmap)ResourceManager.GetObject("tools", resourceCulture); } }
        internal static Bitmap unlock_pin { get { return (Bitmap)ResourceManager.GetObject("unlock_pin", resourceCulture); } }
        internal static Bitmap change_puk { get { return (Bitmap)ResourceManager.GetObject("change_puk", resourceCulture); } }
    }
}

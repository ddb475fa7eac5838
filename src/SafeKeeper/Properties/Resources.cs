// Strongly typed access to Resources.resx, in the manner of a Visual Studio Resources.Designer.cs.
// The images are blank placeholders: the original art is missing.
namespace SafeKeeper.Properties
{
    using System.Drawing;
    using System.Globalization;
    using System.Resources;

    [System.Diagnostics.DebuggerNonUserCode()]
    [System.Runtime.CompilerServices.CompilerGenerated()]
    internal class Resources
    {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        internal Resources() { }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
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

        internal static Bitmap bmx { get { return (Bitmap)ResourceManager.GetObject("bmx", resourceCulture); } }
        internal static Bitmap bmy { get { return (Bitmap)ResourceManager.GetObject("bmy", resourceCulture); } }
        internal static Bitmap bmz { get { return (Bitmap)ResourceManager.GetObject("bmz", resourceCulture); } }
        internal static Bitmap bna { get { return (Bitmap)ResourceManager.GetObject("bna", resourceCulture); } }
        internal static Bitmap bnb { get { return (Bitmap)ResourceManager.GetObject("bnb", resourceCulture); } }
        internal static Bitmap bnc { get { return (Bitmap)ResourceManager.GetObject("bnc", resourceCulture); } }
        internal static Bitmap bnd { get { return (Bitmap)ResourceManager.GetObject("bnd", resourceCulture); } }
        internal static Bitmap bne { get { return (Bitmap)ResourceManager.GetObject("bne", resourceCulture); } }
        internal static Bitmap bnf { get { return (Bitmap)ResourceManager.GetObject("bnf", resourceCulture); } }
        internal static Bitmap bnh { get { return (Bitmap)ResourceManager.GetObject("bnh", resourceCulture); } }
        internal static Bitmap bni { get { return (Bitmap)ResourceManager.GetObject("bni", resourceCulture); } }
        internal static Bitmap bnk { get { return (Bitmap)ResourceManager.GetObject("bnk", resourceCulture); } }
        internal static Bitmap bnm { get { return (Bitmap)ResourceManager.GetObject("bnm", resourceCulture); } }
        internal static Bitmap bnn { get { return (Bitmap)ResourceManager.GetObject("bnn", resourceCulture); } }
        internal static Bitmap bno { get { return (Bitmap)ResourceManager.GetObject("bno", resourceCulture); } }
        internal static Bitmap bnp { get { return (Bitmap)ResourceManager.GetObject("bnp", resourceCulture); } }
        internal static Bitmap 㶺叓ʐ볗ᄠఁ촉芼 { get { return (Bitmap)ResourceManager.GetObject("㶺叓ʐ볗ᄠఁ촉芼", resourceCulture); } }
    }
}

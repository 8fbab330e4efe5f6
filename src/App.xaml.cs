using System.Windows;

namespace RenmeVan
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Read as the downloader's GitHub token; null or empty sends no token.
        /// </summary>
        public static object Session;
        public static object ActiveContext;
    }
}

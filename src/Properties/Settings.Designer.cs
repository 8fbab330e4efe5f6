namespace Properties
{
    internal sealed class AppSettings : global::System.Configuration.ApplicationSettingsBase
    {
        public AppSettings()
        {
        }

        private static AppSettings defaultInstance = ((AppSettings)(global::System.Configuration.SettingsBase.Synchronized(new AppSettings())));
    }
}

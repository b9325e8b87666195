namespace Utils.API
{
    /// <summary>
    /// Type de l'application en cours (service, WPF...), fixé au démarrage par AppTypeApi.New
    /// </summary>
    public static class AppTypeApi
    {
        private static AppType Instance = AppType.NONE;
        public static void New(AppType appType)
        {
            Instance = appType;
        }
        public static AppType get()
        {
            return Instance;
        }
    }
}

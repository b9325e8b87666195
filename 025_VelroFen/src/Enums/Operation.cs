namespace VelroFen.Enums
{
    /// <summary>
    /// Où se trouve la clé dans le fichier .config
    /// </summary>
    public enum Operation
    {
        AppSetting,
        ConnectionString,
        Setting
    }
}

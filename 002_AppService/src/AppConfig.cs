namespace AppService
{
    /// <summary>
    /// What the host app tells the framework about itself (ITSApplication.InitConfig).
    /// </summary>
    public class AppConfig
    {
        public string Name { get; set; }

        /// <summary>
        /// The sales site the build is for, for example "net" or "windows store".
        /// </summary>
        public string Site { get; set; }
    }
}

namespace UltData_Android.Models
{
    /// <summary>
    /// Holds two strings only, with no check that ConfigName names an existing file.
    /// </summary>
    public class SpecialPackageConfig
    {
        /// <summary>
        /// the file name of the configuration
        /// </summary>
        public string ConfigName { get; set; }

        /// <summary>
        /// the note of the configuration
        /// </summary>
        public string ConfigNote { get; set; }
    }
}

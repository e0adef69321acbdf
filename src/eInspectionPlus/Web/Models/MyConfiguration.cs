namespace eInspectionPlus.Web.Models
{
    /// <summary>
    /// The admin web's own settings (appsettings.json, section MyConfiguration).
    /// </summary>
    public class MyConfiguration
    {
        /// <summary>Address of the Web API the admin pages call (this program).</summary>
        public string WebAPIBase { get; set; }
    }
}

/*
 * Pairs a nullable list of configuration entries with one nullable Azure configuration record.
 */
using System.Collections.Generic;

namespace eInspectionPlus.Model.Master
{
   public class AppAzureConfigViewModel
    {
        public List<ApplicationConfiguration>? listAppConfig { get; set; }
        public AzureConfiguration? AzureConfig { get; set; }
    }
}

/*
 * Bundles configuration entries, functional points and service orders into one object; each list
 * is nullable and may be absent.
 */
using System.Collections.Generic;

namespace eInspectionPlus.Model.Master
{
    public class ActivityAppConfList
    {
        public List<ApplicationConfiguration>? ApplicationConfigurations { get; set; }

        public List<FunctionalPoint>? FunctionalPoints { get; set; } 

        public List<eInspectionPlus.Model.Common.ServiceOrder>? SOAuthorization { get; set; }
        
    }
}

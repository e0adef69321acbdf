/*
 * Describes one app build for a platform: its version and build number, whether it is active,
 * whether an update warning is shown or the update is mandatory, its update date and download URL.
 */
using System;

namespace eInspectionPlus.Model.Common
{
    public class AppVersions
    {
        public int AppVersionId { get; set; }
        public string AppPlatform { get; set; }
        public string VersionId { get; set; }
        public string BuildNo { get; set; }
        public bool IsActive { get; set; }
        public bool UpdateWarning { get; set; }
        public bool UpdateMandatory { get; set; }
        public DateTime UpdateDate { get; set; }
        public string AppDownloadURL { get; set; }
    }
}

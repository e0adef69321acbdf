/*
 * Holds one application image, as both its path and its raw bytes, per company and service center;
 * ApplicationImageManager.GetApplicationImage copies the id, path and bytes into its view.
 */
using System;

namespace eInspectionPlus.Data.Local.Models
{
    public class MstApplicationImages
    {
        public int AppImageId { get; set; }
        public string ImagePath { get; set; }
        public byte[] ImageData { get; set; }
        public string Company { get; set; }
        public string ServiceCenter { get; set; }
        public bool IsActive { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreatedOn { get; set; }
        public string ModifiedBy { get; set; }
        public DateTime? ModifiedOn { get; set; }
    }
}

/*
 * Names one Ixberia distributor, with a deleted flag.
 */
namespace eInspectionPlus.Data.Local.Models
{
    public class MstIxberiaDistributor
    {
        public int IxberiaDistributorId { get; set; }
        public string Distributor { get; set; }
        public bool IsDeleted { get; set; }
    }
}

/*
 * Pairs a required group name with an optional group identifier.
 */
namespace eInspectionPlus.Model.Master
{
    public class AzureADGroups
    {
        public string groupName { get; set; }

        public string? groupId { get; set; }
    }
}

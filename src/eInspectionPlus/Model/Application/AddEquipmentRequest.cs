/*
 * Plain property bag of ten string values; none has a default or any check, so each stays null
 * until a caller sets it.
 */
namespace eInspectionPlus.Model.Application;

public class AddEquipmentRequest
{
    public string Customer { get; set; }
    public string Model { get; set; }
    public string SerialNo { get; set; }
    public string CustomerMachine { get; set; }
    public string LineOfBusinessCode { get; set; }
    public string UserId { get; set; }
    public string Source { get; set; }
    public string TenantCode { get; set; }
    public string Culture { get; set; }
    public string Company { get; set; }
}

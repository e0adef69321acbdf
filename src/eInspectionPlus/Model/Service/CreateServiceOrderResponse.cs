/*
 * Uses the same ServiceOrderDetail type as the request wrapper.
 */
namespace eInspectionPlus.Model.Service
{
    public class CreateServiceOrderResponse
    {
        public ServiceOrderDetail? ServiceOrderDetail { get; set; }
    }
}

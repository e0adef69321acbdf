/*
 * Request wrapper around one ServiceOrderDetail, which holds a unit, service center, meter,
 * location, inspection and job code inputs, plus result fields for the order and segment numbers,
 * their creation errors, validation messages and a response.
 */
namespace eInspectionPlus.Model.Service
{
    public class CreateServiceOrderRequest
    {
        public ServiceOrderDetail? ServiceOrderDetail { get; set; }
    }

    public class ServiceOrderDetail
    {
        public string? UnitNo { get; set; }
        public string? ServiceCenter { get; set; }
        public string? MeterReading { get; set; }
        public string? MeterSequenceNo { get; set; }
        public string? Location { get; set; }
        public string? InspectionNumber { get; set; }

        public string? NonChargeableSegmentJobCodeUID { get; set; }

        public string? ChargeableSegmentJobCodeUID { get; set; }

        public string? OrderOrigin { get; set; }

        public string? OrderNumber { get; set; } = string.Empty;

        public string? OrderCreationErrors { get; set; } = string.Empty;

        public string? NonChargeableSegmentNo { get; set; } = string.Empty;

        public string? NonChargeableSegmentCreationErrors { get; set; } = string.Empty;

        public string? ChargeableSegmentNo { get; set; } = string.Empty;

        /// <summary>
        /// ChargeableSegmentCreationErrors and Response, unlike the other result fields, have no
        /// initializer and start null, so both null and empty text need handling.
        /// </summary>
        public string? ChargeableSegmentCreationErrors { get; set; }

        public string? ValidationMessages { get; set; } = string.Empty;

        public string? Response { get; set; }

    }
}

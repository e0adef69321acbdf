/*
 * A code and description pair of strings, both null until assigned.
 */
namespace eInspectionPlus.Model.Application
{
    public class ERPLOB
    {
        public string LOBCode { get; set; }

        public string LOBDescription { get; set; }

    }
}

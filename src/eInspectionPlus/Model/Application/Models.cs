/*
 * A model code and description pair, both plain strings.
 */
namespace eInspectionPlus.Model.Application
{
    public class Models
    {
        public string ModelCode { get; set; }

        public string ModelDesc { get; set; }


    }
}

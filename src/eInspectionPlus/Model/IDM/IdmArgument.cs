/*
 * One key, operator, value and logicalType condition; @operator escapes the C# keyword, and the
 * member is named operator.
 */
namespace eInspectionPlus.Model.IDM
{
    public class IdmArgument
    {
        public string key { get; set; }
        public string @operator { get; set; }
        public string value { get; set; }
        public string logicalType { get; set; }
    }
}

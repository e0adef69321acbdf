/*
 * Holds a numeric result with an error code, error message and validation type as text; Result
 * reads 0 and the strings null until assigned.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.VisualBasic;
using System.ComponentModel.DataAnnotations;

namespace eInspectionPlus.Model.Request
{
    public class LMSResponse
    {
        public int Result { get; set; }
        public string ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
        public string ValidationType { get; set; }
    }
}

/*
 * Stores a JwtToken string against a user id, with its creation date.
 */
using System;

namespace eInspectionPlus.Data.Local.Models
{
    public class TrnUserToken
    {
        public int UserTokenId { get; set; }
        public string JwtToken { get; set; }
        public int UserId { get; set; }
        public DateTime CreatedDate { get; set; }
    }
}

/*
 * Inspection and activity ids, a Functionalities list, a work order and two flag-and-message
 * pairs.
 */
using System.Collections.Generic;

namespace eInspectionPlus.Model.Application
{
    public class FunctionList
    {
        /// <summary>
        /// Starts Functions as an empty list so Add works at once; the public setter can still set
        /// it to null.
        /// </summary>
        public FunctionList()
        {
            Functions = new List<Functionalities>();
        }
        public int InspectionId { get; set; }
        public int ActivityId { get; set; }
        public List<Functionalities> Functions { get; set; }
        public string WorkOrder { get; set; }

        public bool IsExist { get; set; }
        public bool IsNotify { get; set; }
        public string ConfirmMessage { get; set; }

        public string ExistMessage { get; set; }
    }
}

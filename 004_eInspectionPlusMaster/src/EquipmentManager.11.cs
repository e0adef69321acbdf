using eInspectionPlus.Common;
using eInspectionPlus.IDM.Service;
using eInspectionPlus.Model;
using eInspectionPlus.Model.Common;
using eInspectionPlus.Model.Common.MobileModel;
using System.Data.Common;
using eInspectionPlus.Rental;
using eInspectionPlus.Equipment;
using Newtonsoft.Json.Linq;
using eInspectionPlus.Type;
using JsonSerializer = System.Text.Json.JsonSerializer;
using Sequence = eInspectionPlus.Model.Common.Sequence;
using eInspectionPlus.Data.Local.Models;
using static System.Net.WebRequestMethods;
using System.Security.AccessControl;
using Newtonsoft.Json; 

namespace eInspectionPlus.Master
{
    public partial class EquipmentManager
    {
  
    }
}

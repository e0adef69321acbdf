// Namespaces that the parts import but that hold no types in this program.
namespace eInspectionPlus.Data.Local.Interfaces { }
namespace eInspectionPlus.LocalDbNames { }
namespace eInspectionPlus.Data.Master.Repositories { }

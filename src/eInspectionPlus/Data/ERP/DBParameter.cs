/*
 * Holds the names of database command parameters as static read-only properties. Each getter
 * returns a fixed string that starts with the "@" prefix used for named parameters. No state is
 * kept, and nothing has to be called first, so any property can be read at any time.
 */
namespace eInspectionPlus.Data.ERP
{
  /// <summary>
  /// Every member is static, so values are read through the type name, and creating an instance
  /// adds nothing.
  /// </summary>
  public  class DBParameter
    {
        public static string Company { get { return "@Company"; } }
        public static string SONumber { get { return "@SONumber"; } }
        public static string CompanyName { get { return "@CompanyName"; } }
        public static string ServCntr { get { return "@ServCntr"; } }
        public static string ServCntrList { get { return "@ServCntrList"; } }
        /// <summary>
        /// PageIndex, PageSize and PageNo are three separate names; which of them a given command
        /// expects is not decided here.
        /// </summary>
        public static string PageIndex { get {return "@PageIndex";} }
        public static string PageSize { get {return "@PageSize";} }
        public static string PageNo { get {return "@PageNo";} }
        public static string SearchCriteria { get {return "@SearchCriteria";} }
        public static string Sorting { get {return "@Sorting";} }
        public static string EmpCode { get { return "@EmpCode";} }
        public static string JobCode { get { return "@JobCode";} }
        public static string UnitNo { get { return "@UnitNo";} }
        public static string PartNo { get { return "@PartNo";} }
        public static string OldUnitNo { get { return "@OldUnit";} }
      public static string SerialNo { get { return "@SerialNo"; } }
        public static string CustomerCode { get { return "@CustomerCode";} }
        public static string ModelCode { get { return "@Model";} }
        public static string IsTradeInOn { get { return "@IsTradeInOn";} }
        public static string RentReady { get { return "@RentReady";} }
        public static string ActivityType { get { return "@ActivityType";} }
        public static string AutoUpdateRenReady { get { return "@AutoUpdate";} }
        public static string EnableRentReadyOnActivity { get { return "@EnableRentReadyOnActivity"; } }
        public static string EnableActivitySequence { get { return "@EnableActivitySequence"; } }
        public static string DisableActivitySequence { get { return "@DisableActivitySequence"; } }
        public static string DisableRentReadyOnActivity { get { return "@DisableRentReadyOnActivity";} }
        public static string TransactionID { get { return "@TransactionID"; } }
        public static string IsInsertActivityInERP { get { return "@IsInsertActivityInERP"; } }
        public static string RentalContractNo { get { return "@RentalContractNo"; } }
        public static string RentalPositionNo { get { return "@RentalPositionNo"; } }
        public static string Origin { get { return "@Origin"; } }
        public static string ActivityMasterID { get {return "@ActivityMasterID";} }
        public static string ShowExpired { get { return "@ShowExpired"; } }
        public static string MeterReading { get { return "@MeterReading"; } }
        public static string MeterSequence { get { return "@MeterSequence"; } }
        public static string Barcode { get { return "@Barcode"; } }
        public static string ErpOwnerOffice { get { return "@ErpOwnerOffice"; } }
        public static string ErpCurrentOffice { get { return "@ErpCurrentOffice"; } }
        public static string AppCurrentOffice { get { return "@AppCurrentOffice"; } }
    }
}

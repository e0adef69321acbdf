/*
 * Reads and writes localization resources (resource keys with their labels per culture) in a
 * tenant's master database through stored procedures, and reads ERP language codes from the
 * tenant's ERP database. Most public methods first turn a tenant code into TenantData with
 * TenantHelper, then open a DBHelper on the needed database type and map reader rows into
 * Localization or SelectListItem objects. All writes go through SetLocalizationList in
 * pipe-delimited batches of up to 20 keys and report an "inserted|updated|deleted" total string.
 * GetColumns and GetLocals are shared by the read methods that build a MultiLanguage model. No
 * method reads or writes shared instance state, and every catch block rethrows to the caller.
 */
#region Using directives for LocalizationManager
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using Microsoft.AspNetCore.Mvc.Rendering;
using Newtonsoft.Json;
using eInspectionPlus.Data.Common;
using eInspectionPlus.Data.Local;
using eInspectionPlus.Model.Common;
#endregion

namespace eInspectionPlus.Master
{
    public class LocalizationManager
    {
        #region Variable declaration for LocalizationManager Class
        ConnectionSetting cs = new ConnectionSetting();
        #endregion

        #region Define constructer for LocalizationManager class
        /// <summary>
        /// This is default constructor for this class
        /// </summary>
        public LocalizationManager()
        {
            
        }
        #endregion

        #region Get Language Key/Values
        /// <summary>
        /// GetLocalization
        /// </summary>
        /// <param name="userCulture"></param>
        public List<eInspectionPlus.Model.Common.Localization> GetLocalization(string userCulture, string tenantCode)
        {
            // The catch block only rethrows with a bare throw;, which keeps the original stack
            // trace. Failures from the tenant lookup, the procedure call or a row conversion
            // therefore reach the caller unchanged. The same pattern is repeated in every method
            // below.
            try
            {
                TenantHelper tenantHelper = new TenantHelper();
                // DBHelper is built from this tenant data with DatabaseType.MASTER, so every read
                // in this method goes to that tenant's master database.
                TenantData tenantData = tenantHelper.GetTenantData(tenantCode);

                List<eInspectionPlus.Model.Common.Localization> lstLocalization = new List<eInspectionPlus.Model.Common.Localization>();

                DBHelper dB = new DBHelper(tenantData, DBHelper.DatabaseType.MASTER);

                List<System.Data.Common.DbParameter> parameters = new List<System.Data.Common.DbParameter>();
                // The culture string is the only filter passed to the procedure. Rows are kept in
                // whatever order the procedure returns them.
                parameters.Add(dB.GetParameter(eInspectionPlus.Data.Local.DBParameterLocal.Culture, userCulture));

                // The using block disposes the reader after all rows are mapped. The returned list
                // holds plain objects and does not depend on the open reader.
                using (DbDataReader reader = dB.GetDataReader(eInspectionPlus.Data.Local.DBPropertyLocal.GetLocalizationList, parameters, CommandType.StoredProcedure))
                {
                    // A null reader, or a reader with no rows, leaves the list empty, so the
                    // method returns an empty list rather than null.
                    if (reader != null)
                    {
                        if (reader.HasRows)
                        {
                            while (reader.Read())
                            {
                                eInspectionPlus.Model.Common.Localization _localization = new eInspectionPlus.Model.Common.Localization();

                                // ToString on a DBNull key or value gives an empty string.
                                // Convert.ToDateTime on a DBNull date throws InvalidCastException,
                                // so both date columns must be filled for every row.
                                _localization.ResourceKey = reader["ResourceKey"].ToString();
                                _localization.ResourceValue = reader["ResourceValue"].ToString();
                                _localization.CreatedOn = Convert.ToDateTime(reader["CreatedOn"]);
                                _localization.ModifiedOn = Convert.ToDateTime(reader["ModifiedOn"]);

                                lstLocalization.Add(_localization);
                            }
                        }
                    }
                }

                return lstLocalization;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// GetLocalizationForKey: the label of one resource key in the given culture.
        /// </summary>
        public string GetLocalizationForKey(string resourceKey, string userCulture, string tenantCode)
        {
            try
            {
                // This loads the whole culture list on every call and then filters in memory, so
                // each lookup costs one full procedure call. Matching uses ordinal, case-sensitive
                // string equality. If several rows share the key, the first one in reader order
                // wins, and a key with no match gives null.
                return GetLocalization(userCulture, tenantCode).Where(x => x.ResourceKey == resourceKey).Select(x => x.ResourceValue).FirstOrDefault();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// GetLocalizationData
        /// </summary>
        public List<eInspectionPlus.Model.Common.Localization> GetLocalizationData(Dictionary<string, string> dictionary)
        {
            try
            {
                TenantHelper tenantHelper = new TenantHelper();
                // The dictionary must hold TenantCode, LanguageCode and LastSyncDate. A missing
                // entry throws KeyNotFoundException before any database call is made.
                TenantData tenantData = tenantHelper.GetTenantData(dictionary["TenantCode"]);

                List<eInspectionPlus.Model.Common.Localization> lstLocalization = new List<eInspectionPlus.Model.Common.Localization>();

                DBHelper dB = new DBHelper(tenantData, DBHelper.DatabaseType.MASTER);

                List<System.Data.Common.DbParameter> parameters = new List<System.Data.Common.DbParameter>();
                parameters.Add(dB.GetParameter(eInspectionPlus.Data.Local.DBParameterLocal.LanguageCode, dictionary["LanguageCode"]));
                // No parsing is done here. LastSyncDate reaches the procedure as the exact string
                // it arrived as in the dictionary.
                parameters.Add(dB.GetParameter(eInspectionPlus.Data.Local.DBParameterLocal.LastSyncDate, dictionary["LastSyncDate"]));

                using (DbDataReader reader = dB.GetDataReader(eInspectionPlus.Data.Local.DBPropertyLocal.GetLocalizationData, parameters, CommandType.StoredProcedure))
                {
                    if (reader != null)
                    {
                        if (reader.HasRows)
                        {
                            while (reader.Read())
                            {
                                eInspectionPlus.Model.Common.Localization _localization = new eInspectionPlus.Model.Common.Localization();

                                // Convert.ToString turns DBNull into an empty string.
                                // ResourceValue is filled from the LanguageCode column of the
                                // result set.
                                _localization.ResourceKey = Convert.ToString(reader["ResourceKey"]);
                                _localization.ResourceValue = Convert.ToString(reader["LanguageCode"]);
                                _localization.CreatedOn = Convert.ToDateTime(reader["CreatedOn"]);
                                _localization.ModifiedOn = Convert.ToDateTime(reader["ModifiedOn"]);

                                lstLocalization.Add(_localization);
                            }
                        }
                    }
                }

                return lstLocalization;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// GetLocalizationColumns
        /// </summary>
        public List<SelectListItem> GetLocalizationColumns(string tenantCode)
        {
            // The method returns the column list produced by GetColumns for the tenant. The
            // culture loop below compares cultures against that list but does not change what is
            // returned.
            List<SelectListItem> arListItem = new List<SelectListItem>();
            List<string> arColumns = new List<string>();

            try
            {
                List<eInspectionPlus.Model.Common.Localization> records = new List<eInspectionPlus.Model.Common.Localization>();

                TenantHelper tenantHelper = new TenantHelper();
                TenantData tenantData = tenantHelper.GetTenantData(tenantCode);

                // GetColumns runs on the tenant data resolved just above, so the culture matching
                // below works against that tenant's columns.
                arListItem = GetColumns(tenantData);
                                
                // Cultures come from a LocalRepository built on a context set for the same tenant
                // code. This is a separate path from the DBHelper used by GetColumns.
                var objCultureList = new eInspectionPlus.Data.Local.LocalRepository(new ConnectionSetting().SetContext(tenantCode)).GetCulture();
                // A null or empty culture list skips matching altogether, and the column list is
                // still returned.
                if (objCultureList != null && objCultureList.Count() > 0)
                {
                    foreach (var item in objCultureList)
                    {
                        // Both sides are lower-cased and trimmed before comparison, so a culture
                        // code "EN-US " matches a column named "en-us". A matched column whose
                        // Value is empty counts as no match.
                        var serachLanguage = arListItem.Where(x => x.Text.ToLower().Trim() == item.CultureCode.ToLower().Trim()).FirstOrDefault();
                        if (serachLanguage != null && !string.IsNullOrEmpty(serachLanguage.Value))
                        {
                            arColumns.Add(item.CultureDesc);
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }

            return arListItem;
        }


        /// <summary>
        /// UpdateLangaugeKeys
        /// </summary>
        public string UpdateLangaugeKeys(Dictionary<string, object> dictionary)
        {
            try
            {
                // Expects NewLangList, UpdateLangList and DeleteLangList as JSON text, plus
                // UserName and TenantCode, in the dictionary. A missing key throws
                // KeyNotFoundException, and JSON that does not fit the target list type makes
                // Json.NET throw.
                List<eInspectionPlus.Model.Common.Localization> newLangList = JsonConvert.DeserializeObject<List<eInspectionPlus.Model.Common.Localization>>(dictionary["NewLangList"].ToString());
                List<eInspectionPlus.Model.Common.Localization> updateLangList = JsonConvert.DeserializeObject<List<eInspectionPlus.Model.Common.Localization>>(dictionary["UpdateLangList"].ToString());
                List<string> deleteLangList = JsonConvert.DeserializeObject<List<string>>(dictionary["DeleteLangList"].ToString());

                // UserName is sent as InsertedBy on every call, including the update and delete
                // calls.
                string InsertedBy = dictionary["UserName"].ToString();
                // Delete keys are joined as given, without the comma, pipe and quote stripping
                // applied to new and updated keys below. For example, ["A","B"] becomes "A|B".
                string DeleteKeyList = string.Join('|', deleteLangList);

                string tenantCode = dictionary["TenantCode"].ToString();
                TenantHelper tenantHelper = new TenantHelper();
                TenantData tenantData = tenantHelper.GetTenantData(tenantCode);

                DBHelper dB = new DBHelper(tenantData, DBHelper.DatabaseType.MASTER);

                // These counters add up across every batch and every result row of all three
                // phases. The returned totals therefore cover new, updated and deleted keys
                // together.
                int inserted = 0;
                int updated = 0;
                int deleted = 0;

                // The new-key phase runs only if at least one entry has a non-null key. Entries
                // without a key are dropped from all three joined lists alike, so key, value and
                // flag positions stay aligned.
                if (newLangList.Where(x => x.ResourceKey != null).ToList().Count > 0)
                {
                    // Keys are sent in batches of at most 20. For 45 entries, GetRange takes items
                    // 0–19, then 20–39, then from 40 with Math.Min(20, 45 - 40) = 5 items, so it
                    // never reads past the end.
                    for (int i = 0; i < newLangList.Count; i += 20)
                    {
                        List<eInspectionPlus.Model.Common.Localization> lstLocalization = newLangList.GetRange(i, Math.Min(20, newLangList.Count - i));
                        // Commas and pipes are removed from keys because '|' separates keys and
                        // ',' separates values, and single quotes are doubled. For example,
                        // "Save|Btn" is sent as "SaveBtn" and "O'Neil" as "O''Neil".
                        string ResourceKeyList = string.Join('|', lstLocalization.Where(x => x.ResourceKey != null).Select(x => x.ResourceKey.Replace(",", "").Replace("|", "").Replace("'","''")));
                        // Each key's values are joined with ',' in ResourceValueList order, and
                        // the keys are joined with '|'. Values [Save, Guardar] and [Cancel,
                        // Cancelar] give "Save,Guardar|Cancel,Cancelar". Null or empty values
                        // become empty strings so later values keep their positions. A null
                        // ResourceValueList makes Select throw ArgumentNullException.
                        string ResourceValueList = string.Join('|', lstLocalization.Where(x => x.ResourceKey != null).Select(x => string.Join(',', x.ResourceValueList.Select(y => string.IsNullOrEmpty(y) ? "" : y.Replace(",", "").Replace("|", "")))));
                        // This emits one 0 per kept key, so three keys give "0|0|0" and the flag
                        // count matches the key count.
                        string IsForMobileWebList = string.Join('|', lstLocalization.Where(x => x.ResourceKey != null).Select(x => 0));

                        List<System.Data.Common.DbParameter> parameters = new List<System.Data.Common.DbParameter>();
                        parameters.Add(dB.GetParameter(DBParameterLocal.ResourceKeyList, ResourceKeyList));
                        parameters.Add(dB.GetParameter(DBParameterLocal.ResourceValueList, ResourceValueList));
                        parameters.Add(dB.GetParameter(DBParameterLocal.InsertedBy, InsertedBy));
                        parameters.Add(dB.GetParameter(DBParameterLocal.IsForMobileWebList, IsForMobileWebList));
                        // DeleteKeyList is passed empty in every insert and update call. Deletions
                        // go in their own call after both loops.
                        parameters.Add(dB.GetParameter(DBParameterLocal.DeleteKeyList, ""));

                        using (DbDataReader reader = dB.GetDataReader(DBPropertyLocal.SetLocalizationList, parameters, CommandType.StoredProcedure))
                        {
                            if (reader != null)
                            {
                                // Every row the procedure returns is added in, so several count
                                // rows for one batch are all summed.
                                while (reader.Read())
                                {
                                    inserted += Convert.ToInt32(reader["inserted"].ToString());
                                    updated += Convert.ToInt32(reader["updated"].ToString());
                                    deleted += Convert.ToInt32(reader["deleted"].ToString());
                                }
                            }
                        }
                    }
                }

                // This phase checks only the list size, so a batch whose entries all lack keys
                // still calls the procedure, with empty key, value and flag strings.
                if (updateLangList.Count > 0)
                {
                    for (int i = 0; i < updateLangList.Count; i += 20)
                    {
                        List<eInspectionPlus.Model.Common.Localization> lstLocalization = updateLangList.GetRange(i, Math.Min(20, updateLangList.Count - i)) ;
                        string ResourceKeyList = string.Join('|', lstLocalization.Where(x => x.ResourceKey != null).Select(x => x.ResourceKey.Replace(",", "").Replace("|", "").Replace("'", "''")));
                        string ResourceValueList = string.Join('|', lstLocalization.Where(x => x.ResourceKey != null).Select(x => string.Join(',', x.ResourceValueList.Select(y => string.IsNullOrEmpty(y) ? "" : y.Replace(",", "").Replace("|", "")))));
                        // This uses the same encoding as the new-key batches. The ToList before
                        // Join does not change the resulting string.
                        string IsForMobileWebList = string.Join('|', lstLocalization.Where(x => x.ResourceKey != null).Select(x => 0).ToList());

                        List<System.Data.Common.DbParameter> parameters = new List<System.Data.Common.DbParameter>();
                        parameters.Add(dB.GetParameter(DBParameterLocal.ResourceKeyList, ResourceKeyList));
                        parameters.Add(dB.GetParameter(DBParameterLocal.ResourceValueList, ResourceValueList));
                        parameters.Add(dB.GetParameter(DBParameterLocal.InsertedBy, InsertedBy));
                        parameters.Add(dB.GetParameter(DBParameterLocal.IsForMobileWebList, IsForMobileWebList));
                        parameters.Add(dB.GetParameter(DBParameterLocal.DeleteKeyList, ""));

                        using (DbDataReader reader = dB.GetDataReader(DBPropertyLocal.SetLocalizationList, parameters, CommandType.StoredProcedure))
                        {
                            if (reader != null)
                            {
                                while (reader.Read())
                                {
                                    inserted += Convert.ToInt32(reader["inserted"].ToString());
                                    updated += Convert.ToInt32(reader["updated"].ToString());
                                    deleted += Convert.ToInt32(reader["deleted"].ToString());
                                }
                            }
                        }
                    }
                }

                // Deletions are sent in one call, not in batches, with the key, value and flag
                // lists empty. Every key to delete travels in the single DeleteKeyList string.
                if (deleteLangList.Count > 0)
                {
                    List<System.Data.Common.DbParameter> parameters = new List<System.Data.Common.DbParameter>();
                    parameters.Add(dB.GetParameter(DBParameterLocal.ResourceKeyList, ""));
                    parameters.Add(dB.GetParameter(DBParameterLocal.ResourceValueList, ""));
                    parameters.Add(dB.GetParameter(DBParameterLocal.InsertedBy, InsertedBy));
                    parameters.Add(dB.GetParameter(DBParameterLocal.IsForMobileWebList, ""));
                    parameters.Add(dB.GetParameter(DBParameterLocal.DeleteKeyList, DeleteKeyList));

                    using (DbDataReader reader = dB.GetDataReader(DBPropertyLocal.SetLocalizationList, parameters, CommandType.StoredProcedure))
                    {
                        if (reader != null)
                        {
                            while (reader.Read())
                            {
                                inserted += Convert.ToInt32(reader["inserted"].ToString());
                                updated += Convert.ToInt32(reader["updated"].ToString());
                                deleted += Convert.ToInt32(reader["deleted"].ToString());
                            }
                        }
                    }
                }

                // Totals come back as one pipe-joined string, so 12 inserted, 3 updated and 0
                // deleted gives "12|3|0". With three empty lists no procedure runs and the result
                // is "0|0|0".
                return inserted.ToString() + "|" + updated.ToString() + "|" + deleted.ToString();
            }
            catch (Exception)
            {
                throw;
            }
        }


        /// <summary>
        /// Save
        /// </summary> 
        public string Save(Dictionary<string,object> dictionary)
        {
            try
            {
                // Needs TenantCode, InsertedBy and LanguageData in the dictionary, where
                // LanguageData is a JSON array of Localization objects. A missing key throws
                // KeyNotFoundException.
                string tenantCode = dictionary["TenantCode"].ToString();
                string InsertedBy = dictionary["InsertedBy"].ToString();

                int inserted = 0;
                int updated = 0;
                int deleted = 0;

                List<eInspectionPlus.Model.Common.Localization> languageData = JsonConvert.DeserializeObject<List<eInspectionPlus.Model.Common.Localization>>(dictionary["LanguageData"].ToString());
                // Batches hold 20 entries, as in UpdateLangaugeKeys. An empty array runs no batch
                // and returns "0|0|0".
                for (int i = 0; i < languageData.Count; i += 20)
                {
                    List<eInspectionPlus.Model.Common.Localization> lstLocalization = languageData.GetRange(i, Math.Min(20, languageData.Count - i));

                    // Keys lose commas and pipes here, but single quotes are left as they are,
                    // which differs from UpdateLangaugeKeys.
                    string ResourceKeyList = string.Join('|', lstLocalization.Where(x => x.ResourceKey != null).Select(x => x.ResourceKey.Replace(",", "").Replace("|", "")));
                    string ResourceValueList = string.Join('|', lstLocalization.Where(x => x.ResourceKey != null).Select(x => string.Join(',', x.ResourceValueList.Select(y => string.IsNullOrEmpty(y) ? "" : y.Replace(",", "").Replace("|", "")))));
                    // The flag for each kept key is that entry's own IsForMobileWeb, joined with
                    // '|', so three keys might give "1|0|0".
                    string IsForMobileWebList = string.Join('|', lstLocalization.Where(x => x.ResourceKey != null).Select(x => x.IsForMobileWeb));

                    // The tenant lookup and the DBHelper are created again inside the loop, so 45
                    // entries resolve the tenant three times, once per batch.
                    TenantHelper tenantHelper = new TenantHelper();
                    TenantData tenantData = tenantHelper.GetTenantData(tenantCode);

                    DBHelper dB = new DBHelper(tenantData, DBHelper.DatabaseType.MASTER);

                    List<System.Data.Common.DbParameter> parameters = new List<System.Data.Common.DbParameter>();
                    parameters.Add(dB.GetParameter(DBParameterLocal.ResourceKeyList, ResourceKeyList));
                    parameters.Add(dB.GetParameter(DBParameterLocal.ResourceValueList, ResourceValueList));
                    parameters.Add(dB.GetParameter(DBParameterLocal.InsertedBy, InsertedBy));
                    // This call passes four parameters and adds no DeleteKeyList, unlike the calls
                    // in UpdateLangaugeKeys.
                    parameters.Add(dB.GetParameter(DBParameterLocal.IsForMobileWebList, IsForMobileWebList));

                    using (DbDataReader reader = dB.GetDataReader(DBPropertyLocal.SetLocalizationList, parameters, CommandType.StoredProcedure))
                    {
                        if (reader != null)
                        {
                            while (reader.Read())
                            {
                                inserted += Convert.ToInt32(reader["inserted"].ToString());
                                updated += Convert.ToInt32(reader["updated"].ToString());
                                deleted += Convert.ToInt32(reader["deleted"].ToString());
                            }
                        }
                    }
                }

                return inserted.ToString() + "|" + updated.ToString() + "|" + deleted.ToString();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// GetLocalMasterData
        /// </summary>
        /// <param name="tenantCode"></param>
        public eInspectionPlus.Model .Master.MultiLanguage GetLocalMasterData(string company,string tenantCode)
        {
            try
            {
                eInspectionPlus.Model.Master.MultiLanguage objMultiLanguage = new eInspectionPlus.Model.Master.MultiLanguage();

                TenantHelper tenantHelper = new TenantHelper();
                TenantData tenantData = tenantHelper.GetTenantData(tenantCode);

                //Get ERP Culture Code
                DBHelper dB = new DBHelper(tenantData, DBHelper.DatabaseType.ERP);
                // The ERP language list is read through a DBHelper on DatabaseType.ERP, filtered
                // by company. The columns and locals below come from the same tenant's master
                // database.
                List<System.Data.Common.DbParameter> parametersERP = new List<System.Data.Common.DbParameter>();
                parametersERP.Add(dB.GetParameter(eInspectionPlus.Data.ERP.DBParameter.Company, company));
                using (DbDataReader reader = dB.GetDataReader(eInspectionPlus.Data.ERP.DBProperty.GetERPCultureCodes, parametersERP, CommandType.StoredProcedure))
                {
                    if (reader != null)
                    {
                        SelectListItem _selectListItem = null;

                        while (reader.Read())
                        {
                            // Each ERP row becomes an option whose text shows both name and code
                            // and whose value is the code alone. LanguageName "English" with
                            // LanguageCode "EN" gives text "English (EN)" and value "EN".
                            _selectListItem = new SelectListItem()
                            {
                                Text = reader["LanguageName"].ToString() + " (" + reader["LanguageCode"].ToString() + ")",
                                Value = reader["LanguageCode"].ToString(),
                            };

                            objMultiLanguage.ERPLanguageList.Add(_selectListItem);
                        }
                    }
                }


                //Set Columns
                objMultiLanguage.LangColumns = GetColumns(tenantData);

                //Set Local Language Datapool
                objMultiLanguage.Locals = GetLocals(tenantData);


                return objMultiLanguage;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// GetColumns
        /// </summary>
        public List<SelectListItem> GetColumns(TenantData tenantData)
        {
            try
            {
                List<SelectListItem> arColumns = new List<SelectListItem>();

                //Get Local DB
                DBHelper dB = new DBHelper(tenantData, DBHelper.DatabaseType.MASTER);

                //Get Column Names
                using (DbDataReader reader = dB.GetDataReader(eInspectionPlus.Data.Local.DBPropertyLocal.GetLocalizationColumns, null, CommandType.StoredProcedure))
                {
                    if (reader != null)
                    {
                        if (reader.HasRows)
                        {
                            while (reader.Read())
                            {
                                // The procedure takes no parameters, so null is passed. Each row's
                                // COLUMN_NAME is used as both Text and Value of the option, so
                                // callers can match on either one.
                                string columnName = Convert.ToString(reader["COLUMN_NAME"]);
                                arColumns.Add(new SelectListItem()
                                {
                                    Text = columnName,
                                    Value = columnName
                                });
                            }
                        }
                    }
                }

                return arColumns;
            }
            catch (Exception)
            {
                throw;
            }

        }

        /// <summary>
        /// AddNewLangauge
        /// </summary>
        /// <param name="erpLanguageCode"></param>
        /// <param name="gmapLanguageCode"></param>
        /// <param name="languageCode"></param>
        /// <param name="description"></param>
        /// <param name="userName"></param>
        public int AddNewLangauge(string erpLanguageCode, string gmapLanguageCode, string languageCode, string description, string userName, string tenantCode)

        {
            try
            {
                // 3 is returned when the reader is null or yields no rows. Otherwise the Response
                // of the last row read replaces it.
                int result = 3;

                TenantHelper tenantHelper = new TenantHelper();
                TenantData tenantData = tenantHelper.GetTenantData(tenantCode);

                DBHelper dB = new DBHelper(tenantData, DBHelper.DatabaseType.MASTER);

                List<System.Data.Common.DbParameter> parameters = new List<System.Data.Common.DbParameter>();
                parameters.Add(dB.GetParameter(DBParameterLocal.ERPLanguageCode, erpLanguageCode));
                parameters.Add(dB.GetParameter(DBParameterLocal.GMAPLanguageCode, gmapLanguageCode));
                parameters.Add(dB.GetParameter(DBParameterLocal.LanguageCode, languageCode));
                parameters.Add(dB.GetParameter(DBParameterLocal.Description, description));
                parameters.Add(dB.GetParameter(DBParameterLocal.InsertedBy, userName));

                using (DbDataReader reader = dB.GetDataReader(DBPropertyLocal.SetNewLangauge, parameters, CommandType.StoredProcedure))
                {
                    if (reader != null)
                    {
                        while (reader.Read())
                        {
                            // Convert.ToInt32 on a DBNull Response throws InvalidCastException,
                            // which the catch block rethrows.
                            result = Convert.ToInt32(reader["Response"]);
                        }
                    }
                }

                return result;
            }
            catch (Exception)
            {
                throw;
            }

        }

        /// <summary>
        /// GetLocals
        /// </summary>
        /// <param name="tenantData"></param>
        public List<eInspectionPlus.Model.Common.Localization> GetLocals(TenantData tenantData)
        {
            try
            {
                List<eInspectionPlus.Model.Common.Localization> arLocals = new List<eInspectionPlus.Model.Common.Localization>();

                // Takes TenantData that is already resolved, so callers needing several master
                // reads resolve the tenant once and pass it to both GetColumns and GetLocals.
                DBHelper dB = new DBHelper(tenantData, DBHelper.DatabaseType.MASTER);

                //Get Locals
                using (DbDataReader reader = dB.GetDataReader(eInspectionPlus.Data.Local.DBPropertyLocal.GetLocalizationAllData, null, CommandType.StoredProcedure))
                {
                    if (reader != null)
                    {
                        if (reader.HasRows)
                        {
                            while (reader.Read())
                            {
                                eInspectionPlus.Model.Common.Localization Local = new eInspectionPlus.Model.Common.Localization();

                                Local.ResourceKey = reader["ResourceKey"].ToString();
                                // ResourceValues is split on '|' into the per-key value list, in
                                // the order the procedure returns them. For example,
                                // "Save|Guardar|" gives ["Save", "Guardar", ""].
                                string[] arValues = (reader["ResourceValues"].ToString()).Split('|');
                                // Split always returns at least one element, so this branch always
                                // runs. A DBNull or empty ResourceValues becomes a one-item list
                                // holding an empty string.
                                if (arValues.Length > 0)
                                {
                                    Local.ResourceValueList = arValues.ToList();
                                }

                                // Convert.ToInt32 throws on a DBNull IsForMobileWeb, so every row
                                // needs a value in that column.
                                Local.IsForMobileWeb = Convert.ToInt32(reader["IsForMobileWeb"]);
                                arLocals.Add(Local);
                            }
                        }
                    }
                }

                // Sorts by ResourceKey with the default culture-aware string comparer, so callers
                // get keys in alphabetical order whatever order the reader returned them in.
                return arLocals.OrderBy(x=>x.ResourceKey).ToList();
            }
            catch (Exception)
            {
                throw;
            }

        }

        /// <summary>
        /// GetAllLocalData
        /// </summary>
        public eInspectionPlus.Model.Master.MultiLanguage GetAllLocalData(string tenantCode)
        {
            try
            {
                // Builds the same model as GetLocalMasterData but without the ERP language list,
                // so only master database reads run. The tenant is resolved once and shared by
                // both helpers.
                eInspectionPlus.Model.Master.MultiLanguage objLocalization = new eInspectionPlus.Model.Master.MultiLanguage();

                TenantHelper tenantHelper = new TenantHelper();
                TenantData tenantData = tenantHelper.GetTenantData(tenantCode);

                //Get Column Names
                objLocalization.LangColumns = GetColumns(tenantData);

                //Get Locals
                objLocalization.Locals = GetLocals(tenantData);


                return objLocalization;
            }
            catch (Exception)
            {
                throw;
            }
        }

        #endregion
    }
}

/*
 * Builds per-tenant equipment data: one method returns either a unit's equipment configuration or
 * its rental contract lines, and the others return ERP lookup lists. The rental method reads
 * application settings, the user's culture localizations and the Rental module's functional
 * actions from the local repository. It passes them to the equipment manager or the rental
 * contract manager, chooses between the two by a setting and the user's role, and then puts Model
 * entries first, then Attachment, then Component. Each lookup method runs an ERP stored procedure
 * with the company, maps every row to a trimmed code and description pair, and sets TotalCount
 * only when rows came back.
 */
using eInspectionPlus.Common;
using eInspectionPlus.Data.Common;

using eInspectionPlus.Data.Local;
using eInspectionPlus.Equipment;
using eInspectionPlus.Model.Application;
using eInspectionPlus.Model.Common;
using eInspectionPlus.Model.Master;
using eInspectionPlus.Rental;
using eInspectionPlus.Data.Local.Models;
using eInspectionPlus.Model.Reports;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;

using System.Data;
using eInspectionPlus.Data.ERP;

namespace eInspectionPlus.Master
{
    public partial class EquipmentManager
    {
        /// <summary>
        /// Fills only one of EquipmentConfigurationList or RentalInfoLists in the usual paths, and
        /// the caller tells them apart through isRentalUnit. CycleCountOrderDetails is added when
        /// IsCycleCount is set and the rental-contract setting is off, or when the setting is on,
        /// whatever the user's authorization.
        /// </summary>
        public EquipmentsRentalsLists getEquipmentConfigurationByRental(string unitNo, string company,
                                                       string custCode, string userName, string tenantCode, bool IsCycleCount = false)
        {
            try
            {

                tenantHelper = new TenantHelper();
                EquipmentsRentalsLists equipRentals = new EquipmentsRentalsLists();

                // Stays false unless rental contract info came back with both header and lines, or
                // the integrator reported an error.
                equipRentals.isRentalUnit = false;

                LocalRepository objLRepo = new LocalRepository(cs.SetContext(tenantCode));
                // The full settings list is kept because it is passed on to both managers, besides
                // being searched here for the keys below.
                List<MstApplicationConfiguration> mac = objLRepo.GetAllAppConfigDetails(tenantCode, userName);
                var appSetting = mac.Where(x => x.Key == "RentalContract").FirstOrDefault();
                // A missing RentalContract setting counts as "false", so the plain configuration
                // path runs.
                string rentalcontracttofetch = appSetting != null ? appSetting.Value : "false";
                LocalizationManager localisationMgr = new LocalizationManager();
                // With no user or no culture, localizations stays an empty list rather than null,
                // so the managers always get a list.
                var userdetails = objLRepo.GetUserByUserName(userName, tenantCode).FirstOrDefault();
                List<Localization> localizations = new List<Localization>();

                if (userdetails is not null && !string.IsNullOrEmpty(userdetails.Culture))
                {
                    localizations = localisationMgr.GetLocalization(userdetails.Culture, tenantCode);
                }

                // Only the Rental module's functional points are loaded, because the rent-ready
                // activity codes below are looked up among them.
                List<MstNotifFunctionalPoint> functionalactions = objLRepo.GetActions(Convert.ToInt16(AppEnums.Module.Rental));

                // Keys are trimmed before comparison, so a stored key with trailing spaces still
                // matches here, unlike the RentalContract lookup above.
                string EnableRR_Act = mac.Where(x => x.Key.Trim() == "EnableRentReadyOnActivity").Select(x => x.Value).FirstOrDefault();
                string DisableRR_Act = mac.Where(x => x.Key.Trim() == "DisableRentReadyOnActivity").Select(x => x.Value).FirstOrDefault();

                // Codes are compared case-insensitively. If the setting is missing or no action
                // matches, FirstOrDefault yields 0, and 0 is passed on as the activity id.
                int EnableRR_Act_Id = functionalactions.Where(m => m.FunctionalPointCode.ToLower() == EnableRR_Act?.ToLower()).Select(a => a.ErpActivityId).FirstOrDefault();
                int DisableRR_Act_Id = functionalactions.Where(m => m.FunctionalPointCode.ToLower() == DisableRR_Act?.ToLower()).Select(a => a.ErpActivityId).FirstOrDefault();

                // Only the text "true" in any letter case turns on the rental path. For example,
                // "True" does and "yes" does not.
                if (rentalcontracttofetch.ToLower() == "true")
                {
                    // Authorization comes from the user's role rows for the menu code
                    // RentalContract. A missing row is treated like Authorize being false.
                    var isRentalcontractAuthorized = objLRepo.GetRoleAuthorizationByUser(userName, tenantCode).Where(x => x.RoleMenuCode == "RentalContract").FirstOrDefault();
                    EquipManager objComp = new EquipManager();
                    // In this branch, cycle-count details are fetched before the authorization
                    // check, so they are returned even when the plain configuration path is taken
                    // below.
                    if (IsCycleCount)
                    {
                        equipRentals.CycleCountOrderDetails = objComp.getCycleCountOrderDetails(unitNo, company, custCode, tenantCode, userName);
                    }
                    if (isRentalcontractAuthorized != null && isRentalcontractAuthorized.Authorize)
                    {
                        RentalContractManager rentalContractMgr = new RentalContractManager();
                        RentalInfo rentalUnitdetails = rentalContractMgr.GetRentalDetails(unitNo, company, tenantCode);
                        // A rental record without a contract number is treated as not rented, and
                        // the configuration path runs instead.
                        if (rentalUnitdetails != null && !string.IsNullOrEmpty(rentalUnitdetails.RentalContractNo))
                        {
                            equipRentals.RentalInfoLists = rentalContractMgr.GetRentalContractInfo(unitNo, company,
                                                                                            tenantCode, rentalUnitdetails,
                                                                                            userName, mac, localizations, EnableRR_Act_Id, DisableRR_Act_Id);
                            // If either the header or the lines are missing, the contract is not
                            // usable as rental data.
                            if (equipRentals.RentalInfoLists.RentalOrderHeader == null
                                        || equipRentals.RentalInfoLists.RentalOrderLines == null)
                            {
                                // On an integrator error the configuration is not loaded.
                                // isRentalUnit is set to true instead, so the result carries the
                                // rental info with its error flag and no configuration list.
                                if (!equipRentals.RentalInfoLists.isIntegratorError)
                                    equipRentals.EquipmentConfigurationList = objComp.getEquipmentConfiguration(unitNo, company, custCode, tenantCode, mac, localizations, EnableRR_Act_Id, DisableRR_Act_Id);
                                else
                                    equipRentals.isRentalUnit = true;
                            }
                            else
                            {
                                // Header and lines both present: the rental view is returned and
                                // the configuration list stays null.
                                equipRentals.isRentalUnit = true;
                            }
                        }
                        else
                        {
                            equipRentals.EquipmentConfigurationList = objComp.getEquipmentConfiguration(unitNo, company,
                                                                                            custCode, tenantCode, mac, localizations, EnableRR_Act_Id, DisableRR_Act_Id);
                        }
                    }
                    else
                    {
                        equipRentals.EquipmentConfigurationList = objComp.getEquipmentConfiguration(unitNo, company,
                                                                            custCode, tenantCode, mac, localizations, EnableRR_Act_Id, DisableRR_Act_Id);
                    }
                }
                else
                {
                    // With the rental setting off, the configuration is loaded first and
                    // cycle-count details second. The two calls do not depend on each other's
                    // result.
                    EquipManager objComp = new EquipManager();
                    equipRentals.EquipmentConfigurationList = objComp.getEquipmentConfiguration(unitNo, company,
                                                                       custCode, tenantCode, mac, localizations, EnableRR_Act_Id, DisableRR_Act_Id);

                    if (IsCycleCount)
                    {
                        equipRentals.CycleCountOrderDetails = objComp.getCycleCountOrderDetails(unitNo, company, custCode, tenantCode, userName);
                    }
                }

                // Rebuilds the configuration list in type order. For example, [Component A, Model
                // B, Attachment C] becomes [B, C, A]. Entries of any other EquipmentType are
                // dropped, and the original order is kept within each type.
                if (equipRentals.EquipmentConfigurationList != null && equipRentals.EquipmentConfigurationList.EquipmentConfList != null && equipRentals.EquipmentConfigurationList.EquipmentConfList.Count() > 0)
                {
                    // A new list is built and assigned at the end rather than sorting in place, so
                    // the filters read the unchanged source list.
                    List<EquipmentConfiguration> configList = new List<EquipmentConfiguration>();
                    foreach (var data in equipRentals.EquipmentConfigurationList.EquipmentConfList.Where(x => x.EquipmentType == "Model"))
                    {
                        configList.Add(data);
                    }
                    foreach (var data in equipRentals.EquipmentConfigurationList.EquipmentConfList.Where(x => x.EquipmentType == "Attachment"))
                    {
                        configList.Add(data);
                    }
                    foreach (var data in equipRentals.EquipmentConfigurationList.EquipmentConfList.Where(x => x.EquipmentType == "Component"))
                    {
                        configList.Add(data);
                    }
                    // Runs only when configuration was found. Otherwise the rental lines are
                    // reordered instead.
                    equipRentals.EquipmentConfigurationList.EquipmentConfList = configList;
                }
                else if (equipRentals.RentalInfoLists?.RentalOrderLines != null && equipRentals.RentalInfoLists.RentalOrderLines.Count() > 0)
                {
                    // Builds the rental lines with the unit's own open line first, then Model,
                    // Attachment and Component lines.
                    List<RentalLines> rentalLines = new List<RentalLines>();
                    // Picks the first line for this unit number whose status is not "returned" in
                    // any letter case. The unit's returned lines still go through the type loops.
                    var data = equipRentals.RentalInfoLists.RentalOrderLines.Where(x => x.StockNo == unitNo && x.LineStatus.ToLower() != "returned").FirstOrDefault();

                    if (data != null)
                    {
                        rentalLines.Add(data);
                        // The matched line is removed from the source before the type loops, so it
                        // is not added twice. Because the source list itself is changed, the
                        // reassignment below must come after the loops.
                        equipRentals.RentalInfoLists.RentalOrderLines.Remove(data);
                    }

                    // For example, with lines [Attachment X, Model U (unit, open), Model Y], the
                    // result is [U, Y, X]. Lines whose ItemType is none of the three are dropped,
                    // unless one is the unit's own line.
                    foreach (var model in equipRentals.RentalInfoLists.RentalOrderLines.Where(x => x.ItemType == "Model"))
                    {
                        rentalLines.Add(model);
                    }
                    foreach (var attachment in equipRentals.RentalInfoLists.RentalOrderLines.Where(x => x.ItemType == "Attachment"))
                    {
                        rentalLines.Add(attachment);
                    }
                    foreach (var component in equipRentals.RentalInfoLists.RentalOrderLines.Where(x => x.ItemType == "Component"))
                    {
                        rentalLines.Add(component);
                    }
                    equipRentals.RentalInfoLists.RentalOrderLines = rentalLines;
                }
                return equipRentals;
            }
            catch (Exception ex)
            {
                // A bare throw rethrows with the original stack trace. ex itself is not used.
                throw;
            }
        }

        /// <summary>
        /// SearchCriteria is passed unchanged to the procedure, so any filtering depends on the
        /// stored procedure.
        /// </summary>
        public ProductCategoryList getProductCategories(string company, string tenantCode, string SearchCriteria)
        {
            try
            {
                ProductCategoryList obj = new ProductCategoryList();
                obj.ProductCategories = new List<ProductCategorys>();
                tenantHelper = new TenantHelper();
                // Connects to the tenant's ERP database through tenant data from the shared
                // tenantHelper field, which is reassigned on every call.
                DBHelper dbh = new DBHelper(tenantHelper.GetTenantData(tenantCode), DBHelper.DatabaseType.ERP);

                List<DbParameter> parameters = new List<DbParameter>
                {
                  dbh.GetParameter(DBParameter.Company, company),
                  dbh.GetParameter(DBParameter.SearchCriteria, SearchCriteria)
                };

                // The using block disposes the reader even if mapping a row throws.
                using (DbDataReader rdr = dbh.GetDataReader(DBProperty.GetProductCategory, parameters, CommandType.StoredProcedure))
                {
                    // With a null reader or no rows, the method returns an empty list and
                    // TotalCount keeps its default.
                    if (rdr != null && rdr.HasRows)
                    {
                        while (rdr.Read())
                        {
                            ProductCategorys objPC = new ProductCategorys
                            {
                                ProductCategoryCode = rdr["PRODUCTCATEGORY"].ToString().Trim(),
                                ProductCategoryDesc = rdr["PRODUCTCATEGORYDESC"].ToString().Trim()
                            };
                            obj.ProductCategories.Add(objPC);
                        }
                        // Set after reading, so TotalCount equals the number of rows mapped. For
                        // example, 3 rows give 3.
                        obj.TotalCount = obj.ProductCategories.Count();
                    }
                }
                return obj;
            }
            catch (Exception ex)
            {
                throw;
            }
        }


        /// <summary>
        /// Same flow as the product category lookup, but it calls the product-line procedure and
        /// reads the ProductLine and Description columns.
        /// </summary>
        public ProductLineList GetProductLine(string company, string tenantCode, string SearchCriteria)
        {
            try
            {
                ProductLineList obj = new ProductLineList();
                obj.ProductLines = new List<ProductLine>();
                tenantHelper = new TenantHelper();
                DBHelper dbh = new DBHelper(tenantHelper.GetTenantData(tenantCode), DBHelper.DatabaseType.ERP);

                List<DbParameter> parameters = new List<DbParameter>
                {
                  dbh.GetParameter(DBParameter.Company, company),
                  dbh.GetParameter(DBParameter.SearchCriteria, SearchCriteria)
                };

                using (DbDataReader rdr = dbh.GetDataReader(DBProperty.GetProductLines, parameters, CommandType.StoredProcedure))
                {
                    if (rdr != null && rdr.HasRows)
                    {
                        while (rdr.Read())
                        {
                            ProductLine objPC = new ProductLine
                            {
                                ProductLineCode = rdr["ProductLine"].ToString().Trim(),
                                ProductLineDesc = rdr["Description"].ToString().Trim()
                            };
                            obj.ProductLines.Add(objPC);
                        }
                        obj.TotalCount = obj.ProductLines.Count();
                    }
                }
                return obj;
            }
            catch (Exception ex)
            {
                throw;
            }
        }


        /// <summary>
        /// Same flow, reading ManufacturerId as the code and ManufacturerName as the description.
        /// </summary>
        public ManufacturerList GetManufacturer(string company, string tenantCode, string SearchCriteria)
        {
            try
            {
                ManufacturerList obj = new ManufacturerList();
                obj.Manufacturers = new List<Manufacturer>();
                tenantHelper = new TenantHelper();
                DBHelper dbh = new DBHelper(tenantHelper.GetTenantData(tenantCode), DBHelper.DatabaseType.ERP);

                List<DbParameter> parameters = new List<DbParameter>
                {
                  dbh.GetParameter(DBParameter.Company, company),
                  dbh.GetParameter(DBParameter.SearchCriteria, SearchCriteria)
                };

                using (DbDataReader rdr = dbh.GetDataReader(DBProperty.GetManufacturer, parameters, CommandType.StoredProcedure))
                {
                    if (rdr != null && rdr.HasRows)
                    {
                        while (rdr.Read())
                        {
                            Manufacturer objPC = new Manufacturer
                            {
                                ManufacturerCode = rdr["ManufacturerId"].ToString().Trim(),
                                ManufacturerDesc = rdr["ManufacturerName"].ToString().Trim()
                            };
                            obj.Manufacturers.Add(objPC);
                        }
                        obj.TotalCount = obj.Manufacturers.Count();
                    }
                }
                return obj;
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Same flow, reading ModelCode and ModelName. It differs from getModels below in its
        /// parameters, procedure and result type.
        /// </summary>
        public ProductModelList GetModels(string company, string tenantCode, string SearchCriteria)
        {
            try
            {
                ProductModelList obj = new ProductModelList();
                obj.Models = new List<Models>();
                tenantHelper = new TenantHelper();
                DBHelper dbh = new DBHelper(tenantHelper.GetTenantData(tenantCode), DBHelper.DatabaseType.ERP);

                List<DbParameter> parameters = new List<DbParameter>
                {
                  dbh.GetParameter(DBParameter.Company, company),
                  dbh.GetParameter(DBParameter.SearchCriteria, SearchCriteria)
                };

                using (DbDataReader rdr = dbh.GetDataReader(DBProperty.GetModelList, parameters, CommandType.StoredProcedure))
                {
                    if (rdr != null && rdr.HasRows)
                    {
                        while (rdr.Read())
                        {
                            Models objPC = new Models
                            {
                                ModelCode = rdr["ModelCode"].ToString().Trim(),
                                ModelDesc = rdr["ModelName"].ToString().Trim()
                            };
                            obj.Models.Add(objPC);
                        }
                        obj.TotalCount = obj.Models.Count();
                    }
                }
                return obj;
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Takes no search criteria. Only the company is passed, under the CompanyName parameter
        /// rather than Company, so every model the procedure returns for the company is listed.
        /// </summary>
        public ModelList getModels(string company, string tenantCode)
        {
            try
            {
                ModelList obj = new ModelList();
                obj.models = new List<ERPModel>();
                tenantHelper = new TenantHelper();
                DBHelper dbh = new DBHelper(tenantHelper.GetTenantData(tenantCode), DBHelper.DatabaseType.ERP);

                List<DbParameter> parameters = new List<DbParameter>
                {
                  dbh.GetParameter(DBParameter.CompanyName, company)
                };
                using (DbDataReader rdr = dbh.GetDataReader(DBProperty.GetModels, parameters, CommandType.StoredProcedure))
                {
                    if (rdr != null && rdr.HasRows)
                    {
                        while (rdr.Read())
                        {
                            // MODELCODE goes into ModelName and MODELDESC into ModelDesc, so
                            // callers reading ModelName get the model code.
                            ERPModel objPC = new ERPModel
                            {
                                ModelName = rdr["MODELCODE"].ToString().Trim(),
                                ModelDesc = rdr["MODELDESC"].ToString().Trim()
                            };
                            obj.models.Add(objPC);
                        }
                        // TotalCount here is the full number of models read, since this procedure
                        // is given no search filter.
                        obj.TotalCount = obj.models.Count();
                    }
                }
                return obj;
            }
            catch (Exception ex)
            {
                throw;
            }
        }
    }
}

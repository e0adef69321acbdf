using System;
using System.Collections.Generic;
using System.Linq;
using eInspectionPlus.Data.Local.Interfaces;
using eInspectionPlus.Data.Local.Models;
using eInspectionPlus.LocalDbNames;
using eInspectionPlus.Model.Common;
using eInspectionPlus.Model.Master;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;

namespace eInspectionPlus.Data.Local
{
    public partial class LocalRepository
    {
        public List<EmployeeSCDetails> GetAllUsersForCompSC(string company, string serviceCenter, string tenantCode)
        {
            try
            {
                SetContext(tenantCode);
                return serviceCenter == null ?

                          (from U in _context.MstUser
                           join CSC in _context.MstCompanyAndServiceCenterDetail on U.UserId equals CSC.UserId
                           where (CSC.Company == company && CSC.IsDelete == false && U.IsDelete == false && U.IsActive == true)
                           select U).Distinct().ToList().Select(a => new EmployeeSCDetails
                           {
                               EmployeeCode = a.EmployeeCode,
                               EmployeeName = a.EmployeeName ?? string.Empty,
                               EmailId = a.Email,
                               UserId = a.UserId,
                               UserName = a.UserName,
                               IsSuperAdmin = a.IsSuperAdmin,
                               Company = company,
                               ServiceCenter = null,
                               MappedDetails = _context.MstCompanyAndServiceCenterDetail.Where(sc => sc.UserId == a.UserId && sc.IsDelete == false)
                                                                                         .Select(sc => new ServiceCenter
                                                                                         {
                                                                                             Company = sc.Company,
                                                                                             DefaultCompany = sc.DefaultCompany,
                                                                                             ServCntr = sc.ServiceCenter,
                                                                                             DefaultServiceCenter = sc.DefaultServiceCenter
                                                                                         }).ToList()
                           }).ToList()
                        :

                          (from U in _context.MstUser
                           join CSC in _context.MstCompanyAndServiceCenterDetail on U.UserId equals CSC.UserId
                           where (CSC.Company == company && CSC.ServiceCenter == serviceCenter && CSC.IsDelete == false && U.IsDelete == false && U.IsActive == true)
                           select new EmployeeSCDetails
                           {
                               EmployeeCode = U.EmployeeCode,
                               EmployeeName = U.EmployeeName ?? string.Empty,
                               EmailId = U.Email,
                               UserId = U.UserId,
                               UserName = U.UserName,
                               IsSuperAdmin = U.IsSuperAdmin,
                               Company = CSC.Company,
                               ServiceCenter = CSC.ServiceCenter,
                               MappedDetails = _context.MstCompanyAndServiceCenterDetail.Where(sc => sc.UserId == U.UserId && sc.IsDelete == false)
                                                                                         .Select(sc => new ServiceCenter
                                                                                         {
                                                                                             Company = sc.Company,
                                                                                             DefaultCompany = sc.DefaultCompany,
                                                                                             ServCntr = sc.ServiceCenter,
                                                                                             DefaultServiceCenter = sc.DefaultServiceCenter
                                                                                         }).ToList()
                           }).ToList();

            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}

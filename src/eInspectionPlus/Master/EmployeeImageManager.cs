/*
 * Saves and reads employee image records for a tenant through a generic repository. The upload
 * method inserts or updates one record per incoming view, matched by employee code, and reports
 * success only when every item was saved. The listing method gets a page of employees from
 * EmployeeManager and attaches each employee's active image, matched in memory by trimmed
 * upper-case code. The single lookup returns the active image for an exact employee code.
 */
using eInspectionPlus.Data.Common;
using eInspectionPlus.Data.Local;
using eInspectionPlus.Data.Local.Models;
using eInspectionPlus.Model.Master;
using System;
using System.Collections.Generic;
using System.Linq;

namespace eInspectionPlus.Master
{
    public class EmployeeImageManager
    {
        private GenericRepository<MstEmployeeImage> _repoEmpImage;
        private GenericRepository<MstUser> _repoUser;

        public EmployeeImageManager(GenericRepository<MstEmployeeImage> repoEmpImage,
            GenericRepository<MstUser> repoUser)
        {
            try
            {
                _repoEmpImage = repoEmpImage;
                _repoUser = repoUser;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns 1 when every item was counted as saved and 0 otherwise; an empty list gives
        /// count 0 equal to size 0, so it returns 1.
        /// </summary>
        public int UploadImage(List<EmployeeImageView> employeeImageView, string userName, string tenantCode)
        {
            try
            {
                int count = 0;
                MstEmployeeImage mstEmployeeImage;
                foreach (var item in employeeImageView)
                {
                    mstEmployeeImage = new MstEmployeeImage();
                    // Matches on the exact code within the tenant with no IsActive filter, so an
                    // existing inactive row is updated and made active again rather than
                    // duplicated.
                    var result = _repoEmpImage.GetWithFilter(tenantCode, x => x.EmployeeCode == item.EmployeeCode);
                    if (result.Count() == 0)
                    {
                        mstEmployeeImage.ImageData = item.Image;
                        mstEmployeeImage.ImagePath = item.ImagePath;
                        mstEmployeeImage.Company = item.Company;
                        mstEmployeeImage.ServiceCenter = item.ServiceCenter;
                        mstEmployeeImage.EmployeeCode = item.EmployeeCode;
                        mstEmployeeImage.IsActive = true;
                        mstEmployeeImage.CreatedBy = userName;
                        mstEmployeeImage.CreatedOn = DateTime.UtcNow;
                        mstEmployeeImage = _repoEmpImage.Insert(mstEmployeeImage, tenantCode);
                        // An insert counts as saved only when the repository hands back the record
                        // with a nonzero id.
                        if (mstEmployeeImage.EmpImageId != 0)
                        {
                            count++;
                        }
                    }
                    else
                    {
                        // SingleOrDefault throws if more than one row shares this code, which
                        // aborts the whole upload.
                        mstEmployeeImage = result.SingleOrDefault();
                        mstEmployeeImage.ImageData = item.Image;
                        mstEmployeeImage.ImagePath = item.ImagePath;
                        mstEmployeeImage.IsActive = true;
                        mstEmployeeImage.ModifiedBy = userName;
                        mstEmployeeImage.ModifiedOn = DateTime.UtcNow;
                        mstEmployeeImage = _repoEmpImage.Update(mstEmployeeImage, mstEmployeeImage.EmpImageId, tenantCode);
                        // ModifiedOn was set just above, so this counts the update whenever the
                        // returned record still carries that value.
                        if (mstEmployeeImage.ModifiedOn != null)
                        {
                            count++;
                        }
                    }
                }
                // For example, three items with two counted saves give 2 != 3, so the caller gets
                // 0 even though two records were written.
                if (count == employeeImageView.Count)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
            catch (Exception)
            {

                throw;
            }

        }

        /// <summary>
        /// Paging, filtering and sorting are left to EmployeeManager; sortBy and sortOrder are
        /// joined with a space, so "Name" and "DESC" become "Name DESC".
        /// </summary>
        public List<EmployeeImageView> GetEmployeeImages(string tenantCode, int pageNumber, int pageSize, string filter,
            string sortBy, string sortOrder, string company, string serviceCenterList)
        {
            try
            {
                List<EmployeeImageView> lstEmployeeImageView = new List<EmployeeImageView>();
                IEnumerable<MstEmployeeImage> mstEmployeeImage = new List<MstEmployeeImage>();
                // Loads every active image for the tenant once, so the loop below matches in
                // memory instead of querying per employee.
                mstEmployeeImage = _repoEmpImage.Get(tenantCode, a => a.IsActive == true).ToList();

                EmployeeManager empMgr = new EmployeeManager();
                var empList = empMgr.GetAllEmployees(tenantCode, pageNumber, pageSize,
                    filter, sortBy + " " + sortOrder, company, serviceCenterList);

                if (empList != null && empList.Count > 0)
                {
                    foreach (EmployeeMain emp in empList)
                    {
                        // Trimming and upper-casing both sides makes " e01" match "E01"; two
                        // active rows matching one employee make SingleOrDefault throw.
                        var empImage = mstEmployeeImage.Where
                            (a => a.IsActive == true &&
                            a.EmployeeCode.Trim().ToUpper() == emp.EmployeeCode.Trim().ToUpper()).SingleOrDefault();

                        // Employees without an image are still listed with ImageId 0 and null
                        // image fields; Company comes from the parameter, not the stored record,
                        // and TotalCount is copied from the employee row.
                        lstEmployeeImageView.Add(new EmployeeImageView()
                        {
                            Company = company,
                            EmployeeCode = emp.EmployeeCode,
                            EmployeeName = emp.EmployeeName,
                            ServiceCenter = emp.ServiceCenter,
                            ImageId = empImage != null ? empImage.EmpImageId : 0,
                            ImagePath = empImage != null ? empImage.ImagePath : null,
                            Image = empImage != null ? empImage.ImageData : null,
                            CreatedBy = empImage != null ?
                            empImage.CreatedBy : null,
                            CreatedOn = empImage != null ? empImage.CreatedOn : null,
                            ModifiedBy = empImage != null && empImage.ModifiedBy != null ?
                            empImage.ModifiedBy : null,
                            ModifiedOn = empImage != null ? empImage.ModifiedOn : null,
                            TotalCount = emp.TotalCount
                        });
                    }
                }
                return lstEmployeeImageView;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns an empty view rather than null when no active image exists; unlike the listing,
        /// the code must match exactly, with no trimming or case folding.
        /// </summary>
        public EmployeeImageView GetEmployeeImage(string userId, string tenantCode, string employeeCode)
        {
            try
            {
                EmployeeImageView empImageView = new EmployeeImageView();
                IEnumerable<MstEmployeeImage> lstEmployeeImage = new List<MstEmployeeImage>();
                lstEmployeeImage = _repoEmpImage.Get(tenantCode, a => a.IsActive == true && a.EmployeeCode == employeeCode).ToList();
                if (lstEmployeeImage != null && lstEmployeeImage.Count() > 0)
                {
                    // SingleOrDefault throws if several active rows share the code.
                    empImageView = lstEmployeeImage.Select(a => new EmployeeImageView()
                    {
                        EmployeeCode = a.EmployeeCode,
                        EmployeeName = "",
                        Company = a.Company,
                        ServiceCenter = a.ServiceCenter,
                        TotalCount = 0,
                        Image = a.ImageData,
                        ImageId = a.EmpImageId,
                        ImagePath = a.ImagePath
                    }).SingleOrDefault();
                }
                return empImageView;
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}

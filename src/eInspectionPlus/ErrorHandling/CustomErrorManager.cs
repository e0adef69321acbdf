/*
 * Turns a tenant's stored custom error rows into model CustomError objects, reading them through
 * the repository passed to the constructor. GetCustomErrors copies ErrorId, ErrorCode,
 * ErrorDescription and SystemErrorCode from each row into a new list.
 */
using System;
using System.Collections.Generic;

namespace eInspectionPlus.ErrorHandling
{
    public class CustomErrorManager
    {
        private eInspectionPlus.Data.Local.GenericRepository<eInspectionPlus.Data.Local.Models.MstCustomError> _repoError;
        public CustomErrorManager(eInspectionPlus.Data.Local.GenericRepository<eInspectionPlus.Data.Local.Models.MstCustomError> repoError)
        {
            try
            {
                _repoError = repoError;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Returns an empty list, never null, when the repository yields null, so callers can
        /// filter the result without a null check; the order follows whatever GetAll returns.
        /// </summary>
        public List<eInspectionPlus.Model.Master.CustomError> GetCustomErrors(string tenantCode)
        {
            try
            {
                List<eInspectionPlus.Model.Master.CustomError> lst = new List<eInspectionPlus.Model.Master.CustomError>();
                // The tenant code selects which tenant's rows GetAll reads.
                var allError = _repoError.GetAll(tenantCode);
                if (allError != null)
                {
                    foreach (var item in allError)
                    {
                        eInspectionPlus.Model.Master.CustomError err = new eInspectionPlus.Model.Master.CustomError
                        {
                            ErrorId = item.ErrorId,
                            ErrorCode = item.ErrorCode,
                            ErrorDescription = item.ErrorDescription,
                            SystemErrorCode = item.SystemErrorCode
                        };
                        lst.Add(err);
                    }
                }
                return lst;
            }
            catch (Exception )
            {

                throw;
            }
        }
    }


}

/*
 * Logs an exception for a tenant and picks the error the caller should show. Add converts the
 * incoming ExceptionHandling model into a TrnExceptionHandling row and loads the tenant's custom
 * errors through a CustomErrorManager built on a fresh tenant-specific context. It then inserts
 * the row through the repository supplied at construction and returns either the matched custom
 * error or a generic fallback.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace eInspectionPlus.ErrorHandling
{
    public class ErrorLogManager
    {
        private eInspectionPlus.Data.Local.GenericRepository<eInspectionPlus.Data.Local.Models.TrnExceptionHandling> _repoExc;
        public ErrorLogManager(eInspectionPlus.Data.Local.GenericRepository<eInspectionPlus.Data.Local.Models.TrnExceptionHandling> repoExc)
        {
            try
            {
                 _repoExc = repoExc;
            }
            catch (Exception ) 
            {
                throw;
            }
        }
        public eInspectionPlus.Model.Master.CustomError Add(eInspectionPlus.Model.Master.ExceptionHandling exc)
        {
            try
            {
                eInspectionPlus.Model.Master.CustomError retExc = new eInspectionPlus.Model.Master.CustomError();
                #region Update the database with error
                var excData = new eInspectionPlus.Data.Local.Models.TrnExceptionHandling
                {
                    ErrorId= exc.ErrorId,
                    Referrer = exc.Referrer,
                    Source = exc.Source,
                    Message = exc.Message,
                    StackTrace = exc.StackTrace,
                    ExceptionType = exc.ExceptionType,
                    RequestData = exc.RequestData,
                    ProcedureName = exc.ProcedureName,
                    CreatedOn = exc.CreatedOn,
                    CreatedBy = exc.CreatedBy
                };
                // A separate repository and context are built from the tenant code on each call
                // instead of reusing _repoExc.
                CustomErrorManager customErrorManager = new CustomErrorManager(new eInspectionPlus.Data.Local.GenericRepository<eInspectionPlus.Data.Local.Models.MstCustomError>(new eInspectionPlus.Data.Common.ConnectionSetting().SetContext(exc.TenantCode)));
                List<eInspectionPlus.Model.Master.CustomError> lst = customErrorManager.GetCustomErrors(exc.TenantCode);
                // GetCustomErrors returns an empty list rather than null, so this branch always
                // runs and each call inserts one row.
                if (lst != null)
                {
                    // Matching is by substring: a custom error whose SystemErrorCode is
                    // "E100,E200" matches an incoming "E200", and when several match, the first in
                    // list order wins.
                    retExc = lst.Where(x => x.SystemErrorCode.Contains(exc.SystemErrorCode)).FirstOrDefault();
                    if (retExc == null) 
                    {
                        // With no match, the row keeps the caller's ErrorId and the caller gets
                        // code 999 with a generic message.
                        excData = _repoExc.Insert(excData, exc.TenantCode);
                        retExc = new eInspectionPlus.Model.Master.CustomError
                        {
                            ErrorCode = 999,
                            ErrorDescription = "Something went wrong.Please contact system administrator."
                        };
                    }
                    else
                    {
                        // The logged row is tied to the matched custom error's ErrorId, replacing
                        // the one the caller supplied.
                        excData.ErrorId = retExc.ErrorId;
                        excData = _repoExc.Insert(excData, exc.TenantCode);
                    }
                  
                }
                #endregion Update the database with error
                return retExc;
            }
            catch (Exception )
            {

                throw;
            }
        }
    }
}

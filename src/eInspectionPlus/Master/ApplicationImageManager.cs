/*
 * Keeps the AppConfigManager passed in and its own ConnectionSetting. Uploads are converted and
 * forwarded to AppConfigManager, and reads open a LocalRepository on the tenant's context for each
 * call.
 */
using eInspectionPlus.Common;
using eInspectionPlus.Data.Common;
using eInspectionPlus.Data.Local;
using eInspectionPlus.Data.Local.Models;
using eInspectionPlus.Model.Master;
using System;
using System.Collections.Generic;
using System.Linq;

namespace eInspectionPlus.Master
{
    /// <summary>
    /// The application logo for api/ApplicationImage: the MstApplicationImages row whose id the setting eInspectionLogoPath holds.
    /// Uploading is the job of AppConfigManager.UploadAppImage, which it hands on to.
    /// </summary>
    public class ApplicationImageManager
    {
        private AppConfigManager _appConfigManager;
        private ConnectionSetting cs = new ConnectionSetting();

        public ApplicationImageManager(AppConfigManager appConfigManager)
        {
            try
            {
                _appConfigManager = appConfigManager;
            }
            catch (Exception)
            {
                throw;
            }
        }

        public int UploadAppImage(List<ApplicationImageView> applicationImageView, string userName, string tenantCode)
        {
            try
            {
                // Only Image and ImagePath are carried into each EmployeeImageView, so any
                // AppImageId on the input is dropped; the int returned comes straight from
                // AppConfigManager.UploadAppImage.
                return _appConfigManager.UploadAppImage(applicationImageView.Select(x => new EmployeeImageView { Image = x.Image, ImagePath = x.ImagePath }).ToList(), userName, tenantCode);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public ApplicationImageView GetApplicationImage(string userId, string tenantCode, string appImageId)
        {
            try
            {
                ApplicationImageView appImageView = new ApplicationImageView();
                // The lookup is by appImageId as a string, within the tenant's own context.
                MstApplicationImages appImage = new LocalRepository(cs.SetContext(tenantCode)).GetAppImageDetails(appImageId, tenantCode);
                // With no matching row the empty view is returned, with AppImageId 0 and a null
                // path and image, never null.
                if (appImage != null)
                {
                    appImageView.AppImageId = appImage.AppImageId;
                    appImageView.ImagePath = appImage.ImagePath;
                    appImageView.Image = appImage.ImageData;
                }
                return appImageView;
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}

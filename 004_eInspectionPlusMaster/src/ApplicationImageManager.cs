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
    /// The application logo: the MstApplicationImages row whose id the setting eInspectionLogoPath holds
    /// (the same job as AppConfigManager.UploadAppImage, for api/ApplicationImage).
    /// </summary>
    public class ApplicationImageManager
    {
        private GenericRepository<MstApplicationImages> _repoAppImage;
        private GenericRepository<MstApplicationConfiguration> _repoAppConfig;
        private ConnectionSetting cs = new ConnectionSetting();

        public ApplicationImageManager(GenericRepository<MstApplicationImages> repoAppImage, GenericRepository<MstApplicationConfiguration> repoAppConfig)
        {
            try
            {
                _repoAppImage = repoAppImage;
                _repoAppConfig = repoAppConfig;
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
                MstApplicationConfiguration appImage = _repoAppConfig.GetAll(tenantCode).Where(x => x.Key.ToLower() == AppEnumsConfiguration.APPKeyEnums.EInspectionLogoPath.ToString().ToLower()).SingleOrDefault();
                string appImageId = appImage != null ? appImage.Value : null;
                foreach (ApplicationImageView applicationImg in applicationImageView)
                {
                    MstApplicationImages item = _repoAppImage.GetWithFilter(tenantCode, x => x.AppImageId.ToString() == appImageId).SingleOrDefault();
                    if (item == null)
                    {
                        item = new MstApplicationImages();
                        item.ImageData = applicationImg.Image;
                        item.ImagePath = applicationImg.ImagePath;
                        item.Company = "all";
                        item.ServiceCenter = "all";
                        item.IsActive = true;
                        item.CreatedBy = userName;
                        item.CreatedOn = DateTime.UtcNow;
                        item = _repoAppImage.Insert(item, tenantCode);
                        if (appImage != null)
                        {
                            ApplicationConfiguration AC = new ApplicationConfiguration();
                            AC.Key = appImage.Key;
                            AC.Value = item.AppImageId.ToString();
                            AC.ModifiedBy = userName;
                            AC.ModifiedOn = DateTime.UtcNow;
                            new LocalRepository(cs.SetContext(tenantCode)).UpdateAppConfig(AC, tenantCode);
                        }
                        return item.AppImageId != 0 ? 1 : 0;
                    }
                    item.ImageData = applicationImg.Image;
                    item.ImagePath = applicationImg.ImagePath;
                    item.IsActive = true;
                    item.ModifiedBy = userName;
                    item.ModifiedOn = DateTime.UtcNow;
                    item = _repoAppImage.Update(item, item.AppImageId, tenantCode);
                    return item.ModifiedOn != null ? 1 : 0;
                }
                return 0;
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
                MstApplicationImages appImage = new LocalRepository(cs.SetContext(tenantCode)).GetAppImageDetails(appImageId, tenantCode);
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

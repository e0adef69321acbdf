/*
 * Holds the repositories used for user management and issues JWTs for signed-in users. The
 * eight-repository constructor only stores them. The parameterless one leaves them null, which
 * GenerateJwtToken tolerates because it uses none of them, only the connection setting field.
 * GenerateJwtToken takes identity values from a User or, failing that, an AppUser. It signs a
 * token with a tenant-specific key, saves it through a tenant-scoped local repository and returns
 * the encoded string.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Options;
using eInspectionPlus.Data.Common;
using eInspectionPlus.Data.Local;
using eInspectionPlus.Data.Local.Models;
using eInspectionPlus.Model.Common;
using eInspectionPlus.Model.Master;
using eInspectionPlus.Model.RoleAuthorization;
using eInspectionPlus.Model.Notification;
using System;
using System.Collections.Generic;
using System.Text;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using Microsoft.IdentityModel.Tokens;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Configuration;
using System.Data;
using System.Net.Mail;
using System.Web;
using System.Net.Mime;
using Microsoft.IdentityModel.Protocols.OpenIdConnect;
using Microsoft.IdentityModel.Protocols;
using Microsoft.Extensions.Caching.Memory;
using eInspectionPlus.Notification;
using System.Security.Cryptography;
using System.Xml.Serialization;
using Newtonsoft.Json;
using eInspectionPlus.Model.Login;
using Type = System.Type;

namespace eInspectionPlus.Master
{
    public partial class UserManager
    {
        private GenericRepository<MstUser> _repoUser;
        private GenericRepository<MstRoleAuthorization> _repoRoleAuth;
        private GenericRepository<MstRoleMenu> _repoRoleMenu;
        private GenericRepository<MstEmployeeImage> _repoEmpImage;
        private GenericRepository<MstApplicationConfiguration> _repoAppConfig;
        private GenericRepository<MstRole> _role;
        private GenericRepository<MstIntroduction> _repoIntroduction;
        private GenericRepository<MstEnumData> _repoEnumData;
        /// <summary>
        /// Created with each manager; GenerateJwtToken asks it for the tenant's context before
        /// saving a token.
        /// </summary>
        eInspectionPlus.Data.Common.ConnectionSetting cs = new eInspectionPlus.Data.Common.ConnectionSetting();

        public UserManager(GenericRepository<MstUser> repoUser, GenericRepository<MstRoleAuthorization> repoRoleAuth, GenericRepository<MstRoleMenu> repoRoleMenu, GenericRepository<MstEmployeeImage> repoEmpImage, GenericRepository<MstApplicationConfiguration> repoAppConfig, GenericRepository<MstRole> role, GenericRepository<MstIntroduction> repoIntroduction, GenericRepository<MstEnumData> repoEnumData)
        {
            // The catch rethrows with a bare throw, so any exception reaches the caller unchanged,
            // with its original stack trace.
            try
            {
                this._repoUser = repoUser;
                this._repoRoleAuth = repoRoleAuth;
                this._repoRoleMenu = repoRoleMenu;
                this._repoEmpImage = repoEmpImage;
                this._repoAppConfig = repoAppConfig;
                this._role = role;
                this._repoIntroduction = repoIntroduction;
                this._repoEnumData = repoEnumData;
            }
            catch (Exception)
            {
                throw;
            }
        }
        #region Constructor      
        public UserManager()
        {
        }
        #endregion

        #region MethodsAuthentication
        public string GenerateJwtToken(User user, Microsoft.Extensions.Options.IOptions<DefaultSetting> defaultSetting, AppUser appUser = null)
        {
            string userName = string.Empty;
            string tenantCode = string.Empty;
            int userid = 0;
            // A non-null user wins and appUser is read only when user is null, so passing both as
            // null ends in a NullReferenceException at the appUser reads.
            if (user != null)
            {
                userName = user.UserName;
                tenantCode = user.TenantCode;
                userid = user.UserId;
            }
            else
            {
                userName = appUser.UserName;
                tenantCode = appUser.TenantCode;
                userid = appUser.UserId;
            }
            try
            {
                var claims = new List<Claim>();
                // A fresh GUID per call makes each token's jti distinct, even for the same user
                // and expiry.
                claims.Add(new Claim(JwtRegisteredClaimNames.Jti, Guid.NewGuid().ToString()));
                claims.Add(new Claim(ClaimTypes.NameIdentifier, userName));
                // The key bytes are the UTF-8 encoding of the tenant code followed by the
                // configured key. For example, tenant "T1" and key "abc" give the bytes of
                // "T1abc", so each tenant signs with a different key.
                var signinCredentials = new SigningCredentials(new SymmetricSecurityKey(Encoding.UTF8.GetBytes(tenantCode + defaultSetting.Value.JwtKey)), SecurityAlgorithms.HmacSha256);
                // Expiry is local now plus the configured hours; with JwtExpireHours of 8 and a
                // call at 09:00, the token expires at 17:00.
                var expiry = DateTime.Now.AddHours(Convert.ToDouble(defaultSetting.Value.JwtExpireHours));
                // The issuer value also serves as the audience, and no not-before time is given.
                var jwtSecurityToken = new JwtSecurityToken(defaultSetting.Value.JwtIssuer, defaultSetting.Value.JwtIssuer, claims, null, expiry, signinCredentials);
                // custom: how to change Token Signing key
                jwtSecurityToken.Header.Add("kid", tenantCode);
                // Encoding happens after the kid header is added, so the compact string's header
                // names the tenant whose code forms part of the signing key.
                string tokenString = new JwtSecurityTokenHandler().WriteToken(jwtSecurityToken);
                TrnUserToken userToken = new TrnUserToken
                {
                    JwtToken = tokenString,
                    UserId = userid,
                    CreatedDate = DateTime.Now
                };
                // The token is saved in the tenant's store before being returned, so if the insert
                // throws, the caller gets no token.
                eInspectionPlus.Data.Local.LocalRepository localRepo = new eInspectionPlus.Data.Local.LocalRepository(cs.SetContext(tenantCode));
                userToken = localRepo.InsertJwtToken(userToken, tenantCode);
                return tokenString;
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion
    }
}

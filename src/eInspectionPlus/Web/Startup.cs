/*
 * Wires the host that serves both the admin pages and the Web API. ConfigureServices binds
 * DefaultSetting and MyConfiguration and sets up session over an in-memory distributed cache. It
 * also adds JWT bearer validation with a per-tenant signing key, the MariaDB context and the
 * scoped managers. Configure hands the settings to DefaultConfig, then builds the middleware
 * pipeline with session, authentication and authorization between routing and endpoints.
 */
using System;
using System.Text;
using eInspectionPlus.Common;
using eInspectionPlus.Data.Common;
using eInspectionPlus.Data.Local;
using eInspectionPlus.ErrorHandling;
using eInspectionPlus.Master;
using eInspectionPlus.Model.Common;
using eInspectionPlus.Notification;
using eInspectionPlus.Reports;
using eInspectionPlus.Service;
using eInspectionPlus.Transaction;
using eInspectionPlus.Web.Common;
using eInspectionPlus.Web.Models;
using fentaZo.Master;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.Razor;
using Microsoft.Extensions.Configuration;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json.Serialization;

namespace eInspectionPlus.Web
{
    public class Startup
    {
        public Startup(IConfiguration configuration)
        {
            Configuration = configuration;
        }

        public IConfiguration Configuration { get; }

        public void ConfigureServices(IServiceCollection services)
        {
            // The section is bound twice. IOptions serves Configure and the managers, while the
            // direct read gives the JWT and database options their values before the container
            // exists.
            services.Configure<DefaultSetting>(Configuration.GetSection("DefaultSetting"));
            DefaultSetting defaultSetting = Configuration.GetSection("DefaultSetting").Get<DefaultSetting>();

            services.AddHttpContextAccessor();
            // An in-process cache backs the session and the AppSettings and Localization entries,
            // so they are lost on restart and not shared between instances.
            services.AddDistributedMemoryCache();
            services.AddSession(options =>
            {
                // After 30 minutes without a request the session, and with it "InspUser", is gone;
                // SessionTimeoutAttribute then sends the user to sign-in.
                options.IdleTimeout = TimeSpan.FromMinutes(30);
                options.Cookie.HttpOnly = true;
                // IsEssential lets the session cookie be written even when cookie consent has not
                // been given.
                options.Cookie.IsEssential = true;
            });

            // Tokens are signed by UserManager.GenerateJwtToken with tenant code + JwtKey; the tenant code travels in the "kid" header.
            services.AddAuthentication(JwtBearerDefaults.AuthenticationScheme).AddJwtBearer(options =>
            {
                // Issuer and audience must both equal JwtIssuer. The resolver builds the key from
                // the token's kid header followed by JwtKey, e.g. kid "T1" gives the UTF-8 bytes
                // of "T1" plus JwtKey, so each tenant code yields its own key.
                options.TokenValidationParameters = new TokenValidationParameters
                {
                    ValidateIssuer = true,
                    ValidateAudience = true,
                    ValidateLifetime = true,
                    ValidateIssuerSigningKey = true,
                    ValidIssuer = defaultSetting.JwtIssuer,
                    ValidAudience = defaultSetting.JwtIssuer,
                    IssuerSigningKeyResolver = (token, securityToken, kid, parameters) =>
                        new[] { new SymmetricSecurityKey(Encoding.UTF8.GetBytes(kid + defaultSetting.JwtKey)) }
                };
            });

            // Registered for DI with the default connection; ReportsManager opens tenant contexts
            // through ConnectionSetting.SetContext instead.
            services.AddDbContext<LocalDbContext>(options => options.UseMySql(defaultSetting.DefaultConnectionString, ConnectionSetting.MariaDb));
            // Open generic registration: any GenericRepository<T>, such as the two ReportsManager
            // takes, resolves once per request.
            services.AddScoped(typeof(GenericRepository<>));
            services.AddScoped<TenantManager>();
            services.AddScoped<ErrorLogManager>();
            services.AddScoped<CommonManager>();
            services.AddScoped<MenuManager>();
            services.AddScoped<RoleManager>();
            services.AddScoped<RoleAuthorizationManager>();
            services.AddScoped<AuthorizedAppsManager>();
            services.AddScoped<ApplicationImageManager>();
            services.AddScoped<EmployeeManager>();
            services.AddScoped<EmployeeImageManager>();
            services.AddScoped<ComServCentrManager>();
            services.AddScoped<DeactivateServiceCenterManager>();
            services.AddScoped<UserManager>();
            services.AddScoped<OTPUserManager>();
            services.AddScoped<LocalizationManager>();
            services.AddScoped<NotificationSetUpManager>();
            services.AddScoped<TemplateSetUpManager>();
            services.AddScoped<AppConfigManager>();
            services.AddScoped<EquipmentManager>();
            services.AddScoped<TransactionManager>();
            services.AddScoped<ServiceOrderManager>();
            services.AddScoped<NotificationManager>();
            services.AddScoped<ReportsManager>();
            services.AddScoped<KeyVaultConfigManager>();
            services.AddScoped<AzureADConfigurationManager>();
            services.AddScoped<SessionTimeoutAttribute>();
            services.AddScoped<EncryptQueryStringHelper>();
            // Read by RestClient through IOptions to build every API address.
            services.Configure<MyConfiguration>(Configuration.GetSection("MyConfiguration"));
            // The admin views are compiled where they lie (the areas of src/eInspectionPlus/Web).
            services.Configure<RazorViewEngineOptions>(options => options.AreaViewLocationFormats.Add("/src/eInspectionPlus/Web/Areas/{2}/Views/{1}/{0}.cshtml"));

            // DefaultContractResolver keeps property names as declared instead of the camelCase
            // the Newtonsoft defaults produce, so JSON names like TransactionId stay PascalCase.
            services.AddControllersWithViews().AddNewtonsoftJson(options =>
                options.SerializerSettings.ContractResolver = new DefaultContractResolver());
        }

        public void Configure(IApplicationBuilder app, IWebHostEnvironment env, IOptions<DefaultSetting> defaultSetting)
        {
            // The instance is discarded, so only what its constructor does with the bound settings
            // counts.
            new DefaultConfig(defaultSetting);
            app.UseStaticFiles();
            app.UseRouting();
            // Session sits after routing and before endpoints, so filters and controllers that
            // read "InspUser" find it loaded.
            app.UseSession();
            // Authentication runs before authorization, so [Authorize] API actions see the bearer
            // token already validated.
            app.UseAuthentication();
            app.UseAuthorization();
            app.UseEndpoints(endpoints =>
            {
                // Conventional route for area controllers, e.g. /Admin/Login reaches
                // LoginController.Index; a path without an existing area does not match.
                endpoints.MapControllerRoute("areas", "{area:exists}/{controller=Home}/{action=Index}/{id?}");
                // Maps the attribute-routed API controllers, such as api/KeyVaultConfig.
                endpoints.MapControllers();
            });
        }
    }
}

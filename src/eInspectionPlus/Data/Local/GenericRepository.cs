/*
 * Provides Entity Framework query and create, update and delete operations for any entity class T
 * against a per-tenant database. Each public method first calls SetContext, which looks up the
 * tenant's connection string and replaces _context with a new LocalDbContext. The context passed
 * to the constructor is therefore used only until the first call, and every call works on a fresh
 * change tracker. Query methods return an IQueryable without running it, apart from the count they
 * take, so filtering, sorting and paging run in the database when the caller enumerates the
 * result. Write methods save immediately.
 */
using eInspectionPlus.Data.Local.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Microsoft.Extensions.Options;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.Data.SqlClient;
using System.Data.Common;
using eInspectionPlus.Model.Common;
using System.ComponentModel;
using eInspectionPlus.Data.Common;


namespace eInspectionPlus.Data.Local
{
    public class GenericRepository<T> where T : class
    {
        /// <summary>
        /// Receives the count from the two short Get overloads, which discard it. Each such call
        /// overwrites it.
        /// </summary>
        private int totalCount;
        /// <summary>
        /// Replaced by SetContext on every public call, so entities tracked by one call's context
        /// are not seen by the next call.
        /// </summary>
        protected LocalDbContext _context;
        public GenericRepository(LocalDbContext context)
        {
            try
            {
                _context = context;
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        /// <summary>
        /// Builds MySQL provider options from the tenant's eInspectionPlusConnString with
        /// ConnectionSetting.MariaDb and assigns a new context. The previous context is dropped
        /// rather than reused.
        /// </summary>
        private void SetContext(string tenantCode)
        {
            try
            {
                TenantData tenantdatanew = new TenantData();
                string connectionString = TenantHelper.Instance.GetTenantData(tenantCode).eInspectionPlusConnString;

                DbContextOptionsBuilder<LocalDbContext> options = new DbContextOptionsBuilder<LocalDbContext>();
                options.UseMySql(connectionString, ConnectionSetting.MariaDb);
                _context = new LocalDbContext(options.Options);
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        public IEnumerable<T> GetAll(string tenantCode)
        {
            try
            {
                SetContext(tenantCode);
                // Returns the set itself, and no query runs until the caller enumerates it.
                return _context.Set<T>();
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        public IEnumerable<T> Get(string tenantCode)
        {
            return Get(tenantCode, null, out totalCount);
        }
        public IEnumerable<T> Get(string tenantCode, Expression<Func<T, bool>> filter = null)
        {
            return Get(tenantCode, null, out totalCount, filter);
        }
        public IEnumerable<T> Get(string tenantCode, SortExpression<T> sortExpressions, out int totalCount, Expression<Func<T, bool>> filter = null, int? pageNumber = null, int? pageSize = null)
        {
            SetContext(tenantCode);
            IQueryable<T> items = _context.Set<T>();
            // sql where
            if (filter != null)
            {
                items = items.Where(filter);
            }
            // Count runs a query immediately. It counts rows after the filter but before sorting
            // and paging, which gives the total a pager needs.
            totalCount = items.Count();
            // A null pageNumber or pageSize passes the != 0 tests, so sorting happens whenever a
            // sort expression is given and neither value is zero.
            if (sortExpressions != null && pageNumber != 0 && pageSize != 0)
            {
                IQueryable<T> sortItems = null;
                if (sortExpressions.SortDirection == ListSortDirection.Ascending)
                {
                    sortItems = items.OrderBy(sortExpressions.SortBy);
                }
                else
                {
                    sortItems = items.OrderByDescending(sortExpressions.SortBy);
                }
                // sql pagging
                if (pageNumber != null)
                {
                    // Pages are 1-based. For example, pageNumber 3 with pageSize 20 skips 40 rows,
                    // and the Take below keeps 20, returning rows 41 to 60.
                    items = sortItems.Skip(((int)pageNumber - 1) * (int)pageSize);
                }
                else
                {
                    items = sortItems;
                }
            }

            // Take runs whenever pageSize is set and non-zero, even when no sort was applied.
            if (pageSize != null && pageSize != 0)
            {
                items = items.Take((int)pageSize);
            }
            return items;
        }
        public IEnumerable<T> GetDistinct(string tenantCode, SortExpression<T> sortExpressions, out int totalCount, Expression<Func<T, bool>> filter = null, int? pageNumber = null, int? pageSize = null)
        {
            SetContext(tenantCode);
            IQueryable<T> items = _context.Set<T>();
            // sql where
            if (filter != null)
            {
                // Distinct is applied only together with a filter. Without a filter, rows come
                // back without it.
                items = items.Where(filter).Distinct();
            }
            totalCount = items.Count();
            // Unlike Get, sorting here depends only on the sort expression and not on the page
            // values.
            if (sortExpressions != null)
            {
                if (sortExpressions.SortDirection == ListSortDirection.Ascending)
                {
                    items = items.OrderBy(sortExpressions.SortBy);
                }
                else
                {
                    items = items.OrderByDescending(sortExpressions.SortBy);
                }
            }

            // sql pagging
            if (sortExpressions != null && pageNumber != 0 && pageSize != 0)
            {
                if (pageNumber != null)
                {
                    items = items.Skip(((int)pageNumber - 1) * (int)pageSize);
                }
            }

            if (pageSize != null && pageSize != 0)
            {
                items = items.Take((int)pageSize);
            }
            return items;
        }
        /// <summary>
        /// Returns the filtered set without running it, and does no counting, sorting or paging.
        /// </summary>
        public IEnumerable<T> GetWithFilter(string tenantCode, Expression<Func<T, bool>> filter = null)
        {
            SetContext(tenantCode);
            IQueryable<T> items = _context.Set<T>();
            // sql where
            if (filter != null)
            {
                items = items.Where(filter);
            }
            return items;
        }
        public int GetCount(string tenantCode)
        {
            SetContext(tenantCode);
            return _context.Set<T>().Count();
        }
        public T GetbyId(int id, string tenantCode)
        {
            try
            {
                SetContext(tenantCode);
                // Find looks up by primary key and returns null when no row matches. Because the
                // context is new, the lookup always goes to the database.
                return _context.Set<T>().Find(id);
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        public List<T> GetData(T t, string tenantCode)
        {
            try
            {
                SetContext(tenantCode);
                return _context.Set<T>().ToList();
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        /// <summary>
        /// Same lookup as GetbyId, for entities whose key is a string.
        /// </summary>
        public T GetbyKey(string id, string tenantCode)
        {
            try
            {
                SetContext(tenantCode);
                return _context.Set<T>().Find(id);
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        public T Insert(T t, string tenantCode)
        {
            try
            {
                SetContext(tenantCode);
                // Add marks t as new and SaveChanges inserts it. Store-generated keys are written
                // back into t before it is returned.
                _context.Set<T>().Add(t);
                _context.SaveChanges();
                return t;
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        public T Update(T t, int id, string tenantCode)
        {
            T result = null;
            try
            {
                SetContext(tenantCode);
                // A null t returns null before any lookup runs.
                if (t == null)
                    return null;

                T exist = _context.Set<T>().Find(id);
                if (exist != null)
                {
                    // SetValues copies t's values onto the tracked row by property name, and
                    // SaveChanges writes the properties whose values changed. When no row has the
                    // id, nothing is saved and null is returned.
                    _context.Entry(exist).CurrentValues.SetValues(t);
                    _context.SaveChanges();
                }
                result = exist;
            }
            catch (Exception ex)
            {
                throw;
            }
            return result;
        }
        public void Delete(int id, string tenantCode)
        {
            try
            {
                SetContext(tenantCode);
                // Find loads the row first, so a delete costs a select plus a delete.
                T exist = _context.Set<T>().Find(id);
                _context.Set<T>().Remove(exist);
                _context.SaveChanges();
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        /// <summary>
        /// This method deletes the multiple records.
        /// </summary>
        /// <param name="t">t</param>
        /// <param name="tenantCode">tenantCode</param>
        /// <returns>returns the deleted records</returns>
        public List<T> DeleteRange(List<T> t, string tenantCode)
        {
            try
            {
                SetContext(tenantCode);
                // Every entity in the list is marked for deletion, and one SaveChanges call
                // removes them all.
                _context.Set<T>().RemoveRange(t);
                _context.SaveChanges();
                return t;
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        public List<T> UpdateRange(List<T> t, string tenantCode)
        {
            try
            {
                SetContext(tenantCode);
                // Attaches each entity to the new context and marks all of its properties
                // modified, so every column is written, not just the changed ones.
                _context.UpdateRange(t);
                _context.SaveChanges();
                return t;
            }
            catch (Exception ex)
            {
                throw;
            }
        }

    }
}

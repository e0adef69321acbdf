/*
 * Computes a window of at most ten page links around the current page from an item count and page
 * size; Filter, PageURL, CallFor and ActualRecordPerPage are plain values set by callers.
 */
using System;

namespace eInspectionPlus.Model.Common
{
    public class Pager
    {
        /// <summary>
        /// Only a null or 0 page becomes 1; a pageSize of 0 throws DivideByZeroException in the
        /// decimal division.
        /// </summary>
        public Pager(int totalItems, int? page, int pageSize = 10)
        {

            var totalPages = (int)Math.Ceiling((decimal)totalItems / (decimal)pageSize);
            var currentPage = page != null && page != 0 ? (int)page : 1;

            var startPage = currentPage - 5;
            var endPage = currentPage + 4;

            // Runs after totalPages is computed, so zero items gives TotalPages 0, StartPage 1 and
            // EndPage 0 while TotalItems is stored as 10.
            totalItems = totalItems != 0 ? totalItems : 10;


            // Shifts the window right to keep ten pages: 95 items, page 3 gives -2..7, then 1..10.
            if (startPage <= 0)
            {
                endPage = endPage - (startPage - 1);
                startPage = 1;
            }

            // Clips to the last page: 300 items, page 28 gives 23..32, then 21..30; with 8 pages
            // and page 7 the start stays 2, giving 2..8.
            if (endPage > totalPages)
            {
                endPage = totalPages;
                if (endPage > 10)
                {
                    startPage = endPage - 9;
                }
            }
            this.TotalItems = totalItems;
            this.CurrentPage = currentPage;
            this.PageSize = pageSize;
            this.TotalPages = totalPages;
            this.StartPage = startPage;
            this.EndPage = endPage;
        }
        public int TotalItems { get; set; }
        public int CurrentPage { get; set; }
        public int PageSize { get; set; }
        public int TotalPages { get; set; }
        public int StartPage { get; set; }
        public int EndPage { get; set; }
        public string Filter { get; set; }
        public int ActualRecordPerPage { get; set; }
        public string PageURL { get; set; }
        public string CallFor { get; set; }

    }
}

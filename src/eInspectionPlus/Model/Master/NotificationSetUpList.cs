/*
 * One page of NotificationSetUp rows with its Pager, sort column, order and previous sort column,
 * and filters; ModuleId and ActionId are strings here though NotificationSetUp holds them as
 * numbers.
 */
using System.Collections.Generic;
using eInspectionPlus.Model.Common;

namespace eInspectionPlus.Model.Master
{
    public class NotificationSetUpList
    {
        public List<NotificationSetUp> listNotifications { get; set; }
        public Pager Pager { get; set; }
        public string SortBy { get; set; }
        public string SortOrder { get; set; }
        public string PrevSortBy { get; set; }
        public string ModuleId { get; set; }
        public string ActionId { get; set; }
        public string Type { get; set; }
        public string Company { get; set; }
        public string ServiceCenter { get; set; }
    }
}

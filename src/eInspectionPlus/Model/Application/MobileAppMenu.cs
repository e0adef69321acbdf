/*
 * Four strings for a menu entry: title, type and active and inactive image values.
 */
using System;

namespace eInspectionPlus.Model.Application
{
    public class MobileAppMenu
    {
        public string Title { get; set; }

        public string Type { get; set; }
        public string ActiveImage { get; set; }
        public string InactiveImage { get; set; }
    }
}

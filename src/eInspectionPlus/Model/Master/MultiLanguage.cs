/*
 * Holds cultures, ERP and map language options, language column options and localization rows,
 * plus the chosen language codes and a description.
 */
using Microsoft.AspNetCore.Mvc.Rendering;
using System.Collections.Generic;
using eInspectionPlus.Model.Common;

namespace eInspectionPlus.Model.Master
{
    public class MultiLanguage
    {
        /// <summary>
        /// All five lists start empty, so a new instance never has them null; the string codes stay
        /// null until set.
        /// </summary>
        public MultiLanguage()
        {
            Cultures = new List<Culture>();
            ERPLanguageList = new List<SelectListItem>();
            GMapLanguageList = new List<SelectListItem>();
            LangColumns = new List<SelectListItem>();
            Locals = new List<Localization>();
        }
        public List<Culture> Cultures { get; set; }
        public List<SelectListItem> ERPLanguageList { get; set; }
        public List<SelectListItem> GMapLanguageList { get; set; }
        public List<SelectListItem> LangColumns { get; set; }
        public List<Localization> Locals { get; set; }
        public string ERPLanguageCode { get; set; }
        public string GmapLanguageCOde { get; set; }

        public string LanguageCode { get; set; }
        public string Description { get; set; }
    }
}

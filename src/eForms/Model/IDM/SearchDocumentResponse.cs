/*
 * Plain property holders for a nested search response. Items carries the query text, a count and a
 * list of Item entries, and Attrs, Attr, Resrs and Acl hold further nested pieces.
 */
using System.Collections.Generic;

namespace eForms.Model.IDM
{
    public class SearchDocumentResponse
    {
        public Items items { get; set; }
    }

    public class Items
    {
        public string searchXQuery { get; set; }
        /// <summary>
        /// The count is held as text, so callers must parse it before doing arithmetic with it.
        /// </summary>
        public string searchCount { get; set; }
        public List<Item> item { get; set; }
    }
    public class Attrs
    {
        public List<Attr> attr { get; set; }               
    }

    public class Attr
    {
        public string name { get; set; }
        public string type { get; set; }
        public string qual { get; set; }
        public string value { get; set; }
    }

    public class Resrs
    {
        public List<Re> res { get; set; }
    }

    public class Acl
    {
        public string name { get; set; }
    }
}

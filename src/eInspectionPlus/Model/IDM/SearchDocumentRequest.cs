/*
 * Nests a document search as queries, each query holding entities, a text-search flag and key,
 * operator, value and logicalType arguments shaped like IdmArgument.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace eInspectionPlus.Model.IDM
{
    public class SearchDocumentRequest
    {

        public Queries queries { get; set; }
    }

    /// <summary>
    /// Queries and Arguments each wrap a single list, adding one nesting level around query and
    /// argument.
    /// </summary>
    public class Queries
    {

        public List<Query> query { get; set; }
    }
    public class Query
    {
        public string entities { get; set; }
        public bool useTextSearch { get; set; }

        public Arguments arguments { get; set; }
    }

    public class Arguments
    {

        public List<Argument> argument { get; set; }
    }

    public class Argument
    {
        public string key { get; set; }
        public string @operator { get; set; }
        public string value { get; set; }
        public string logicalType { get; set; }
    }
}

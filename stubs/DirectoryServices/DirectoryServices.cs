// Stand-in for System.DirectoryServices (Windows-only: LDAP / Active Directory). It keeps the members LDAPManager calls
// and answers from a small directory file, directory.json (users with their passwords, groups), beside the program:
// binding with a user name (sAMAccountName or userPrincipalName) and password checks them against that file, and
// DirectorySearcher evaluates LDAP filters ( & | ! =, * wildcards, the bit-and rule of userAccountControl) on its entries.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace System.DirectoryServices
{
    [Flags]
    public enum AuthenticationTypes
    {
        None = 0,
        Secure = 1,
        Encryption = 2
    }

    public enum SearchScope
    {
        Base = 0,
        OneLevel = 1,
        Subtree = 2
    }

    /// <summary>
    /// The real DirectoryServicesCOMException derives from COMException, but this one derives
    /// straight from Exception, so a catch of COMException or ExternalException does not catch it.
    /// </summary>
    public class DirectoryServicesCOMException : Exception
    {
        public DirectoryServicesCOMException(string message) : base(message)
        {
        }
    }

    public class PropertyValueCollection : List<object>
    {
        public object Value => Count == 0 ? null : this[0];
    }

    public class PropertyCollection
    {
        private readonly Dictionary<string, PropertyValueCollection> _values = new Dictionary<string, PropertyValueCollection>(StringComparer.OrdinalIgnoreCase);

        public PropertyValueCollection this[string name]
        {
            get
            {
                if (!_values.TryGetValue(name, out PropertyValueCollection values))
                {
                    values = new PropertyValueCollection();
                    _values[name] = values;
                }
                return values;
            }
        }
    }

    public class DirectoryEntry : IDisposable
    {
        internal static readonly List<JObject> Entries = JArray.Parse(File.ReadAllText(System.IO.Path.Combine(AppContext.BaseDirectory, "directory.json"))).Cast<JObject>().ToList();

        public DirectoryEntry(string path) : this(path, null, null)
        {
        }

        public DirectoryEntry(string path, string username, string password)
        {
            Path = path;
            Username = username;
            Password = password;
        }

        public DirectoryEntry(string path, string username, string password, AuthenticationTypes authenticationType) : this(path, username, password)
        {
            AuthenticationType = authenticationType;
        }

        internal DirectoryEntry(JObject entry)
        {
            Path = "LDAP://" + (string)entry["distinguishedName"];
            foreach (JProperty property in entry.Properties().Where(p => p.Name != "password"))
            {
                foreach (JToken value in property.Value is JArray array ? array : new JArray(property.Value))
                {
                    Properties[property.Name].Add(((JValue)value).Value);
                }
            }
        }

        public string Path { get; }
        public string Username { get; }
        public string Password { get; }
        public AuthenticationTypes AuthenticationType { get; set; }
        /// <summary>
        /// For an entry made from a path, this collection stays empty in the stub, whereas the real
        /// DirectoryEntry fetches the object's attributes from the directory on first use.
        /// </summary>
        public PropertyCollection Properties { get; } = new PropertyCollection();

        /// <summary>The base DN of the path: "LDAP://host/OU=x,DC=y" gives "OU=x,DC=y".</summary>
        internal string BaseDn
        {
            get
            {
                string path = Regex.Replace(Path ?? "", "^LDAP://", "", RegexOptions.IgnoreCase);
                int slash = path.IndexOf('/');
                return slash >= 0 ? path.Substring(slash + 1) : (path.Contains('=') ? path : "");
            }
        }

        internal void Bind()
        {
            // With no user name the stub binds without any check, where the real class binds with
            // the credentials of the current process.
            if (Username == null)
            {
                return;
            }
            bool valid = Entries.Any(e => (string)e["password"] == Password && new[] { "sAMAccountName", "userPrincipalName" }
                .Any(a => string.Equals((string)e[a], Username, StringComparison.OrdinalIgnoreCase)));
            if (!valid)
            {
                throw new DirectoryServicesCOMException("The user name or password is incorrect.");
            }
        }

        public void Dispose()
        {
        }
    }

    public class SearchResult
    {
        private readonly JObject _entry;

        internal SearchResult(JObject entry)
        {
            _entry = entry;
        }

        public DirectoryEntry GetDirectoryEntry()
        {
            return new DirectoryEntry(_entry);
        }
    }

    public class SearchResultCollection : IEnumerable, IDisposable
    {
        private readonly List<SearchResult> _results;

        internal SearchResultCollection(List<SearchResult> results)
        {
            _results = results;
        }

        public int Count => _results.Count;

        public IEnumerator GetEnumerator()
        {
            return _results.GetEnumerator();
        }

        public void Dispose()
        {
        }
    }

    public class DirectorySearcher : IDisposable
    {
        public DirectorySearcher()
        {
        }

        public DirectorySearcher(DirectoryEntry searchRoot)
        {
            SearchRoot = searchRoot;
        }

        public DirectoryEntry SearchRoot { get; set; }
        public string Filter { get; set; } = "(objectClass=*)";
        public SearchScope SearchScope { get; set; } = SearchScope.Subtree;
        public int PageSize { get; set; }
        public StringCollection PropertiesToLoad { get; } = new StringCollection();

        public SearchResult FindOne()
        {
            return Search().FirstOrDefault();
        }

        public SearchResultCollection FindAll()
        {
            return new SearchResultCollection(Search());
        }

        private List<SearchResult> Search()
        {
            // A null SearchRoot throws here, while the real searcher then searches the current
            // domain; SearchScope and PageSize are ignored, so every entry under the base DN is
            // searched and all matches come back at once.
            SearchRoot.Bind();
            string baseDn = SearchRoot.BaseDn;
            int position = 0;
            Func<JObject, bool> match = ParseFilter(Filter, ref position);
            return DirectoryEntry.Entries
                .Where(e => baseDn == "" || ((string)e["distinguishedName"] ?? "").EndsWith(baseDn, StringComparison.OrdinalIgnoreCase))
                .Where(match)
                .Select(e => new SearchResult(e))
                .ToList();
        }

        private static Func<JObject, bool> ParseFilter(string filter, ref int position)
        {
            position++; // '('
            char op = filter[position];
            Func<JObject, bool> result;
            if (op == '&' || op == '|' || op == '!')
            {
                position++;
                List<Func<JObject, bool>> parts = new List<Func<JObject, bool>>();
                while (filter[position] == '(')
                {
                    parts.Add(ParseFilter(filter, ref position));
                }
                if (parts.Count == 0)
                {
                    // "(!attr=value)", as LDAPManager.getAllAdUsers writes it: the negated item has no brackets of its own.
                    position--;
                    parts.Add(ParseFilter(filter, ref position));
                    position--;
                }
                result = op == '&' ? e => parts.All(p => p(e)) : op == '|' ? e => parts.Any(p => p(e)) : e => !parts[0](e);
            }
            else
            {
                int end = filter.IndexOf(')', position);
                string item = filter.Substring(position, end - position);
                position = end;
                result = ParseItem(item);
            }
            position++; // ')'
            return result;
        }

        private static Func<JObject, bool> ParseItem(string item)
        {
            // Only equality items are read: in "(n>=5)" the first '=' leaves the attribute "n>",
            // which no entry has, whereas LDAP would compare the values.
            int equals = item.IndexOf('=');
            string attribute = item.Substring(0, equals);
            string value = Regex.Replace(item.Substring(equals + 1), @"\\([0-9a-fA-F]{2})", m => ((char)Convert.ToInt32(m.Groups[1].Value, 16)).ToString());
            if (attribute.EndsWith(":1.2.840.113556.1.4.803:"))
            {
                string name = attribute.Split(':')[0];
                long bits = long.Parse(value);
                return e => Values(e, name).Any(v => long.TryParse(v, out long n) && (n & bits) == bits);
            }
            Regex pattern = new Regex("^" + string.Join(".*", value.Split('*').Select(Regex.Escape)) + "$", RegexOptions.IgnoreCase);
            return e => Values(e, attribute).Any(v => pattern.IsMatch(v));
        }

        private static IEnumerable<string> Values(JObject entry, string attribute)
        {
            JToken token = entry.Properties().FirstOrDefault(p => string.Equals(p.Name, attribute, StringComparison.OrdinalIgnoreCase))?.Value;
            if (token == null)
            {
                return Enumerable.Empty<string>();
            }
            return (token is JArray array ? array : new JArray(token)).Select(v => v.ToString());
        }

        public void Dispose()
        {
        }
    }
}

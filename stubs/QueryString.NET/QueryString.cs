// Stand-in for the QueryString.NET package, which no registry serves: only what the toast builders call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.QueryStringDotNET
{
    /// <summary>
    /// Ordered name=value pairs, built with a collection initializer and written out by ToString
    /// as "name=value" joined by "&amp;", names and values URL-encoded; a null value writes the
    /// name alone.
    /// </summary>
    public class QueryString : IEnumerable<KeyValuePair<string, string>>
    {
        private readonly List<KeyValuePair<string, string>> _pairs = new List<KeyValuePair<string, string>>();

        public void Add(string name, string value)
        {
            _pairs.Add(new KeyValuePair<string, string>(name, value));
        }

        public override string ToString()
        {
            return string.Join("&", _pairs.Select(p => p.Value == null ? Uri.EscapeDataString(p.Key) : Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value)));
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
        {
            return _pairs.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}

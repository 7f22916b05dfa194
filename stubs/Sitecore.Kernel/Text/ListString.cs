// Stand-in for the host's list of strings kept as one text, its entries separated by '|'.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Sitecore.Text
{
    public class ListString : IEnumerable<string>
    {
        private readonly List<string> items;

        public ListString(string text)
        {
            items = new List<string>((text ?? string.Empty).Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries));
        }

        public int Count
        {
            get { return items.Count; }
        }

        public string this[int index]
        {
            get { return items[index]; }
        }

        public IEnumerator<string> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}

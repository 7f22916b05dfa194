// Stand-in for the host's item identifier: a GUID written as {XXXXXXXX-XXXX-XXXX-XXXX-XXXXXXXXXXXX}.
using System;

namespace Sitecore.Data
{
    public class ID : IEquatable<ID>
    {
        public static readonly ID Null = new ID(Guid.Empty);

        public ID(Guid guid)
        {
            Guid = guid;
        }

        public ID(string id) : this(Guid.Parse(id))
        {
        }

        public Guid Guid { get; private set; }

        public bool IsNull
        {
            get { return Guid == Guid.Empty; }
        }

        public static ID NewID
        {
            get { return new ID(Guid.NewGuid()); }
        }

        public static bool IsNullOrEmpty(ID id)
        {
            return ReferenceEquals(id, null) || id.IsNull;
        }

        public ShortID ToShortID()
        {
            return new ShortID(this);
        }

        public static ID Parse(string id)
        {
            return new ID(id);
        }

        public static bool TryParse(string value, out ID result)
        {
            result = IsID(value) ? Parse(value) : null;
            return result != null;
        }

        public static bool IsID(string id)
        {
            Guid guid;
            return id != null && Guid.TryParse(id, out guid);
        }

        public bool Equals(ID other)
        {
            return !ReferenceEquals(other, null) && other.Guid == Guid;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as ID);
        }

        public override int GetHashCode()
        {
            return Guid.GetHashCode();
        }

        public override string ToString()
        {
            return Guid.ToString("B").ToUpperInvariant();
        }

        public static bool operator ==(ID a, ID b)
        {
            return ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b);
        }

        public static bool operator !=(ID a, ID b)
        {
            return !(a == b);
        }
    }

    public class TemplateID
    {
        public TemplateID(ID id)
        {
            ID = id;
        }

        public ID ID { get; private set; }

        public static implicit operator ID(TemplateID templateId)
        {
            return templateId.ID;
        }
    }
}

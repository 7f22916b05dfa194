// Stand-in for the host's handle of a background job: a unique value written as text.
using System;

namespace Sitecore
{
    public class Handle : IEquatable<Handle>
    {
        private readonly Guid id;

        public Handle()
        {
            id = Guid.NewGuid();
        }

        private Handle(Guid id)
        {
            this.id = id;
        }

        public static Handle Parse(string handle)
        {
            return new Handle(Guid.Parse(handle));
        }

        public bool Equals(Handle other)
        {
            return other != null && other.id == id;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as Handle);
        }

        public override int GetHashCode()
        {
            return id.GetHashCode();
        }

        public override string ToString()
        {
            return id.ToString("N");
        }
    }
}

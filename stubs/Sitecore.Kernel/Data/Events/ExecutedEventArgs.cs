// Stand-in for the host's data engine event arguments: the command that has run.
using System;

namespace Sitecore.Data.Events
{
    public class ExecutedEventArgs<T> : EventArgs
    {
        public ExecutedEventArgs(T command)
        {
            Command = command;
        }

        public T Command { get; private set; }
    }
}

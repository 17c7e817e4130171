// Stand-in for the Steam client library's achievements (Steamworks.Data.Achievement): not Steam; triggered achievements are kept in a static set.
using System.Collections.Generic;

namespace Steamworks.Data
{
    public struct Achievement
    {
        // Identifiers of every achievement triggered in this process; tests read (and may clear) it.
        public static readonly HashSet<string> Triggered = new HashSet<string>();

        private readonly string identifier;

        public Achievement(string name)
        {
            identifier = name;
        }

        public void Trigger()
        {
            lock (Triggered)
            {
                Triggered.Add(identifier);
            }
        }
    }
}

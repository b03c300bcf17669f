/*
 * Plays a complete sound file held in a byte array and shares one player among callers that pass
 * equal data. FromBytes keeps a static list of weak references to the players it has made, so a
 * player can be reused only while something else keeps it alive. FromStream reads the rest of a
 * stream and goes through the same cache.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Brimeto.Rw.Cylenix.Core.Media.Sounds
{
    public class MemorySoundPlayer : SoundPlayer
    {

        private static List<WeakReference> _References = new List<WeakReference>();
        internal readonly byte[] _Memory;
        protected MemorySoundPlayer(byte[] Memory)
        {
            _Memory = Memory;
        }

        protected override bool PlaySound()
        {
            // With SND_MEMORY the byte array is the whole sound file. It is pinned only for the
            // call, so the sound plays synchronously, on the background thread that Play starts.
            return SoundPlayer.PlaySound(_Memory, System.IntPtr.Zero, (PlaySoundFlags.SND_SYNC | PlaySoundFlags.SND_MEMORY | PlaySoundFlags.SND_NOSTOP));
        }

        public static MemorySoundPlayer FromBytes(byte[] Memory)
        {
            lock (_References)
            {

                // Walking backwards lets entries be removed without shifting the indexes still to
                // be visited, and dead or foreign entries are pruned along the way.
                for (int i = _References.Count; i > 0; i--)
                {
                    WeakReference weak = _References[i - 1];
                    if (!weak.IsAlive || (weak.Target == null))
                    {
                        _References.Remove(weak);
                        continue;
                    }
                    MemorySoundPlayer msp = weak.Target as MemorySoundPlayer;
                    if (msp == null)
                    {
                        _References.Remove(weak);
                        continue;
                    }
                    // Equality is by content, not by reference, so two different arrays with the
                    // same bytes return the same player.
                    if (Compare(msp._Memory, Memory))
                        return msp;
                }

                MemorySoundPlayer player = new MemorySoundPlayer(Memory);
                WeakReference reference = new WeakReference(player);
                _References.Add(reference);
                return player;
            }
        }

        public static MemorySoundPlayer FromStream(Stream Stream)
        {
            // Only the bytes from the current position to the end are taken, and a stream that
            // cannot report its Length throws here.
            byte[] memory = new byte[Stream.Length - Stream.Position];
            Stream.Read(memory, 0, memory.Length);
            return MemorySoundPlayer.FromBytes(memory);
        }

        private static bool Compare(byte[] a1, byte[] a2)
        {
            if (a1.Length != a2.Length)
                return false;
            int count = a1.Length;
            for (int i = 0; i < count; i++)
            {
                if (a1[i] != a2[i])
                    return false;
            }
            return true;
        }
    }
}

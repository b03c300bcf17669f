using System.Threading;
using System.Runtime.InteropServices;

namespace Brimeto.Rw.Cylenix.Core.Media.Sounds
{
    /// <summary>
    /// Subclasses supply the winmm PlaySound call and its flags. Play runs it on a background
    /// thread, so callers never block.
    /// </summary>
    public abstract class SoundPlayer
    {
        const string DLLNAME = "winmm.dll";
        [DllImport(DLLNAME, SetLastError = true)]
        protected internal static extern bool PlaySound(
            string Filename,
            System.IntPtr hModule, SoundPlayer.PlaySoundFlags Flags);

        [DllImport(DLLNAME, SetLastError = true)]
        protected internal static extern bool PlaySound(
            byte[] Memory,
            System.IntPtr hModule, SoundPlayer.PlaySoundFlags Flags);


        /// <summary>
        /// Values are the winmm SND_* constants. SND_ALIAS_ID includes the SND_ALIAS bit, and
        /// SND_RESOURCE includes the SND_MEMORY bit.
        /// </summary>
        [System.Flags]
        protected internal enum PlaySoundFlags
        {
            /// <summary>
            /// play synchronously (default)
            /// </summary>
            SND_SYNC = 0x0,
            /// <summary>
            /// play asynchronously
            /// </summary>
            SND_ASYNC = 0x1,
            /// <summary>
            /// silence (!default) if sound not found
            /// </summary>
            SND_NODEFAULT = 0x2,
            /// <summary>
            /// pszSound points to a memory file
            /// </summary>
            SND_MEMORY = 0x4,
            /// <summary>
            /// loop the sound until next sndPlaySound
            /// </summary>
            SND_LOOP = 0x8,
            /// <summary>
            /// don't stop any currently playing sound
            /// </summary>
            SND_NOSTOP = 0x10,
            /// <summary>
            /// don't wait if the driver is busy
            /// </summary>
            SND_NOWAIT = 0x00002000,
            /// <summary>
            /// name is a registry alias
            /// </summary>
            SND_ALIAS = 0x00010000,
            /// <summary>
            /// alias is a predefined id
            /// </summary>
            SND_ALIAS_ID = 0x00110000,
            /// <summary>
            /// name is file name
            /// </summary>
            SND_FILENAME = 0x00020000,
            /// <summary>
            /// name is resource name or atom
            /// </summary>
            SND_RESOURCE = 0x00040004
        }

        protected abstract bool PlaySound();

        /// <summary>
        /// Every call starts a new background thread, which does not keep the process alive.
        /// </summary>
        public void Play()
        {
            Thread thread = new Thread(_ThreadPlaysound) { IsBackground = true, Name = "SoundPlayer" };
            thread.Start();
        }
        void _ThreadPlaysound()
        {
            bool ok = false;
            int time_out = 0;
            // Retries every 250 ms while PlaySound fails. The check follows the sleep, so there
            // are up to 11 attempts, about 2.75 s. Even success waits 250 ms once.
            do
            {
                int sleep = 250;
                ok = PlaySound();
                Thread.Sleep(sleep);
                time_out += sleep;
            }
            while (!ok && (time_out <= 2500));
        }
    }

}

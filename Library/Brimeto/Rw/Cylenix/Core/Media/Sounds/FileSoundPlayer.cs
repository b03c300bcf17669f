/*
 * Plays a sound file named by its path through the winmm PlaySound call with SND_FILENAME.
 * Instances come from FromFilename, and the inherited Play runs PlaySound on a background thread,
 * retrying while it returns false.
 */
namespace Brimeto.Rw.Cylenix.Core.Media.Sounds
{
    public class FileSoundPlayer : SoundPlayer
    {

        private readonly string _Filename;
        protected FileSoundPlayer(string Filename)
        {
            _Filename = Filename;
        }

        public string Filename { get { return _Filename; } }

        protected override bool PlaySound()
        {
            return SoundPlayer.PlaySound(_Filename, System.IntPtr.Zero, (PlaySoundFlags.SND_ASYNC | PlaySoundFlags.SND_NOSTOP | PlaySoundFlags.SND_FILENAME));
        }

        public static FileSoundPlayer FromFilename(string Filename)
        {
            return new FileSoundPlayer(Filename);
        }

    }
}

using System.IO;
using Brimeto.Rw.Cylenix.Core.Media.Sounds;
using RenlaRex;
using Xunit;

namespace Tests.RenlaRexCylenix
{
    // Playing itself goes through winmm's PlaySound (Windows only); these stop before it.
    public class SoundTests
    {
        [Fact]
        public void EqualSoundDataSharesOnePlayerAndAMissingFileIsNotPlayed()
        {
            byte[] wave = { 82, 73, 70, 70, 1, 2, 3 };
            MemorySoundPlayer first = MemorySoundPlayer.FromStream(new MemoryStream(wave));
            Assert.Same(first, MemorySoundPlayer.FromBytes((byte[])wave.Clone()));
            Assert.NotSame(first, MemorySoundPlayer.FromBytes(new byte[] { 82, 73, 70, 70, 1, 2, 4 }));

            Assert.Equal(-1, WPlaySound.PlaySound(Path.Combine(Path.GetTempPath(), "no-such-sound.wav")));
        }
    }
}

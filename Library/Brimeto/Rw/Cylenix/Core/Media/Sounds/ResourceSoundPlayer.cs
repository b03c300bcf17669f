/*
 * Plays a sound embedded as a manifest resource by reading the resource stream through
 * MemorySoundPlayer.FromStream and wrapping its bytes in a new player.
 */
using System.IO;
using System.Reflection;

namespace Brimeto.Rw.Cylenix.Core.Media.Sounds
{
    public class ResourceSoundPlayer : MemorySoundPlayer
    {

        protected ResourceSoundPlayer(byte[] Memory) : base(Memory) { }

        public static ResourceSoundPlayer FromResource(Assembly Assembly, string ResourceName)
        {
            Stream strm = Assembly.GetManifestResourceStream(ResourceName);
            MemorySoundPlayer memplayer = MemorySoundPlayer.FromStream(strm);
            // Each call returns a new player that is not in the shared cache, although the
            // MemorySoundPlayer made along the way is.
            return new ResourceSoundPlayer(memplayer._Memory);
        }

    }
}

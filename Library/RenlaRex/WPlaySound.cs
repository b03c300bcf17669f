/*
 * Wraps the Windows PlaySound function from winmm.dll to start sounds asynchronously without
 * cutting off a sound that is already playing.
 */
using System.Runtime.InteropServices;
using System.IO;

namespace RenlaRex
{
	public static class WPlaySound
	{
		[DllImport("winmm.dll", EntryPoint="PlaySound", CharSet=CharSet.Auto)]
		private static extern int PlaySoundNative(string pszSound, int hmod, int fdwSound);

		/// <summary>
		/// Returns -1 without calling Windows when the file is missing; otherwise returns the
		/// native result, which is nonzero on success.
		/// </summary>
		public static int PlaySound(string pszSound)
		{
			int result;
			if (File.Exists(pszSound))
			{
				result = PlaySoundNative(pszSound, 0, (int)SoundFlags.SND_FILENAME | (int)SoundFlags.SND_NOSTOP | (int)SoundFlags.SND_ASYNC);
			}
			else
			{
				result = -1;
			}
			return result;
		}

		/// <summary>
		/// Treats the argument as a system sound alias rather than a file path.
		/// </summary>
		public static int PlaySoundEvent(string pszSound)
		{
			return PlaySoundNative(pszSound, 0, (int)SoundFlags.SND_ALIAS | (int)SoundFlags.SND_NOSTOP | (int)SoundFlags.SND_ASYNC);
		}
		private enum SoundFlags
		{
			SND_SYNC = 0,
			SND_ASYNC = 1,
			SND_NODEFAULT = 2,
			SND_MEMORY = 4,
			SND_LOOP = 8,
			SND_NOSTOP = 16,
			SND_NOWAIT = 8192,
			SND_ALIAS = 65536,
			SND_ALIAS_ID = 1114112,
			SND_FILENAME = 131072,
			SND_RESOURCE = 262148,
			SND_PURGE = 64,
			SND_APPLICATION = 128
		}
	}
}

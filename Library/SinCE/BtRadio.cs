/*
 * Turns the Bluetooth radio on through the native BthUtil.dll mode calls, switching to connectable
 * only when the mode query returns 0 and reports power off; any exception, such as a missing DLL,
 * is swallowed.
 */
using System.Runtime.InteropServices;

namespace SinCE
{
    public class BtRadio
    {
        private enum BthMode
        {
            PowerOff = 0,
            
            Connectable = 1,
            
            Discoverable = 2
        }

        [DllImport("BthUtil.dll", EntryPoint = "BthGetMode")]
		private static extern int BthGetMode(out BthMode mode);

		[DllImport("BthUtil.dll", EntryPoint = "BthSetMode")]
		private static extern int BthSetMode(BthMode mode);

		public static void TurnOn()
		{
			try
			{
				BthMode mode;
				if (BthGetMode(out mode) == 0)
				{
					if (mode == BthMode.PowerOff)
					{
						BthSetMode(BthMode.Connectable);
					}
				}
			}
			catch
			{ }
		}
    }
}

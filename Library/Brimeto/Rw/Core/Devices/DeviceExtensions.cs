/*
 * Walks the pick-up links outward from one device to collect every reachable device, then yields
 * those that are of the requested type.
 */
using System.Collections.Generic;
using System.Linq;

namespace Brimeto.Rw.Core.Devices
{
	public static class DeviceExtensions
	{
		public static IEnumerable<T> FindDevicesByType<T>(this IDevice device) where T : class, IDevice
		{
			var devices = new List<IDevice> {device};

			// The list is both queue and visited set: Count is re-read each pass, so appended
			// devices are visited too, and the Contains checks keep cycles from adding a device
			// twice.
			for (int devIdx = 0; devIdx < devices.Count; devIdx++)
			{
				var dev = devices[devIdx];
				var pu = dev as IPickUper;
				var pe = dev as IPickUpee;

				if (pe != null && pe.PickUpPoint != null)
				{
					if (pe.PickUpPoint.PickUpee != null && !devices.Contains(pe.PickUpPoint.PickUpee))
						devices.Add(pe.PickUpPoint.PickUpee);

					if (pe.PickUpPoint.PickUper != null && !devices.Contains(pe.PickUpPoint.PickUper))
						devices.Add(pe.PickUpPoint.PickUper);
				}

				if (pu != null)
				{
					foreach (var pickUpPoint in pu.Connectors)
					{
						if (pickUpPoint.PickUpee != null && !devices.Contains(pickUpPoint.PickUpee))
							devices.Add(pickUpPoint.PickUpee);

						if (pickUpPoint.PickUper != null && !devices.Contains(pickUpPoint.PickUper))
							devices.Add(pickUpPoint.PickUper);
					}
				}
			}

			// Results follow discovery order and include the starting device itself when it is a
			// T.
			foreach (var dev in devices)
			{
				var dt = dev as T;

				if (dt != null)
					yield return dt;
			}
		}

	}
}

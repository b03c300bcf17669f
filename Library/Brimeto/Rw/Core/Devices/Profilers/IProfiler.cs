/*
 * Profiler device with a name and version, mounted through a single pick-up point.
 */
using System;

namespace Brimeto.Rw.Core.Devices.Profilers
{
   public interface IProfiler : IPickUpee, IDevice
   {
      string Name { get; }
      Version Version { get; }
   }
}

using System;

namespace Brimeto.Rw.Core.Devices.Prisms.Enums
{
   /// <summary>
   /// Default prism constant, in metres, of a <see cref="PrismType"/>.
   /// </summary>
   [AttributeUsage(AttributeTargets.Field)]
   public sealed class DefaultPrismConstantAttribute : Attribute
   {
      public DefaultPrismConstantAttribute(double prismConstant)
      {
         PrismConstant = prismConstant;
      }

      public double PrismConstant { get; }
   }

   /// <summary>
   /// Marks a <see cref="PrismType"/> whose prisms carry an ID.
   /// </summary>
   [AttributeUsage(AttributeTargets.Field)]
   public sealed class UsesIDAttribute : Attribute
   {
   }
}

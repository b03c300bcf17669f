/*
 * Severity of a statistic, ordered AllFine < Warning < Error by value.
 */
namespace Brimeto.Rw.Core
{
   public enum StatisticsPropertyErrorState
   {
      AllFine = 0,
      Warning = 1,
      Error = 2,
   }
}

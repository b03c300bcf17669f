/*
 * Precamber entry given by chainage, length and midspan values.
 */
namespace Brimeto.Rw.JalneLin.Interfaces;

public interface IPrecamberRecord
{
	double Chainage { get; }

	double Length { get; }

	double Midspan { get; }
}

/*
 * Left, right or NULL direction, with LEFT as the zero default.
 */
namespace TortaDex;

public enum Direction
{
	LEFT = 0,
	RIGHT = 1,
	NULL = 2
}

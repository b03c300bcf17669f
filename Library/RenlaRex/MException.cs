/*
 * Exception type that only passes its message on to Exception.
 */
using System;

namespace RenlaRex
{
	public class MException : Exception
	{
		public MException(string Message): base(Message)
		{
		}
	}
}

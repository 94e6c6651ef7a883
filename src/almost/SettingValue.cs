/*
 * One choice of a Setting: its shown title and the integer it yields.
 */
using System;

namespace almost
{
	[Serializable]
	public class SettingValue
	{
		public string title;

		public int value;
	}
}

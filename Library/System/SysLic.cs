namespace System
{
	/// <summary>
	/// Allgemein für alle Dateityp-Klassen
	/// Zweck 	: Gesicherte Infos aus SysDLL.dll wegen Verletzungsoption sich verbogener Programmteile
	/// </summary>

	public abstract class SysLic
	{
		public abstract int Code {get;}

		public abstract string RelMo { get; }

		public abstract string Down { get; }

		public abstract string Aus { get; }
	}
}

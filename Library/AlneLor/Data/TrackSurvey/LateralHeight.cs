/*
 * Immutable pair of a lateral offset and a height with value equality on both doubles.
 */
namespace AlneLor.Data.TrackSurvey
{
	public class LateralHeight
	{
		private double mLateral;

		private double mHeight;

		public double Lateral
		{
			get => this.mLateral;
			private set => this.mLateral = value;
		}

		public double Height
		{
			get => this.mHeight;
			private set => this.mHeight = value;
		}

		public LateralHeight (double lateral, double height)
		{
			this.Lateral = lateral;
			this.Height = height;
		}

		/// <summary>
		/// Exact double comparison; on the path through Equals(object), the type check has already
		/// ruled out null for other.
		/// </summary>
		protected bool Equals (LateralHeight other) => this.Lateral.Equals (other.Lateral) && this.Height.Equals (other.Height);

		public override bool Equals (object obj)
		{
			if (ReferenceEquals (null, obj)) return false;
			if (ReferenceEquals (this, obj)) return true;
			if (obj.GetType () != this.GetType ()) return false;
			return Equals ((LateralHeight)obj);
		}

		public override int GetHashCode () => (this.Lateral.GetHashCode () * 397) ^ this.Height.GetHashCode ();
	}
}

using System;
using AlneLor.Undo;

namespace AlneLor.Data.Common.Mem {
	/// <summary>
	/// Implementation of one widening element stored in memory and interface GaugeExt implemented
	/// </summary>
	public class MemGaugeExtElement : GaugeExtElement {
		private double _chainage;
		private double _leftExt;
		private double _rightExt;

		/// <summary>
		/// Interface method. Gets/Sets Chainage value
		/// </summary>
		public override double Chainage {
			get { return this._chainage; }
			set { this._chainage = value; }
		}

		/// <summary>
		/// Interface method. Gets/Sets LeftExtension value
		/// </summary>
		public override double LeftExtension {
			get { return this._leftExt; }
			set { this._leftExt = value; }
		}

		/// <summary>
		/// Interface method. Gets/Sets RightExtension value
		/// </summary>
		public override double RightExtension {
			get { return this._rightExt; }
			set { this._rightExt = value; }
		}

		/// <summary>
		/// Interface method. Inits widening element.
		/// </summary>
		public override void Init(GaugeExt gauge, double chainage, double leftExt, double rightExt) {
			// Position is passed as 0, which the longer overload never reads.
			Init(gauge, 0, chainage, leftExt, rightExt);
		}
		/// <summary>
		/// Creates a new widening elem, inserts it into widening. Does not support insert.
		/// </summary>
		/// <param name="gauge">Parent widening object. Has to be a MemGaugeExt object.</param>
		/// <param name="position">Not supported.</param>
		/// <param name="chainage">Initial Chainage value of widening element</param>
		/// <param name="leftExt">Initial left extension value of widening element</param>
		/// <param name="rightExt">Initial right extension value of widening element</param>
		public override void Init(GaugeExt gauge, int position, double chainage, double leftExt, double rightExt) {
			Chainage = chainage;
			LeftExtension = leftExt;
			// Values are set before the parent check, so a failing insert still leaves them filled
			// in.
			RightExtension = rightExt;
			// Unlike the cant element, a null parent is not skipped: null fails the type test and
			// throws.
			if(gauge is MemGaugeExt) {
				// Each call appends, so calling Init twice on one parent adds the element twice.
				gauge.Elements.Add(this);
			} else {
				throw new Exception("Cannot insert into widening element. Object must be instance of MemGaugeExt. Type is: ");
            }
        }

		/// <summary>
		/// Deletes widening element
		/// </summary>
		public override void Delete() {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Undo container
		/// </summary>
		public override IUndoContainer UndoContainer {
			get {
				return null;
			}
		}
	}
}

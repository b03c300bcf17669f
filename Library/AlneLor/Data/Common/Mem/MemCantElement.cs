using System;
using AlneLor.Undo;


namespace AlneLor.Data.Common.Mem {
	/// <summary>
	/// Implementation of one cant element stored in memory and interface Cant implemented
	/// </summary>
	public class MemCantElement : CantElement {
		private double _chainage;
		private double _lOffset;
		private double _rOffset;
		private double _lCant;
		private double _rCant;
		private double _designSpeed;
		private RampType _rampType;
		private bool _deleted;

		/// <summary>
		/// Interface method. Gets/Sets Chainage value
		/// </summary>
		public override double Chainage {
			get { return this._chainage; }
			set { this._chainage = value; }
		}

		/// <summary>
		/// Interface method. Gets/Sets LeftOffset value
		/// </summary>
		public override double LeftOffset {
			get { return this._lOffset; }
			set { this._lOffset = value; }
		}

		/// <summary>
		/// Interface method. Gets/Sets RightOffset value
		/// </summary>
		public override double RightOffset {
			get { return this._rOffset; }
			set { this._rOffset = value; }
		}

		/// <summary>
		/// Interface method. Gets/Sets LeftCant value
		/// </summary>
		public override double LeftCant {
			get { return this._lCant; }
			set { this._lCant = value; }
		}

		/// <summary>
		/// Interface method. Gets/Sets RightCant value
		/// </summary>
		public override double RightCant {
			get { return this._rCant; }
			set { this._rCant = value; }
		}

		/// <summary>
		/// Interface method. Gets/Sets DesignSpeed value
		/// </summary>
		public override double DesignSpeed {
			get { return this._designSpeed; }
			set { this._designSpeed = value; }
		}

		/// <summary>
		/// Interface method. Gets/Sets RampType value
		/// </summary>
		public override RampType RampType {
			get { return this._rampType; }
			set { this._rampType = value; }
		}

		/// <summary>
		/// Returns whether element has been deleted. Element can be undeleted.
		/// </summary>
		public override bool Deleted {
			get { return this._deleted; }
			set { this._deleted = value; }
		}

		/// <summary>
		/// Interface method. Inits cant element.
		/// </summary>
		public override void Init(Cant cant, double chainage, double leftOffset, double leftCant, double rightOffset, double rightCant, double designSpeed, RampType rampType) {
			// Position is passed as 0, which the longer overload never reads.
			Init(cant, 0, chainage, leftOffset, leftCant, rightOffset, rightCant, designSpeed, rampType);
        }
		/// <summary>
		/// Creates a new cant element, inserts it into a cant. Does not support insert.
		/// </summary>
		/// <param name="cant">Parent cant object. Has to be MemCant object.</param>
		/// <param name="position">Not supported.</param>
		/// <param name="chainage">Initial Cahinage of element.</param>
		/// <param name="leftOffset">Initial Left offset of element.</param>
		/// <param name="leftCant">Initial Left cant of element.</param>
		/// <param name="rightOffset">Initial Right offset of element.</param>
		/// <param name="rightCant">Initial Right cant of element.</param>
		/// <param name="designSpeed">Initial Design speed of element.</param>
		/// <param name="rampType">Initial ramp type of element.</param>
		public void Init(Cant cant, int position, double chainage, double leftOffset, double leftCant, double rightOffset, double rightCant, double designSpeed, RampType rampType) {
			Chainage = chainage;
			LeftOffset = leftOffset;
			LeftCant = leftCant;
			RightOffset = rightOffset;
			RightCant = rightCant;
			RampType = rampType;
			// All values are set before the parent check, so a failing insert still leaves the
			// element filled in.
			DesignSpeed = designSpeed;
			// With a null cant the element is filled in but added to no list.
			if(cant != null) {
				if(cant is MemCant) {
					// Only a MemCant parent is accepted; each call appends to the end, so calling
					// Init twice on one parent adds the same element twice.
					cant.Elements.Add(this);
				} else {
					// Any cant of another type gets a plain Exception, after the fields were
					// already set.
					throw new Exception("Cannot insert into cant element, which does not implement type MemCant. Type is ");
				}
			}
		}

		/// <summary>
		/// Deletes element (and undeletable element)
		/// </summary>
		public override void Delete() {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Undo container
		/// </summary>
		public override IUndoContainer UndoContainer {
			get {
				throw new NotImplementedException();
			}
		}
	}
}

using System;
using AlneLor.Data.Basic;

namespace AlneLor.Data.Common.Mem {
	/// <summary>
	/// Implementation of element stored in memory and interface Precamber implemented
	/// </summary>
	public class MemPrecamberElement : PrecamberElement {
		private double _chainage;
		private double _globalChainage;
		private double _length;
		private double _midspan;
		private PrecamberCalcMethod _calcMethod;

		/// <summary>
		/// Interface method. Gets/Sets Chainage value
		/// </summary>
		public override double Chainage {
			get { return this._chainage; }
			set { this._chainage = value; }
		}

		/// <summary>
		/// Interface method. Gets/Sets GlobalChainage value
		/// </summary>
		public override double GlobalChainage {
			get { return this._globalChainage; }
			set { this._globalChainage = value; }
		}

		/// <summary>
		/// Interface method. Gets/Sets Length value
		/// </summary>
		public override double Length {
			get { return this._length; }
			set { this._length = value; }
		}

		/// <summary>
		/// Interface method. Gets/Sets Midspan value
		/// </summary>
		public override double Midspan {
			get { return this._midspan; }
			set { this._midspan = value; }
		}

		/// <summary>
		/// Interface method. Gets/Sets CalcMethod value
		/// </summary>
		public override PrecamberCalcMethod CalcMethod {
			get { return this._calcMethod; }
			set { this._calcMethod = value; }
		}

		/// <summary>
		/// Not implemented
		/// </summary>
		public override ChainageRange ChainageRange {
			get { throw new NotImplementedException(); }
		}

		/// <summary>
		/// Deletes precamber element
		/// </summary>
		public override void Delete() {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Inits an element and inserts it into precamber (parent param has to be Precamber object)
		/// </summary>
		/// <param name="parent">Has to be MemPrecamber object</param>
		/// <param name="chainage">Inital chainge</param>
		/// <param name="globalChainage">Initial global chainage</param>
		/// <param name="midspan">Initial midspan</param>
		/// <param name="length">Initial length</param>
		/// <param name="calcMethod">calc method</param>
		public override void Init(Precamber parent, double chainage, double globalChainage, double midspan, double length, PrecamberCalcMethod calcMethod) {
			// Values are set before the parent check, so a failing insert still leaves them filled
			// in.
			Chainage = chainage;
			GlobalChainage = globalChainage;
			// Midspan comes before length in the parameter list, so swapping the arguments would
			// go unnoticed by the compiler.
			Midspan = midspan;
			Length = length;
			CalcMethod = calcMethod;
			// A null parent fails the type test and throws, the same as a parent of another type.
			if (parent is MemPrecamber) {
				// Each call appends, so calling Init twice on one parent adds the element twice.
				parent.Elements.Add(this);
			} else {
				throw new Exception("Implementation of interface must be instance of Mem");
			}
		}
	}
}

using System;
using System.Collections.Generic;
using AlneLor.Undo;

namespace AlneLor.Data.Common.Mem {
	/// <summary>
	/// Implementation of GaugeExt stored in memory and interface implemented
	/// </summary>
	public class MemGaugeExt : GaugeExt {
		private List<GaugeExtElement> _elements = new List<GaugeExtElement>();
		private string _name;
		private bool _checkedOk;
		private bool _fromGVP;

		/// <summary>
		/// Creates empty widening
		/// </summary>
		public MemGaugeExt() {
			// Name starts empty and both flags cleared; elements start in an empty list.
			Name = "";
			CheckedOk = false;
			FromGVP = false;
		}
		/// <summary>
		/// Deepclones widening. Elements will be MemGaugeElements.
		/// </summary>
		/// <param name="deepClone">Widening to clone</param>
		public MemGaugeExt(GaugeExt deepClone) {
			Name = deepClone.Name;
			CheckedOk = deepClone.CheckedOk;
			FromGVP = deepClone.FromGVP;

			// Each Init call adds the new copy to this widening's list itself, so the loop adds
			// nothing.
			foreach (GaugeExtElement memGaugeExtElement in deepClone.Elements) {
				MemGaugeExtElement newGaugeExtElement = new MemGaugeExtElement();
				newGaugeExtElement.Init(this, memGaugeExtElement);
			}
		}

		/// <summary>
		/// Name of object used for searching, contains minimal 1 character and maximum 50 characters.
		/// </summary>
		public override string Name {
			get { return this._name; }
			set { this._name = value; }
		}

		/// <summary>
		/// Flag if object was checked before CIAXIS import
		/// </summary>
		public override bool CheckedOk {
			get { return this._checkedOk; }
			set { this._checkedOk = value; }
		}

		/// <summary>
		/// Flag if object was imported from GVP file. When layout plan is deleted all objects with this flag must be deleted. 
		/// </summary>
		public override bool FromGVP {
			get { return _fromGVP; }
			set { _fromGVP = value; }
		}

		/// <summary>
		/// Deletes widening
		/// </summary>
		public override void Delete() {
			throw new NotImplementedException();
		}
		/// <summary>
		/// Returns list of elements. Changes are done directly.
		/// </summary>
		public override List<GaugeExtElement> Elements => this._elements;

		/// <summary>
		/// Deletes widening to end. Chainages are preserved.
		/// </summary>
		public override void DeleteToEnd(GaugeExtElement element) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Empty widening
		/// </summary>
		public override void Init(string name) {
			Init(name, false);
		}
		/// <summary>
		/// Empty widening
		/// </summary>
		public override void Init(string name, bool ok) {
			Name = name;
			CheckedOk = ok;
			// Any Init resets FromGVP to false.
			FromGVP = false;
		}
	}
}

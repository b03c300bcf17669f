using System;
using System.Collections.Generic;
using AlneLor.Undo;
using AlneLor.TalvoDor.Constants;

namespace AlneLor.Data.Common.Mem {
	/// <summary>
	/// Implementation of Cant stored in memory and interface implemented
	/// </summary>
	public class MemCant : Cant {
		private string _name;
		private bool _checkedOk;
		private bool _fromGVP;
		private System.Collections.Generic.List<CantElement> _elements = new System.Collections.Generic.List<CantElement>();

		/// <summary>
		/// Empty cant
		/// </summary>
		public MemCant() {
			// Name starts empty and both flags cleared; elements start in an empty list.
			Name = "";
			CheckedOk = false;
			FromGVP = false;
		}
		/// <summary>
		/// Creates a deep copy of cant
		/// </summary>
		/// <param name="deepClone">Object to clone</param>
		public MemCant(Cant deepClone) {
			Name = deepClone.Name;
			CheckedOk = deepClone.CheckedOk;
			FromGVP = deepClone.FromGVP;

			// Each Init call adds the new copy to this cant's list itself, so the loop must not
			// add it again.
			foreach (CantElement memCantElement in deepClone.Elements) {
				MemCantElement newCantElement = new MemCantElement();
				newCantElement.Init(this, memCantElement);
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
		/// Number of elements in Cant
		/// </summary>
		public override int ElementCount => this._elements.Count;

		/// <summary>
		/// Returns element on position index. In memory list is stored from index 0 to ElementCount-1.
		/// </summary>
		/// <param name="index">Index of element</param>
		/// <returns>Element from list. When index is out of range null is returned.</returns>
		public override CantElement GetElementAt(int index) {
			// A negative or past-the-end index gives null rather than throwing.
			if (index >= 0 && index < this._elements.Count) {
				return this._elements[index];
			}
			return null;
		}

		/// <summary>
		/// Returns list of elements. All list changes are realized imediatelly and affects object - no need to further store them.
		/// </summary>
		public override List<CantElement> Elements {
			get {
				// The live list is returned, so a caller's add, remove or reorder changes this
				// cant directly.
				return this._elements;
			}
		}
		/// <summary>
		/// Deletes all elements in cant between chainages (preserves chainage)
		/// </summary>
		public override void DeleteToEnd(CantElement element) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Empty cant
		/// </summary>
		public override void Delete() {
			// Deleting a cant only empties its elements; name and flags stay.
			this.ClearElements();
		}
		/// <summary>
		/// Deletes all cant elements
		/// </summary>
		public override void ClearElements() {
			this._elements.Clear();
		}

		/// <summary>
		/// Init Cant to empty object
		/// </summary>
		public override void Init(string name) {
			Init(name, false);
		}
		/// <summary>
		/// Init Cant to empty object
		/// </summary>
		public override void Init(string name, bool ok) {
			Name = name;
			CheckedOk = ok;
			// Any Init resets FromGVP to false, whatever it held before.
			FromGVP = false;
		}

		/// <summary>
		/// Check if object contains any design speed data. If not there's no point to autocalculate design speed.
		/// </summary>
		/// <returns></returns>
		public override bool ContainsDesignSpeedData() {
			foreach (CantElement ent in this._elements) {
				// An element counts only if its design speed is not NaN; an empty cant gives
				// false.
				if (!Values.IsNan(ent.DesignSpeed)) {
					return true;
				}
			}
			return false;
		}
	}
}

using System;
using System.Collections.Generic;
using AlneLor.Undo;

namespace AlneLor.Data.Common.Mem {
	/// <summary>
	/// Implementation of Precamber stored in memory and interface implemented
	/// </summary>
	public class MemPrecamber : Precamber {
		private string _name;
		private List<PrecamberElement> _elements = new List<PrecamberElement>();

		/// <summary>
		/// Empty precamber
		/// </summary>
		public MemPrecamber() {
			Name = "";
		}
		/// <summary>
		/// Creates deep copy of precamber
		/// </summary>
		public MemPrecamber(Precamber deepClone) {
			Name = deepClone.Name;

			// Each Init call adds the new copy to this precamber's list itself, so the loop adds
			// nothing.
			foreach (PrecamberElement memPrecamberElement in deepClone.Elements) {
				MemPrecamberElement newNewPrecamberElement = new MemPrecamberElement();
				newNewPrecamberElement.Init(this, memPrecamberElement);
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
		/// Returns list of all precamber elements. All changes are done directly.
		/// </summary>
		public override List<PrecamberElement> Elements => this._elements;

		/// <summary>
		/// Deletes Precamber
		/// </summary>
		public override void Delete() {
			throw new NotImplementedException();
		}
		/// <summary>
		/// Empties precamber
		/// </summary>
		public override void DeleteElements() {
			// Only elements are removed; the name stays.
			this._elements.Clear();
		}

		/// <summary>
		/// Empty precamber, Name initialized
		/// </summary>
		public override void Init(string name) {
			Name = name;
		}
	}
}

/*
 * Keeps a track axis in memory as a private list of elements, which Elements returns directly. The
 * copy constructor creates one MemAxisElement per source element and hands this axis to the
 * element's Init, so elements are attached in source order. The parent axis is only set through
 * Init. IsParent, DeleteToEnd and Delete throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace AlneLor.Data.Common.Mem
{
	/// <summary>
	/// Klasse zur Abbildung der Trassierungsachse
	/// </summary>
	public class MemAxis : Axis
	{
		/// <summary>
		/// Set only by Init. A copy made with the copy constructor has no parent, so HasParent is
		/// false on it.
		/// </summary>
		private Axis spoParent;

		private List<AxisElement> spoElements = new List<AxisElement>();

		public MemAxis()
		{
			Name = "";
			CheckedOk = false;
			FromGVP = false;
			ContainsChainageJumpsForward = false;
			ContainsChainageJumpsBackward = false;
		}

		public MemAxis(Axis deepClone)
		{
			// copy data
			Name = deepClone.Name;
			CheckedOk = deepClone.CheckedOk;
			FromGVP = deepClone.FromGVP;
			ContainsChainageJumpsForward = deepClone.ContainsChainageJumpsForward;
			ContainsChainageJumpsBackward = deepClone.ContainsChainageJumpsBackward;

			// copy axis elements
			foreach (AxisElement orgElem in deepClone.Elements)
			{
				MemAxisElement newElem = new MemAxisElement();

				// Nothing in this constructor adds newElem to spoElements. Attaching the element
				// is left to its Init call.
				newElem.Init(this, orgElem);
			}

			Cant = null;

			if (deepClone.Cant != null)
			{
				Cant = new MemCant(deepClone.Cant);
			}
		}

		#region Implementation Axis

		public override string Name { get; set; }

		public override bool CheckedOk { get; set; }

		public override bool FromGVP { get; set; }

		public override bool ContainsChainageJumpsForward { get; set; }

		public override bool ContainsChainageJumpsBackward { get; set; }

		public override bool HasParent
		{
			get
			{
				return spoParent != null;
			}
		}

		public override bool IsParent(Axis otherAxis)
		{
			throw new NotSupportedException();
		}

		public override Axis Parent
		{
			get
			{
				return spoParent;
			}
		}

		public override Cant Cant { get; set; }

		public override int ElementCount 
		{
			get { return spoElements.Count; }
		}

		/// <summary>
		/// Returns null when index is past the end, for example index 3 with 3 elements. A negative
		/// index reaches the list indexer and throws ArgumentOutOfRangeException.
		/// </summary>
		public override AxisElement GetElementAt(int index)
		{
			if (index < spoElements.Count)
				return spoElements[index];
			else
				return null;
		}

		/// <summary>
		/// Returns the live list rather than a copy. MemAxisElement.Init adds to the axis through
		/// this property.
		/// </summary>
		public override List<AxisElement> Elements
		{
			get { return spoElements; }
		}

		public override void DeleteToEnd(AxisElement axElement)
		{
			throw new NotSupportedException();
		}

		public override void Init(string name)
		{
			Init(name, null, false);
		}

		public override void Init(string name, Axis parent)
		{
			Init(name, parent, false);
		}

		/// <summary>
		/// Resets the name, parent, flags and Cant, but leaves spoElements as it was.
		/// </summary>
		public override void Init(string name, Axis parent, bool ok)
		{
			Name = name;
			spoParent = parent;
			CheckedOk = ok;
			FromGVP = false;

			ContainsChainageJumpsForward = false;
			ContainsChainageJumpsBackward = false;

			Cant = null;
		}

		public override void Delete()
		{
			throw new NotSupportedException();
		}

		#endregion
	}
}

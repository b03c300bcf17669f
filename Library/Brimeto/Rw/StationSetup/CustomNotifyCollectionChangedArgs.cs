/*
 * Event data for ObservableCollection changes, with removed or replaced items in OldItems and
 * added items in NewItems; both are set only by the constructor.
 */
using System;

namespace Brimeto.Rw.StationSetup
{
	public class CustomNotifyCollectionChangedArgs : EventArgs
	{
		private object[] _olditems, _newitems;

		public object[] OldItems
		{
			get => _olditems;
			private set => _olditems = value;
		}

		public object[] NewItems
		{
			get => _newitems;
			private set => _newitems = value;
		}

		public CustomNotifyCollectionChangedArgs(object[] oldItems, object[] newItems)
		{
			OldItems = oldItems;
			NewItems = newItems;
		}
	}
}

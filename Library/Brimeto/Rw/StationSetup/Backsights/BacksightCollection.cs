namespace Brimeto.Rw.StationSetup.Backsights
{
	/// <summary>
	/// The backsights of a station setup: each backsight added gets the setup as its Station, each
	/// one removed from it loses it.
	/// </summary>
	public class BacksightCollection : ObservableCollection<Backsight>
	{
		public BacksightCollection(StationSetup Station)
		{
			CollectionChanged += (sender, e) =>
			{
				foreach (Backsight backsight in e.OldItems)
					if (backsight.Station == Station) backsight.Station = null;
				foreach (Backsight backsight in e.NewItems)
					backsight.Station = Station;
			};
		}
	}
}

/// <summary>
/// Holds a named list of Backsight items and an enabled flag, which starts false. Items are added
/// through TryAddItem, which checks IsDuplicate first. IsValid requires at least one item and a
/// non-empty name.
/// </summary>
internal class PointEntry {
	private string name;

	private bool isEnabled;

	private System.Collections.Generic.List<Backsight> items;

	public PointEntry(string name) : this(name, null) {
	}

	/// <summary>
	/// The name is read from the backsight before the null check below, so a null backsight throws
	/// here.
	/// </summary>
	public PointEntry(Backsight backsight) : this(backsight.Name, backsight) {
	}

	public PointEntry(string name, Backsight backsight) {
		this.Items = new System.Collections.Generic.List<Backsight>();
		this.Name = name;
		this.IsEnabled = false;
		// A null backsight leaves the list empty, so IsValid stays false until an item is added.
		bool flag = backsight != null;
		if (flag) {
			this.Items.Add(backsight);
		}
	}

	public string Name {
		get {
			return this.name;
		}
		set {
			this.name = value;
		}
	}

	public bool IsEnabled {
		get {
			return this.isEnabled;
		}
		set {
			this.isEnabled = value;
		}
	}

	public System.Collections.Generic.List<Backsight> Items {
		get {
			return this.items;
		}
		set {
			this.items = value;
		}
	}

	/// <summary>
	/// Returns false and leaves the list unchanged when IsDuplicate reports a match; otherwise
	/// appends to the end.
	/// </summary>
	public bool TryAddItem(Backsight backsight) {
		bool flag = this.IsDuplicate(backsight);
		bool result;
		if (flag) {
			result = false;
		} else {
			this.Items.Add(backsight);
			result = true;
		}
		return result;
	}

	public bool IsDuplicate(Backsight backsight) {
		return false;
	}

	public bool IsValid() {
		return this.Items.Count > 0 && !string.IsNullOrEmpty(this.Name);
	}

	public override string ToString() {
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		// A header line formats the name and enabled flag through a string-table entry, followed
		// by one line per item.
		stringBuilder.AppendLine(string.Format(StringTable.pao(113531), this.Name, this.IsEnabled.ToString()));
		System.Collections.Generic.List<Backsight>.Enumerator enumerator = this.Items.GetEnumerator();
		while (enumerator.MoveNext()) {
			Backsight item = enumerator.Current;
			stringBuilder.AppendLine(item.ToString());
		}
		return stringBuilder.ToString();
	}
}

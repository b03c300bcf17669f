namespace RenlaRex.Alignment
{
    /// <summary>
    /// Entry of an integrity list (.int): profile kind, name of the RPT file in RECORD and station.
    /// </summary>
    public class INTElem
    {
        public char Kennung { get; set; }
        public string Name { get; set; }
        public double Stat { get; set; }

        public INTElem(char Kennung, string Name, double Stat)
        {
            this.Kennung = Kennung;
            this.Name = Name;
            this.Stat = Stat;
        }
    }
}

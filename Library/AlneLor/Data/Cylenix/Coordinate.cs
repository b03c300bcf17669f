using AlneLor.Data.Basic;

namespace AlneLor.Data.Cylenix {
    /// <summary>
    /// Abstract named point with coordinates, held in the list returned by
    /// CylenixData.GetCoordinateList.
    /// </summary>
    public abstract class Coordinate : VelreRo {
        public abstract void Init(string name, double east, double north, double elevation);

        public abstract void Delete();
    }
}

using AlneLor.Data.Cylenix;

namespace AlneLor.TalvoDor.Constants {
    /// <summary>
    /// The track bar kinds; the trolley made for a track bar survey carries the kind as its name.
    /// </summary>
    public static class Trackbar {
        public const string Fixed = "Fixed";

        public const string Movable = "Movable";

        public static bool IsTrackbarFix(Trolley trolley) {
            return trolley != null && trolley.Name == Fixed;
        }
    }
}

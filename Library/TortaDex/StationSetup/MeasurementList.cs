using System;
using System.Collections.Generic;
using System.Linq;

namespace TortaDex.StationSetup
{    
    /// <summary>
    /// Stellt eine Liste von Messungen dar.
    /// </summary>
    public class MeasurementList : IList<Measurement>
    {
        /// <summary>
        /// Backing list; only Add enforces the duplicate rule, so Insert and the indexer can still
        /// place duplicates.
        /// </summary>
        List<Measurement> mItems;
        /// <summary>
        /// Initialisiert die Klasse MeasurementList.
        /// </summary>
        public MeasurementList()
        {
            mItems = new List<Measurement>();
        }

        #region IList<Measurement> Members

        /// <summary>
        /// Gibt den Index des angegebenen Elements zurück.
        /// </summary>
        /// <param name="item">Messung</param>
        /// <returns>Index</returns>
        public int IndexOf(Measurement item)
        {
            return mItems.IndexOf(item);
        }
        /// <summary>
        /// Fügt das angegebene Element an der angegebenen Stelle ein.
        /// </summary>
        /// <param name="index">Position</param>
        /// <param name="item">Messung</param>
        public void Insert(int index, Measurement item)
        {
            mItems.Insert(index, item);
        }
        /// <summary>
        /// Entfernt das Element an einer angegebenen Position.
        /// </summary>
        /// <param name="index">Position</param>
        public void RemoveAt(int index)
        {
            mItems.RemoveAt(index);
        }
        /// <summary>
        /// Holt oder setzt den Inhalt der angegebenen Position.
        /// </summary>
        /// <param name="index">Position</param>
        /// <returns>Messung</returns>
        public Measurement this[int index]
        {
            get
            {
                return mItems[index];
            }
            set
            {
                mItems[index] = value;
            }
        }
        /// <summary>
        /// Fügt der Messliste eine neue Messung hinzu.
        /// </summary>
        /// <param name="item">Messung</param>
        public void Add(Measurement item)
        {
            // The point number comes from the observation and falls back to the point's own number
            // when that is empty.
            int Vorhanden = 0;
            string Punktnr = item.Observation.PointNo;
            double East = item.Point.East;
            double Elevation = item.Point.Elevation;
            // The empty string comparison is ordinal; a null observation number is not replaced
            // and will only match other null numbers.
            if (Punktnr == string.Empty)
            {
                Punktnr = item.Point.PointNo;
            }
            foreach (Measurement LoopMessung in mItems)
            {
                string LoopPunktnr = LoopMessung.Observation.PointNo;
                double LoopEast = LoopMessung.Point.East;
                double LoopElevation = LoopMessung.Point.Elevation;
                if (LoopPunktnr == string.Empty)
                {
                    LoopPunktnr = LoopMessung.Point.PointNo;
                }
                // A matching number is only treated as a duplicate if the existing entry has an
                // east or an elevation coordinate; an entry with neither does not block a second
                // one.
                if(LoopPunktnr == Punktnr)
                {
                    if(!double.IsNaN(LoopEast) || !double.IsNaN(LoopElevation))
                    {
                        Vorhanden = 1;
                        break;
                    }                    
                }

            }
            if (Vorhanden > 0)
            {
                // Error code 1002 means a measured point already exists; the list is left
                // unchanged.
                throw new StationSetup_Exception("Measured Point already exists!", 1002);
            }
            mItems.Add(item);   
        }
        /// <summary>
        /// Löscht alle Messungen aus der aktuellen Messliste.
        /// </summary>
        public void Clear()
        {
            mItems.Clear();
        }
        /// <summary>
        /// Gibt an, ob die angegebene Messung Bestandteil der Messliste ist.
        /// </summary>
        /// <param name="item">Messung</param>
        /// <returns>true: wenn die Prüfung erfolgreich/ false: wenn die Prüfung nicht erfolgreich</returns>
        public bool Contains(Measurement item)
        {
            return mItems.Contains(item);
        }
        /// <summary>
        /// Kopiert den Inhalt einer Messliste in eine neue Liste.
        /// </summary>
        /// <param name="array">Neue Messliste</param>
        /// <param name="arrayIndex">Indestes Element zum Starten</param>
        public void CopyTo(Measurement[] array, int arrayIndex)
        {
            mItems.CopyTo(array, arrayIndex);
        }
        /// <summary>
        /// Gibt die Anzahl der Messungen in dieser Liste zurück.
        /// </summary>
        public int Count
        {
            get
            {
                return mItems.Count;
            }
        }
        /// <summary>
        /// Überprüft, ob die aktuelle Messliste beschreibbar ist.
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                // The list always reports itself as writable.
                return false;
            }
        }
        /// <summary>
        /// Löscht die angegebene Messung aus der Messliste.
        /// </summary>
        /// <param name="item">Messung</param>
        /// <returns>true: wenn das löschen erfolgreich/ false: wenn nicht erfolgreich</returns>
        public bool Remove(Measurement item)
        {
            return mItems.Remove(item);
        }
        /// <summary>
        /// Löscht die Messung mit der angegebenen Punktnummer.
        /// </summary>
        /// <param name="PktNr">Punktnummer</param>
        /// <returns>true: wenn das löschen erfolgreich/ false: wenn nicht erforlgreich</returns>
        public bool Remove(string PktNr)
        {
            // Removes only the first measurement whose effective point number matches, using the
            // same observation-then-point fallback as Add.
            bool Status = false;
            string Punktnr = string.Empty;
            Measurement WorkElement = null;
            foreach (Measurement LoopMessung in mItems)
            {
                Punktnr = LoopMessung.Observation.PointNo;
                if (Punktnr == string.Empty)
                {
                    Punktnr = LoopMessung.Point.PointNo;
                }
                if (Punktnr == PktNr)
                {
                    WorkElement = LoopMessung;
                    break;                    
                }
            }
            // Removal happens after the loop because changing the list during enumeration would
            // throw.
            if (WorkElement != null)
            {
                Remove(WorkElement);
                Status = true;
            }
            
            return Status;
        }
        /// <summary>
        /// Erzeugt ein neue Messliste von einer Messung.
        /// </summary>
        /// <returns>Neue Messliste</returns>
        public Measurement[] ToArray()
        {
            // Returns a new array; the measurement objects themselves are shared with the list.
            return mItems.ToArray();
        }

        #endregion

        #region IEnumerable<Measurement> Members
        /// <summary>
        /// Ruft den Enumerator ab 
        /// </summary>
        /// <returns>Enumerator</returns>
        public IEnumerator<Measurement> GetEnumerator()
        {
            return mItems.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion
    }
}

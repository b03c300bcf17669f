using System;
using System.Collections.Generic;
using System.Linq;

namespace TortaDex.StationSetup
{
    /// <summary>
    /// Stellt eine Liste von Verbesserungen dar.
    /// </summary>
    public class ResiduesList : IList<Residues>
    {
        /// <summary>
        /// Plain wrapper over a list; unlike MeasurementList, Add has no duplicate check, so
        /// several entries may share one point number.
        /// </summary>
        List<Residues> rList;
        /// <summary>
        /// Initialisiert die Klasse ResiduesList.
        /// </summary>
        public ResiduesList()
        {
            rList = new List<Residues>();
        }

        #region IList<Residues> Members
        /// <summary>
        /// Ruft den Index ab.
        /// </summary>
        /// <param name="item">Verbesserung eines Punktes</param>
        /// <returns>Index</returns>
        public int IndexOf(Residues item)
        {
            return rList.IndexOf(item);
        }
        /// <summary>
        /// Fügt das angegebene Element an der angegebenen Stelle ein.
        /// </summary>
        /// <param name="index">Position des Residuums</param>
        /// <param name="item">Verbesserung eines Punktes</param>
        public void Insert(int index, Residues item)
        {
            // Index rules and exceptions are those of List<T>.
            rList.Insert(index, item);
        }
        /// <summary>
        /// Entfernt das Residuum an einer angegebenen Position.
        /// </summary>
        /// <param name="index">Position des Residuums</param>
        public void RemoveAt(int index)
        {
            rList.RemoveAt(index);
        }
        /// <summary>
        /// Holt oder setzt den Inhalt der angegebenen Position.
        /// </summary>
        /// <param name="index">Position des Residuums</param>
        /// <returns>Verbesserung eines Punktes</returns>
        public Residues this[int index]
        {
            get
            {
               return rList[index];
            }
            set
            {
                rList[index] = value;
            }
        }
        /// <summary>
        /// Fügt der Residuumsliste ein neues Residuum hinzu.
        /// </summary>
        /// <param name="item">Verbesserung eines Punktes</param>
        public void Add(Residues item)
        {
            // Entries are stored in the order added; nothing keeps them aligned with the
            // measurement list.
            rList.Add(item);
        }
        /// <summary>
        /// Löscht alle Residuuen aus der aktuellen Residuumsliste.
        /// </summary>
        public void Clear()
        {
            rList.Clear();
        }
        /// <summary>
        /// Gibt an, ob das angegebene Residuum Bestandteil der Residuumsliste ist.
        /// </summary>
        /// <param name="item">Residuum</param>
        /// <returns>true: wenn die Prüfung erfolgreich/ false: wenn die Prüfung nicht erfolgreich</returns>
        public bool Contains(Residues item)
        {
            return rList.Contains(item);
        }
        /// <summary>
        /// Kopiert den Inhalt einer Residuumsliste in eine neue Liste.
        /// </summary>
        /// <param name="array">Neue Residuumsliste</param>
        /// <param name="arrayIndex">Indesstes Element zum Starten</param>
        public void CopyTo(Residues[] array, int arrayIndex)
        {
            rList.CopyTo(array, arrayIndex);
        }
        /// <summary>
        /// Erhält die Anzahl der Residuen in dieser Liste.
        /// </summary>
        public int Count
        {
            get
            {
                return rList.Count;
            }
        }
        /// <summary>
        /// Überprüft, ob diese Residuumsliste beschreibbar ist.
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
        /// Löscht das angegebene Residuum aus der Residuumsliste
        /// </summary>
        /// <param name="item">Residuum</param>
        /// <returns>true: wenn das löschen erfolgreich/ false: wenn nicht erforlgreich</returns>
        public bool Remove(Residues item)
        {
            return rList.Remove(item);
        }
        /// <summary>
        /// Erzeugt ein neue Residuumsliste von einem Residuum.
        /// </summary>
        /// <returns>Neue Residuumsliste</returns>
        public Residues[] ToArray()
        {
            // Returns a new array that shares the residual objects.
            return rList.ToArray();
        }

        #endregion

        #region IEnumerable<Residues> Members
        /// <summary>
        /// Ruft den Enumerator ab.
        /// </summary>
        /// <returns>Enumerator</returns>
        public IEnumerator<Residues> GetEnumerator()
        {
            return rList.GetEnumerator();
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

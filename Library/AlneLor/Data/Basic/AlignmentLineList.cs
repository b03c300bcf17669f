/*
 * Holds alignment lines in a fixed-size array and finds where a Cartesian point lies on them.
 * Lines fill the array as one contiguous block: AddBefore grows it downward from the top slot,
 * AddLast grows it upward from slot 0, and m_StartIndex and m_EndIndex bound the occupied slots.
 * Cart2Align first reads those bounds under a lock that every instance shares. It then guesses a
 * starting line from the point's distance to the first line's start and walks line by line until
 * one reports the point inside.
 */
using System;
using System.Text;

namespace AlneLor.Data.Basic
{
    public class AlignmentLineList                                  // Strukte for managing line in alignment
    {
        private AlignmentLine[] m_Lines;
        private int m_Size;

        private int m_Count;
        /// <summary>
        /// While the list is empty, start is Int32.MaxValue and end is Int32.MinValue; the first
        /// add of either kind replaces both.
        /// </summary>
        private int m_StartIndex;
        private int m_EndIndex;
        private bool m_CalculationRunning;

        /// <summary>
        /// Static, so every list instance serialises its index updates on this one monitor.
        /// </summary>
        private static readonly object m_LineLock = new object();

        public AlignmentLineList(int size, bool calcRunning)          // Constructor
        {
            m_CalculationRunning = calcRunning;
            // A negative size is taken as its absolute value, so -5 gives five slots.
            m_Size = Math.Abs(size);
            m_Lines = new AlignmentLine[m_Size];
            Clear();
        }
        public AlignmentLineList(int size) : this(size, false) { }
        public bool CalculationRunning
        {
            get { return m_CalculationRunning; }
            set { m_CalculationRunning = value; }
        }
        private void Clear()
        {
            lock (m_LineLock)
            {
                m_StartIndex = Int32.MaxValue;
                m_EndIndex = Int32.MinValue;
                m_Count = 0;

                for (int i = 0; i < m_Size; i++)
                {
                    m_Lines[i] = null;
                }
            }
        }// Clear

        public AlignmentLine GetLine(int index)
        {
            if (index >= 0 && index < m_Size) { return m_Lines[index]; }
            return null;
        }// GetLine

        public bool AddBefore(AlignmentLine line)  // Add line  at start
        {
            int start_old = m_StartIndex;
            int n = 0;
            // Fails once slot 0 is used. On an empty list start_old is Int32.MaxValue, which
            // exceeds m_Size, so the line goes into the last slot: with size 5 the adds fill slots
            // 4, 3, 2, 1 and 0, and the sixth returns false.
            bool ret = (start_old > 0 && m_Size > 0);

            if (ret)
            {
                // determine valid start position  
                if (start_old > m_Size)
                { n = m_Size - 1; }
                else
                { n = start_old - 1; }

                //save line
                m_Lines[n] = line;
            }

            lock (m_LineLock)
            {
                if (ret)
                {// store new start

                    m_StartIndex = n;
                    if (m_EndIndex == Int32.MinValue) m_EndIndex = m_StartIndex;
                    m_Count++;

                }// store new start
            }// lock

            return ret;
        }// AddBefore

        public bool AddLast(AlignmentLine line)
        {//add line at end 
            bool ret = (m_EndIndex < m_Size - 1);

            if (ret)
            {
                // On an empty list m_EndIndex + 1 is Int32.MinValue + 1, which is negative, so it
                // is clamped to slot 0; later adds fill 1, 2 and so on until the end reaches
                // m_Size - 1.
                int n = m_EndIndex + 1;
                if (n < 0) n = 0;
                m_Lines[n] = line;

                lock (m_LineLock)
                {// store new end
                    m_EndIndex = n;
                    if (m_StartIndex == Int32.MaxValue) m_StartIndex = m_EndIndex;
                    m_Count++;
                }// store new end
            }

            return ret;
        }// AddLast

        public int Count { get { return m_Count; } }
        public int Size { get { return m_Size; } }
        /// <summary>
        /// Count rises by one per successful add and is reset only by Clear, so this becomes true
        /// once every slot has been filled.
        /// </summary>
        public bool IsFull { get { return m_Size == m_Count; } }

        public LinePoint Cart2Align(VelreRo mp)
        {// search all lines until found
            LinePoint lnpoint = null;
            {
                int startIndex;
                int endIndex;
                int count;

                // Copies the bounds under the lock so the search works on one consistent snapshot
                // of them.
                lock (m_LineLock)
                {
                    startIndex = m_StartIndex;
                    endIndex = m_EndIndex;
                    count = m_Count;
                }

                if (mp != null && count > 0 && startIndex != Int32.MaxValue)
                {
                    lnpoint = new LinePoint();
                    int i = (int)m_Lines[startIndex].StartPoint.Dist2D(mp) + startIndex;

                    if (i > endIndex) i = endIndex;

                    lnpoint = m_Lines[i].Cart2Align(mp);

                    // The sign of the chainage difference against the tried line's start picks the
                    // direction: zero or above moves to higher indices, below moves lower.
                    bool plus = lnpoint.Chainage - m_Lines[i].StartPoint.Chainage >= 0;

                    // Stops at the first line whose result is inside, or when the index leaves the
                    // occupied block, in which case null is returned.
                    for (; !lnpoint.IsInside;)
                    {
                        if (plus) i++; else i--;

                        if (i >= startIndex && i <= endIndex)
                        {
                            lnpoint = m_Lines[i].Cart2Align(mp);
                        }
                        else break;
                    }

                    if (lnpoint.IsInside) return lnpoint;
                    else return null;
                }
                else return null;
            }
        } // Cart2Align

        public bool Equal(AlignmentLineList lineList)
        {
            // Compares the occupied blocks of both lists, position by position from each block's
            // start.
            bool ret = false;

            // Lists with different counts are unequal, and two empty lists compare equal. A
            // position where either line is null leaves the result unchanged.
            if ((lineList.Count == Count))
            {
                ret = true;

                int n = Count;

                for (int i = 0; ret && i < n; i++)
                {
                    AlignmentLine line1 = GetLine(m_StartIndex + i);
                    AlignmentLine line2 = lineList.GetLine(lineList.m_StartIndex + i);

                    if (line1 != null && line2 != null)
                    {
                        ret = line1.Equal(line2);
                    }
                }
            }

            return ret;
        }// Equal

        public override string ToString()
        {
            StringBuilder s = new StringBuilder();
            s.Append("\n");
            s.Append("\n");

            // Lists every slot of the array, with empty ones shown as isnil, not just the occupied
            // block.
            foreach (AlignmentLine l in m_Lines)
            {
                if (l != null)
                {
                    s.Append(l + "\n");
                }
                else s.Append("isnil\n");
            }

            s.Append("\n");
            
            return s.ToString();
        }// ToString

    }// AlignmentLineList
}

/*
 * Loads horizontal, vertical and cant alignment rows from space-separated text files into local
 * lists, and converts local alignment records into the IxmeTix library's structures.
 * AlignmentdataHandling reads a file line by line. It keeps only lines that have the required
 * number of fields with at least one non-zero, and turns any read or parse failure into a
 * CylenixException with a code for each file type. TortaDexulation holds five alignment lists.
 * Whenever any of those list properties is assigned, it converts all five lists and rebuilds its
 * two CTrasse objects. ASTCyberoException and ASTTrafoResult only carry a code and message, or a
 * set of result values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using IxmeTix;

namespace TortaDex
{
    /// <summary>
    /// Error carrying a code and a message. The Message property hides Exception.Message; the
    /// constructor also passes the text to the base, so a base Exception reference reads it too.
    /// </summary>
    public class ASTCyberoException : System.Exception
    {
        private string sCode;
        private string sMessage;

        /// <summary>
        /// The base Exception here is created without a message, so reading Message through a base
        /// Exception reference gives the system's default text, while this class's Message returns
        /// an empty string.
        /// </summary>
        public ASTCyberoException()
            : base()
        {
            sCode = string.Empty;
            sMessage = string.Empty;
        }

        public ASTCyberoException(string Code, string Message)
            : base(Message)
        {
            sCode = Code;
            sMessage = Message;
        }

        public string Code
        {
            get { return sCode; }
            set { sCode = value; }
        }
        public string Message
        {
            get { return sMessage; }
            set { sMessage = value; }
        }
    }



    /// <summary>
    /// Keeps the local alignment lists next to the library objects built from them: myHorAlign uses
    /// the horizontal, vertical and cant lists, and myKiloAlign uses the two kilometer lists. The
    /// library objects are rebuilt only when a list property is assigned. Adding to a list obtained
    /// from a getter changes the stored list but leaves both library objects as they were.
    /// </summary>
    public class TortaDexulation
    {
        private ASTTrafoResult myResult;
        private List<HorAlignment> myHorAlignmentList;
        private List<VertAlignment> myVertAlignmentList;
        private List<CantAlignment> myCantAlignmentList;
        private List<HorAlignment> myKilometerAlignmentList;
        private List<VertAlignment> myKilometerVerAlignmentList;

        /// <summary>
        /// These two objects are replaced by every list setter; each setter discards the previous
        /// instances.
        /// </summary>
        private IxmeTix.Berechnung.CTrasse myHorAlign;
        private IxmeTix.Berechnung.CTrasse myKiloAlign;
        private IxmeTix.Berechnung.CTrasse myKiloAlignStation;

        /// <summary>
        /// Only the constructors set this; the list setters never rebuild it.
        /// </summary>
        private CCylenixCalc myCYLENIXCalc;

        /// <summary>
        /// Starts with empty lists and library objects holding no data; nothing is read from disk.
        /// </summary>
        public TortaDexulation()
        {
            myResult = new ASTTrafoResult();
            myHorAlignmentList = new List<HorAlignment>();
            myVertAlignmentList = new List<VertAlignment>();
            myCantAlignmentList = new List<CantAlignment>();
            myKilometerAlignmentList = new List<HorAlignment>();
            myKilometerVerAlignmentList = new List<VertAlignment>();

            myHorAlign = new IxmeTix.Berechnung.CTrasse();
            myKiloAlign = new IxmeTix.Berechnung.CTrasse();

            myCYLENIXCalc = new CCylenixCalc();
        }

        /// <summary>
        /// Builds the library objects straight from files and leaves the local lists empty, so the
        /// getters return empty lists until they are assigned. myHorAlign gets only the axis file,
        /// while myKiloAlign takes the kilometer axis together with the gradient and cant files.
        /// </summary>
        public TortaDexulation(string FilenameAxis,
                              string FilenameGradient,
                              string FilenameChant,
                              string FilenameKilometerAxis)
        {
            myResult = new ASTTrafoResult();
            myHorAlignmentList = new List<HorAlignment>();
            myVertAlignmentList = new List<VertAlignment>();
            myCantAlignmentList = new List<CantAlignment>();
            myKilometerAlignmentList = new List<HorAlignment>();
            myKilometerVerAlignmentList = new List<VertAlignment>();

            myHorAlign = new IxmeTix.Berechnung.CTrasse(FilenameAxis);
            myKiloAlign = new IxmeTix.Berechnung.CTrasse(FilenameKilometerAxis, FilenameGradient, FilenameChant);
            // The flag order and the file order must match what CCylenixCalc expects; they are passed
            // positionally.
            myCYLENIXCalc = new CCylenixCalc(false, true, true, true, true, false,
                                       FilenameAxis, FilenameKilometerAxis, FilenameGradient,
                                       FilenameChant);
        }

        public List<HorAlignment> HorAlignmentList
        {
            get { return myHorAlignmentList; }
            set
            {
                // The new list is stored before the conversion runs, so it is kept even if the
                // rebuild fails. All five lists are converted each time because both library
                // objects are rebuilt from scratch.
                myHorAlignmentList = value;
                // Any exception is swallowed, for example the one thrown by a conversion helper's
                // foreach when a list is null. If conversion throws, both library objects keep
                // their previous state. If the second CTrasse constructor throws, myHorAlign has
                // already been replaced but myKiloAlign has not.
                try
                {
                    List<IxmeTix.CAlignmStruct.HorAlignment> HorAlignmentList = SurComHorList(this.HorAlignmentList);
                    List<IxmeTix.CAlignmStruct.VertAlignment> VertAlignmentList = SurComVerList(this.VertAlignmentList);
                    List<IxmeTix.CAlignmStruct.CantAlignment> CantAlignmentList = SurComCantList(this.CantAlignmentList);
                    List<IxmeTix.CAlignmStruct.HorAlignment> KilometerAlignmentList = SurComHorList(this.KilometerHorAlignmentList);
                    List<IxmeTix.CAlignmStruct.VertAlignment> KilometerVerAlignmentList = SurComVerList(this.KilometerVerAlignmentList);

                    myHorAlign = new IxmeTix.Berechnung.CTrasse(HorAlignmentList, VertAlignmentList, CantAlignmentList);
                    // myKiloAlign is built without a cant list, unlike myHorAlign.
                    myKiloAlign = new IxmeTix.Berechnung.CTrasse(KilometerAlignmentList, KilometerVerAlignmentList);
                }
                catch
                { }
            }
        }

        public List<VertAlignment> VertAlignmentList
        {
            get { return myVertAlignmentList; }
            set
            {
                // Same store-then-rebuild sequence as the HorAlignmentList setter, with the same
                // behaviour on failure.
                myVertAlignmentList = value;
                try
                {
                    List<IxmeTix.CAlignmStruct.HorAlignment> HorAlignmentList = SurComHorList(this.HorAlignmentList);
                    List<IxmeTix.CAlignmStruct.VertAlignment> VertAlignmentList = SurComVerList(this.VertAlignmentList);
                    List<IxmeTix.CAlignmStruct.CantAlignment> CantAlignmentList = SurComCantList(this.CantAlignmentList);
                    List<IxmeTix.CAlignmStruct.HorAlignment> KilometerAlignmentList = SurComHorList(this.KilometerHorAlignmentList);
                    List<IxmeTix.CAlignmStruct.VertAlignment> KilometerVerAlignmentList = SurComVerList(this.KilometerVerAlignmentList);

                    myHorAlign = new IxmeTix.Berechnung.CTrasse(HorAlignmentList, VertAlignmentList, CantAlignmentList);
                    myKiloAlign = new IxmeTix.Berechnung.CTrasse(KilometerAlignmentList, KilometerVerAlignmentList);
                }
                catch
                { }
            }
        }

        public List<CantAlignment> CantAlignmentList
        {
            get { return myCantAlignmentList; }
            set
            {
                // Same rebuild as the other list setters; the new cant list only affects
                // myHorAlign.
                myCantAlignmentList = value;
                try
                {
                    List<IxmeTix.CAlignmStruct.HorAlignment> HorAlignmentList = SurComHorList(this.HorAlignmentList);
                    List<IxmeTix.CAlignmStruct.VertAlignment> VertAlignmentList = SurComVerList(this.VertAlignmentList);
                    List<IxmeTix.CAlignmStruct.CantAlignment> CantAlignmentList = SurComCantList(this.CantAlignmentList);
                    List<IxmeTix.CAlignmStruct.HorAlignment> KilometerAlignmentList = SurComHorList(this.KilometerHorAlignmentList);
                    List<IxmeTix.CAlignmStruct.VertAlignment> KilometerVerAlignmentList = SurComVerList(this.KilometerVerAlignmentList);

                    myHorAlign = new IxmeTix.Berechnung.CTrasse(HorAlignmentList, VertAlignmentList, CantAlignmentList);
                    myKiloAlign = new IxmeTix.Berechnung.CTrasse(KilometerAlignmentList, KilometerVerAlignmentList);
                }
                catch
                { }
            }
        }

        public List<HorAlignment> KilometerHorAlignmentList
        {
            get { return myKilometerAlignmentList; }
            set
            {
                // Same rebuild as the other list setters; the kilometer lists only affect
                // myKiloAlign.
                myKilometerAlignmentList = value;
                try
                {
                    List<IxmeTix.CAlignmStruct.HorAlignment> HorAlignmentList = SurComHorList(this.HorAlignmentList);
                    List<IxmeTix.CAlignmStruct.VertAlignment> VertAlignmentList = SurComVerList(this.VertAlignmentList);
                    List<IxmeTix.CAlignmStruct.CantAlignment> CantAlignmentList = SurComCantList(this.CantAlignmentList);
                    List<IxmeTix.CAlignmStruct.HorAlignment> KilometerAlignmentList = SurComHorList(this.KilometerHorAlignmentList);
                    List<IxmeTix.CAlignmStruct.VertAlignment> KilometerVerAlignmentList = SurComVerList(this.KilometerVerAlignmentList);


                    myHorAlign = new IxmeTix.Berechnung.CTrasse(HorAlignmentList, VertAlignmentList, CantAlignmentList);
                    myKiloAlign = new IxmeTix.Berechnung.CTrasse(KilometerAlignmentList, KilometerVerAlignmentList);
                }
                catch
                { }
            }
        }

        public List<VertAlignment> KilometerVerAlignmentList
        {
            get { return myKilometerVerAlignmentList; }
            set
            {
                // Same rebuild as the other list setters, including the silent catch.
                myKilometerVerAlignmentList = value;
                try
                {
                    List<IxmeTix.CAlignmStruct.HorAlignment> HorAlignmentList = SurComHorList(this.HorAlignmentList);
                    List<IxmeTix.CAlignmStruct.VertAlignment> VertAlignmentList = SurComVerList(this.VertAlignmentList);
                    List<IxmeTix.CAlignmStruct.CantAlignment> CantAlignmentList = SurComCantList(this.CantAlignmentList);
                    List<IxmeTix.CAlignmStruct.HorAlignment> KilometerAlignmentList = SurComHorList(this.KilometerHorAlignmentList);
                    List<IxmeTix.CAlignmStruct.VertAlignment> KilometerVerAlignmentList = SurComVerList(this.KilometerVerAlignmentList);

                    myHorAlign = new IxmeTix.Berechnung.CTrasse(HorAlignmentList, VertAlignmentList, CantAlignmentList);
                    myKiloAlign = new IxmeTix.Berechnung.CTrasse(KilometerAlignmentList, KilometerVerAlignmentList);
                }
                catch
                { }
            }
        }

        /// <summary>
        /// Both constructors give this a fresh ASTTrafoResult whose doubles are NaN and whose
        /// strings are empty; nothing else in this class writes it.
        /// </summary>
        public ASTTrafoResult Result
        {
            get { return myResult; }
            set { myResult = value; }
        }

        /// <summary>
        /// The library constructor takes station, east, north, bearing, element, length, start
        /// radius and end radius, in this order.
        /// </summary>
        private IxmeTix.CAlignmStruct.HorAlignment ToSurvComHorAlign(HorAlignment horAlignment)
        {
            // The element is cast by its underlying integer, so the local and library
            // AlignmentElement enums must give the same numbers to the same elements.
            return new IxmeTix.CAlignmStruct.HorAlignment(horAlignment.Station,
                                                     horAlignment.East,
                                                     horAlignment.North,
                                                     horAlignment.Bearing,
                                                     (IxmeTix.CAlignmStruct.AlignmentElement)horAlignment.Element,
                                                     horAlignment.Length,
                                                     horAlignment.StartRadius,
                                                     horAlignment.Endradius);
        }

        /// <summary>
        /// Converts element by element in input order, so the result has the same count and order
        /// as the input. An empty input gives an empty list, and a null input throws from the
        /// foreach.
        /// </summary>
        private List<IxmeTix.CAlignmStruct.HorAlignment> SurComHorList(List<HorAlignment> HorList)
        {
            List<IxmeTix.CAlignmStruct.HorAlignment> sHorList = new List<IxmeTix.CAlignmStruct.HorAlignment>();
            foreach(var next in HorList)
            {
                var help = ToSurvComHorAlign(next);
                sHorList.Add(help);
            }

            return sHorList;
        }

        private IxmeTix.CAlignmStruct.VertAlignment ToSurvComVertAlign(VertAlignment vertAlignment)
        {
            // Only Station, Radius and Height are copied; every other member keeps whatever the
            // parameterless constructor sets.
            return new IxmeTix.CAlignmStruct.VertAlignment() { Station = vertAlignment.Station, Radius = vertAlignment.Radius, Height = vertAlignment.Height };
        }

        /// <summary>
        /// Same order-preserving mapping as SurComHorList, including the throw on a null input.
        /// </summary>
        private List<IxmeTix.CAlignmStruct.VertAlignment> SurComVerList(List<VertAlignment> VerList)
        {
            List<IxmeTix.CAlignmStruct.VertAlignment> sVerList = new List<IxmeTix.CAlignmStruct.VertAlignment>();
            foreach (var next in VerList)
            {
                var help = ToSurvComVertAlign(next);
                sVerList.Add(help);
            }

            return sVerList;
        }

        private IxmeTix.CAlignmStruct.CantAlignment ToSurvComCantAlign(CantAlignment cantAlignment)
        {
            // The library constructor takes cant before lateral distance for each side, like the
            // local CantAlignment constructor.
            return new IxmeTix.CAlignmStruct.CantAlignment(cantAlignment.Station, 
                                                            cantAlignment.CantLeft,
                                                            cantAlignment.LateralDistanceLeft,
                                                            cantAlignment.CantRight,
                                                            cantAlignment.LateralDistanceRight,
                                                            (IxmeTix.CAlignmStruct.AlignmentElement)cantAlignment.Element);
        }

        /// <summary>
        /// Same order-preserving mapping as the other two list helpers.
        /// </summary>
        private List<IxmeTix.CAlignmStruct.CantAlignment> SurComCantList(List<CantAlignment> CantList)
        {
            List<IxmeTix.CAlignmStruct.CantAlignment> sCantList = new List<IxmeTix.CAlignmStruct.CantAlignment>();
            foreach (var next in CantList)
            {
                var help = ToSurvComCantAlign(next);
                sCantList.Add(help);
            }

            return sCantList;
        }
    }

    /// <summary>
    /// Reads the three alignment file types into its own lists. Each reader clears its list first
    /// and then appends one record per accepted line in file order. After a failed read the list
    /// still holds the records parsed before the failing line.
    /// </summary>
    public class AlignmentdataHandling
    {
        private List<HorAlignment> myHorAlignmentList;
        private List<VertAlignment> myVertAlignmentList;
        private List<CantAlignment> myCantAlignmentList;
        public AlignmentdataHandling()
        {
            myHorAlignmentList = new List<HorAlignment>();
            myVertAlignmentList = new List<VertAlignment>();
            myCantAlignmentList = new List<CantAlignment>();
        }

        public List<CantAlignment> CantAlignmentList
        {
            get { return myCantAlignmentList; }
            set { myCantAlignmentList = value; }
        }

        public List<HorAlignment> HorizontalAlignmentList
        {
            get { return myHorAlignmentList; }
            set { myHorAlignmentList = value; }
        }

        public List<VertAlignment> VertikalAlignmentList
        {
            get { return myVertAlignmentList; }
            set { myVertAlignmentList = value; }
        }

        /// <summary>
        /// Each line holds station, east, north, bearing, element, length, start radius and end
        /// radius, separated by any number of spaces. Lines with fewer than eight fields, or with
        /// every field zero, are skipped.
        /// </summary>
        public void GetHorizontalAlignmentListFromTDT(string Filename)
        {
            // Splitting on a single space turns a run of spaces into empty strings, which the
            // filter then drops; tabs do not separate fields.
            char[] ch = { ' ' };
            if (!File.Exists(Filename))
            {
                throw new CylenixException("1004", "File does not exists!");
            }

            // The file is opened outside the try, so an IO error while opening propagates as it is
            // rather than as error 1001.
            FileStream fs = new FileStream(Filename, FileMode.Open);
            StreamReader sw = new StreamReader(fs);

            try
            {
                myHorAlignmentList.Clear();
                while (!sw.EndOfStream)
                {
                    string[] help = sw.ReadLine().Split(ch);

                    // FilteredValuesHor either compacts the tokens to exactly eight values or
                    // returns a one-element array holding null. UseHorAlignRow rejects that null
                    // array.
                    help = FilteredValuesHor(help);
                    if (UseHorAlignRow(help))
                    {
                        HorAlignment next = new HorAlignment();

                        next.Station = Convert.ToDouble(CCommon.ConvToDecSep(help[0]));
                        next.East = Convert.ToDouble(CCommon.ConvToDecSep(help[1]));
                        next.North = Convert.ToDouble(CCommon.ConvToDecSep(help[2]));
                        // The bearing is read in gon and converted to radians by
                        // CCommon.ConvGonToRad before it is stored.
                        next.Bearing = CCommon.ConvGonToRad(Convert.ToDouble(CCommon.ConvToDecSep(help[3])));
                        // The integer is cast to the enum without a check, so a number that has no
                        // named element is still accepted.
                        next.Element = (AlignmentElement)Convert.ToInt32(help[4]);
                        next.Length = Convert.ToDouble(CCommon.ConvToDecSep(help[5]));
                        next.StartRadius = Convert.ToDouble(CCommon.ConvToDecSep(help[6]));
                        next.Endradius = Convert.ToDouble(CCommon.ConvToDecSep(help[7]));

                        myHorAlignmentList.Add(next);
                    }
                }
                // Closing the StreamReader also closes the FileStream beneath it, so the following
                // Close has nothing left to do.
                sw.Close();
                fs.Close ();
            }
            catch (Exception)
            {
                // Any error ends the whole read. The caller sees only code 1001, not the original
                // exception, and the list keeps the rows added before the failure.
                sw.Close();
                fs.Close();
                throw new CylenixException("1001", "Not able to read horizontal alignment!");
            }
        }

        private bool UseHorAlignRow(string[] Value)
        {
            int useRow = -1;
            for(int I = 0;I<Value.Length;I++)
            {
                Value[I] = Value[I] == null ? null : CCommon.ConvToDecSep(Value[I]);
                if (Convert.ToDouble(Value[I]) != 0.0)
                {
                    useRow = 1;
                    break;
                }
                useRow = 0;
            }
            if (useRow > 0)
                return true;
            return false;
        }
        /// <summary>
        /// Copies the non-empty tokens, in order, into an eight-slot array. Fewer than eight tokens
        /// give new string[1], and more than eight overrun the array and throw, which ends the read
        /// with 1001.
        /// </summary>
        private string[] FilteredValuesHor(string[] Value)
        {
            int anzahlVal = 0;
            string[] help;
            for (int I = 0; I < Value.Length; I++)
            {
                if (Value[I] != "")
                {
                    anzahlVal++;
                }
            }
            if (anzahlVal < 8)
            {
                return new string[1];
            }

            help = new string[8];
            anzahlVal = 0;
            for (int I = 0; I < Value.Length; I++)
            {
                if (Value[I] != "")
                {
                    help[anzahlVal] = Value[I];
                    anzahlVal++;
                }
            }
            return help;
        }
        /// <summary>
        /// Each line holds station, height and radius; parse errors end the read with code 1002.
        /// </summary>
        public void GetVerticalAlignmentListFromHDT(string Filename)
        {
            char[] ch = { ' ' };
            if (!File.Exists(Filename))
            {
                throw new CylenixException("1004", "File does not exists!");
            }

            FileStream fs = new FileStream(Filename, FileMode.Open);
            StreamReader sw = new StreamReader(fs);

            try
            {
                myVertAlignmentList.Clear();
                while (!sw.EndOfStream)
                {
                    string[] help = sw.ReadLine().Split(ch);
                    help = FilteredValuesVer(help);
                    // The length test rejects the one-element array that a short line produces
                    // before any field is converted.
                    if(help.Length ==3 && UseHorAlignRow(help))
                    {
                        VertAlignment next = new VertAlignment();

                        next.Station = Convert.ToDouble(CCommon.ConvToDecSep(help[0]));
                        next.Height = Convert.ToDouble(CCommon.ConvToDecSep(help[1]));
                        next.Radius = Convert.ToDouble(CCommon.ConvToDecSep(help[2]));

                        // A station or radius of exactly 999.0 is stored as 0.0. For example, the
                        // line "  120   245  999" filters to 120, 245 and 999, passes the non-zero
                        // check on 120, and gives Station 120, Height 245 and Radius 0.
                        if (next.Station == 999.0)
                            next.Station = 0.0;

                        if (next.Radius == 999.0)
                            next.Radius = 0.0;

                        myVertAlignmentList.Add(next);
                    }
                }
                sw.Close();
                fs.Close();
            }
            catch(Exception)
            {
                sw.Close();
                fs.Close();
                throw new CylenixException("1002", "Not able to read vertical alignment!");
            }
        }
        /// <summary>
        /// Same compaction as FilteredValuesHor with three slots; more than three non-empty tokens
        /// throw, and the read ends with 1002.
        /// </summary>
        private string[] FilteredValuesVer(string[] Value)
        {
            int anzahlVal = 0;
            string[] help;
            for(int I = 0;I<Value.Length;I++)
            {
                if (Value[I] != "")
                {
                    anzahlVal++;
                }
            }
            if (anzahlVal < 3)
            {
                return new string[1];
            }

            help = new string[3];
            anzahlVal = 0;
            for (int I = 0; I < Value.Length; I++)
            {
                if (Value[I] != "")
                {
                    help[anzahlVal] = Value[I];
                    anzahlVal++;
                }
            }
            return help;
        }

        /// <summary>
        /// The columns in the file are station, left lateral distance, left cant, right lateral
        /// distance, right cant and element. This differs from the CantAlignment constructor's
        /// order, which is why the fields are set by property name. Parse errors end the read with
        /// code 1003.
        /// </summary>
        public void GetCantAlignmentListFromUDT(string Filename)
        {
            char[] ch = { ' ' };
            if (!File.Exists(Filename))
            {
                throw new CylenixException("1004", "File does not exists!");
            }

            FileStream fs = new FileStream(Filename, FileMode.Open);
            StreamReader sw = new StreamReader(fs);

            try
            {
                myCantAlignmentList.Clear();
                while (!sw.EndOfStream)
                {
                    string[] help = sw.ReadLine().Split(ch);
                    help = FilteredValuesCant(help);
                    if (help.Length == 6 && UseHorAlignRow(help))
                    {
                        CantAlignment next = new CantAlignment();

                        next.Station = Convert.ToDouble(CCommon.ConvToDecSep(help[0]));
                        next.LateralDistanceLeft = Convert.ToDouble(CCommon.ConvToDecSep(help[1]));
                        next.CantLeft = Convert.ToDouble(CCommon.ConvToDecSep(help[2]));
                        next.LateralDistanceRight = Convert.ToDouble(CCommon.ConvToDecSep(help[3]));
                        next.CantRight = Convert.ToDouble(CCommon.ConvToDecSep(help[4]));
                        // Unlike the horizontal reader, the element goes through ConvToDecSep
                        // before Convert.ToInt32. The value must still be a whole number, because
                        // a fractional part makes ToInt32 throw.
                        next.Element = (AlignmentElement)Convert.ToInt32(CCommon.ConvToDecSep(help[5]));

                        myCantAlignmentList.Add(next);
                    }
                }
                sw.Close();
                fs.Close();
            }
            catch(Exception)
            {
                sw.Close();
                fs.Close();
                throw new CylenixException("1003", "Not able to read cant alignment!");
            }
        }


        /// <summary>
        /// Six-slot compaction with the same rules as the other two filters; more than six
        /// non-empty tokens throw, and the read ends with 1003.
        /// </summary>
        private string[] FilteredValuesCant(string[] Value)
        {
            int anzahlVal = 0;
            string[] help;
            for (int I = 0; I < Value.Length; I++)
            {
                if (Value[I] != "")
                {
                    anzahlVal++;
                }
            }
            if (anzahlVal < 6)
            {
                return new string[1];
            }

            help = new string[6];
            anzahlVal = 0;
            for (int I = 0; I < Value.Length; I++)
            {
                if (Value[I] != "")
                {
                    help[anzahlVal] = Value[I];
                    anzahlVal++;
                }
            }
            return help;
        }
    }


    /// <summary>
    /// A plain container for one result. Every double starts as NaN and every string as empty, so
    /// NaN marks a value that has not been assigned. Use double.IsNaN for that test, because NaN
    /// never equals itself.
    /// </summary>
    public class ASTTrafoResult
    {
        private string sPointnumber;
        private double dHeight;
        private double dLateralDistance;
        private double drefHeight;
        private double drefLateralDistance;
        private double drefStation;
        private double dStation;
        private double dEast;
        private double dNorth;
        private double dElevation;
        private double dDeltaLaterlDistance;
        private double dDeltaHeight;
        private double dDeltaStation;
        private double dHz;
        private double dV;
        private double dSD;
        private double dTH;
        private string sDate;
        private string sTime;
        /// <summary>
        /// Backs the Prismconstant property.
        /// </summary>
        private double dAdd;


        public ASTTrafoResult()
        {
            sPointnumber = string.Empty;
            dHeight = Double.NaN;
            dLateralDistance = Double.NaN;
            drefHeight = Double.NaN;
            drefLateralDistance = Double.NaN;
            drefStation = Double.NaN;
            dStation = Double.NaN;
            dEast = Double.NaN;
            dNorth = Double.NaN;
            dElevation = Double.NaN;
            dDeltaLaterlDistance = Double.NaN;
            dDeltaHeight = Double.NaN;
            dDeltaStation = Double.NaN;
            dHz = Double.NaN;
            dV = Double.NaN;
            dSD = Double.NaN;
            dTH = Double.NaN;
            sDate = string.Empty;
            sTime = string.Empty;
            dAdd = Double.NaN;
        }

        public string PointID
        {
            get { return sPointnumber; }
            set { sPointnumber = value; }
        }
        public string Date
        {
            get { return sDate; }
            set { sDate = value; }
        }
        public string Time
        {
            get { return sTime; }
            set { sTime = value; }
        }
        public double Hz
        {
            get { return dHz; }
            set { dHz = value; }
        }
        public double V
        {
            get { return dV; }
            set { dV = value; }
        }
        public double SD
        {
            get { return dSD; }
            set { dSD = value; }
        }
        public double TH
        {
            get { return dTH; }
            set { dTH = value; }
        }
        public double DeltaLateralDistance
        {
            get { return dDeltaLaterlDistance; }
            set { dDeltaLaterlDistance = value; }
        }
        public double DeltaHeight
        {
            get { return dDeltaHeight; }
            set { dDeltaHeight = value; }
        }
        public double DeltaStation
        {
            get { return dDeltaStation; }
            set { dDeltaStation = value; }
        }
        public double East
        {
            get { return dEast; }
            set { dEast = value; }
        }
        public double North
        {
            get { return dNorth; }
            set { dNorth = value; }
        }
        public double Elevation
        {
            get { return dElevation; }
            set { dElevation = value; }
        }
        public double Station
        {
            get { return dStation; }
            set { dStation = value; }
        }
        public double Height
        {
            get { return dHeight; }
            set { dHeight = value; }
        }
        public double LateralDistance
        {
            get { return dLateralDistance; }
            set { dLateralDistance = value; }
        }
        public double refHeight
        {
            get { return drefHeight; }
            set { drefHeight = value; }
        }
        public double refLateralDistance
        {
            get { return drefLateralDistance; }
            set { drefLateralDistance = value; }
        }
        public double refStation
        {
            get { return drefStation; }
            set { drefStation = value; }
        }
        public double Prismconstant
        {
            get { return dAdd; }
            set { dAdd = value; }
        }
    }
}

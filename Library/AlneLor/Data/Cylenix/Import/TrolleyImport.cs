/*
 * Reads a trolley definition from a sectioned text file, made of [Section] headers and key/value
 * lines, and builds a Trolley through the data factory. Import delegates to TryToLoadNew, which
 * fills the field newTrolley_, and Import discards its bool result. Callers therefore see only
 * newTrolley_, which may be null. Values from the Stations and GEOCOM sections are collected into
 * locals, remapped for TrolleySystem.VORSYS and then validated. A valid file leads to one of two
 * Trolley.Init overloads, chosen by the GEOCOM hc value, and the first overload also attaches a
 * profiler to the new trolley.
 */
using System;
using System.IO;
using AlneLor.TalvoDor.Constants;

namespace AlneLor.Data.Cylenix.Import
{
    /// <summary>Импортер данных тележки</summary>
    public class TrolleyImport
    {
        /// <summary>
        /// Result of the latest TryToLoadNew call; Import reads it right after that call.
        /// </summary>
        private Trolley newTrolley_;
        private DataFactory dataFactory_;

        /// <summary>Создает объект <see cref="TrolleyImport"/></summary>
        /// <param name="dataFactory">Фабрика тележек</param>
        public TrolleyImport(DataFactory dataFactory) {
            dataFactory_ = dataFactory;
            newTrolley_ = null;
        }

        ///<summary>Возвращает тележку с именем файла в качестве ее имени</summary>
        public Trolley Import(string filename, TrolleySystem system, bool tachyTrolley, Trolley defaultTrolley)
        {
            // The success flag is ignored, so a failed or skipped load shows only in what
            // newTrolley_ holds.
            TryToLoadNew(filename, system, tachyTrolley, defaultTrolley);
            return newTrolley_;
        }

        private bool TryToLoadNew(string filename, TrolleySystem system, bool isTachyTrolley, Trolley trolleyDefault)
        {
            bool b = true;
            // A null or empty file name returns true before newTrolley_ is touched, so Import then
            // returns whatever the field already holds, which is null on a fresh importer.
            if (filename == null || filename.Length <= 0)
                return b;
            StreamReader file = new StreamReader(new FileStream(filename, FileMode.Open, FileAccess.Read));
            string sect = "";
            string line = "";
            // Each of these values keeps 1e+08 unless its key is read, and the later Values.IsNan
            // checks run on them to choose branches. heightCup instead starts at 0, so a file
            // without PrismHeight gives a zero cup height.
            double heightBottom = 1e+08;
            double heightTop = 1e+08;
            double stationBottom = 1e+08;
            double stationTop = 1e+08;
            double heightLowTower = 1e+08;
            double heightLevel = 1e+08;
            double stationLowTower = 1e+08;
            double heightUpTower = 1e+08;
            double stationLevel = 1e+08;
            double stationB = 1e+08;
            double stationA = 1e+08;
            double heightOffset = 1e+08;
            double stationOffset = 1e+08;
            double lateralOffset = 1e+08;
            double heightCup = 0.0;

            // The trolley is named after the file without folder or extension; for example,
            // data/T1.txt gives T1.
            string name = Path.GetFileNameWithoutExtension(filename);
            string mark = "";
            double bottomupperstation = 1e+08;
            double bottomuppertopheight = 1e+08;
            double cupheight = 1e+08;
            double topbottomheight = 1e+08;
            double bottomupperheight = 1e+08;

            while((line = file.ReadLine()) != null) {
                line = line.Replace("\t", ""); // remove tabs

				// remove comments if present
				int p = line.IndexOf(';');
				// Everything from the first ';' on is dropped, so a line that holds only a comment
				// becomes empty and is skipped below.
				if(p >= 0)
					line = line.Substring(0, p);

				if (line.Length == 0) // empty?
					continue;

				// A line starting with '[' switches the current section, and all brackets are
				// removed, so [Stations] selects Stations. Lines before any header match neither
				// section and are ignored.
				if(line.Substring(0, 1).Equals("[")) {// section?
					sect = line.Replace("[", "").Replace("]", "");
                    continue;
				} else if(line.Substring(0, 1).Equals(";")) // comment?
					continue;
				try {
					// Only Stations and GEOCOM are parsed. The first token is the key, and a value
					// is read only when a second token exists, so a bare key changes nothing.
					if(sect.Equals("Stations")) {
						StringTokenizer st = new StringTokenizer(line, ScString.sepEquLine1);
						string key = st.nextToken();
						if(st.hasMoreTokens()) {
							// Max Zenith Angle is accepted but its value is discarded. Obj sets
							// mark, which later selects the BV730 rules.
							if(key.Equals("Max Zenith Angle"))
								st.nextToken();
							else if(key.Equals("Bot_High")) 
								heightBottom = Format.ToDouble(st.nextToken());
							else if(key.Equals("Top_High")) 
								heightTop = Format.ToDouble(st.nextToken());
							else if(key.Equals("Bot_Stat"))
								stationBottom = Format.ToDouble(st.nextToken());
							else if(key.Equals("Top_Stat"))
								stationTop = Format.ToDouble(st.nextToken());
							else if(key.Equals("Low_High"))
								heightLowTower = Format.ToDouble(st.nextToken());
							else if(key.Equals("Lvl_High"))
								heightLevel = Format.ToDouble(st.nextToken());
							else if(key.Equals("PrismHeight"))
								heightCup = Format.ToDouble(st.nextToken());
							else if(key.Equals("Obj"))
								mark = st.nextToken();
							else if(key.Equals("up_low_stat"))
								bottomupperstation = Format.ToDouble(st.nextToken());
							else if(key.Equals("up_low_h_up"))
								bottomuppertopheight = Format.ToDouble(st.nextToken());
							else if(key.Equals("up_low_h"))
								cupheight = Format.ToDouble(st.nextToken());
							else if(key.Equals("low_up_high"))
								topbottomheight = Format.ToDouble(st.nextToken());
							else if(key.Equals("up_low_high"))
								bottomupperheight = Format.ToDouble(st.nextToken());
						}
					} else if(sect.Equals("GEOCOM")) {
						StringTokenizer st = new StringTokenizer(line, ScString.sepEquLine1);
						string key = st.nextToken();
						if(st.hasMoreTokens()) {
							// GEOCOM reuses some Stations key names but stores them in other
							// variables. Here Low_High feeds stationLevel and PrismHeight feeds
							// stationB, and both later go to the profiler.
							if(key.Equals("hc"))
								stationLowTower = Format.ToDouble(st.nextToken());
							else if(key.Equals("Low_High"))
								stationLevel = Format.ToDouble(st.nextToken());
							if(key.Equals("Lvl_High"))
								heightUpTower = Format.ToDouble(st.nextToken());
							else if(key.Equals("PrismHeight"))
								stationB = Format.ToDouble(st.nextToken());
							else if(key.Equals("ht"))
								stationA = Format.ToDouble(st.nextToken());
						}
					}
				} catch(System.FormatException e) {
					// A bad number clears newTrolley_, but reading continues with the next line
					// and b is recomputed after the loop, so one bad value does not by itself stop
					// the import. The key simply keeps its earlier value.
					b = false;
					newTrolley_ = null;
				}
			}
			file.Close();
            file.Dispose();
            file = null;

            // For VORSYS the bottom and top heights and stations are all replaced by Low_High and
            // Lvl_High, so Bot_High, Top_High, Bot_Stat and Top_Stat are ignored. With Obj=BV730
            // they may then be overridden again.
            if(system == TrolleySystem.VORSYS) {
                heightBottom = heightLowTower;
                heightTop = heightLevel;
                stationBottom = heightLowTower;
                stationTop = heightLevel;
                if(mark == "BV730") {
                    if(!Values.IsNan(bottomupperstation)) {
                        heightBottom = bottomupperstation;
                        stationBottom = bottomupperstation;
                    }
                    

                    if(!(Values.IsNan(bottomuppertopheight) || Values.IsNan(bottomupperheight))) {
                        // A tachymeter trolley adds the two heights; for example, up_low_h_up 1.5
                        // and up_low_high 0.2 give 1.7, while any other trolley gets 1.5. The top
                        // station follows the top height.
                        heightTop = isTachyTrolley? bottomuppertopheight + bottomupperheight : bottomuppertopheight;
                        stationTop = heightTop;
                     }
                    if(!(Values.IsNan(cupheight) || Values.IsNan(topbottomheight))) {
                        // The cup height is up_low_h plus low_up_high for a tachymeter trolley and
                        // 0 otherwise. A cup height above 0.1 puts stationLowTower back to the
                        // value it has before any hc is read.
                        heightCup = isTachyTrolley? cupheight+topbottomheight:0.0;
                        if(heightCup>0.1) stationLowTower = 1e+08;
                    }
                }
            }
            // A trolley is made only when it has a name and its bottom and top heights pass
            // Values.IsNan; otherwise false is returned and no new trolley is created.
            b = !string.IsNullOrEmpty(name) && !Values.IsNan(heightBottom) && !Values.IsNan(heightTop);
            if(!b)
                return b;
            
            
            // The version comes from the default trolley when one is given, and is 1.0 otherwise.
            double version = 1.0;
            if(trolleyDefault!= null)
                version = trolleyDefault.Version;

            double ppmCurrent = 1e+08;
            newTrolley_ = dataFactory_.Cylenix.CreateTrolley();
            // This branch uses the short Init and then creates a profiler from the GEOCOM values,
            // bound to the new trolley. heightCup and the default trolley's polynomials, tribrach
            // and offsets are not used here.
            if (!Values.IsNan(stationLowTower)) {
                newTrolley_.Init(name, heightBottom, heightTop, stationBottom, stationTop, heightLowTower, heightLevel,
                    ppmCurrent, version);
                dataFactory_.Cylenix.CreateProfiler().Init(
                    "",
                    stationA,
                    stationLevel,
                    stationLowTower,
                    heightUpTower,
                    stationB,
                    0.0,
                    newTrolley_);
                return b;
            }
            double polynomA = 0.0;
            double polynomB = 0.0;
            double polynomC = 0.0;

            TrolleyTribrach tribrach=TrolleyTribrach.Default;

            // Without a default trolley the polynomials stay 0, the tribrach stays Default and the
            // three adapter offsets keep 1e+08.
            if(trolleyDefault!=null)
            {
                polynomA=trolleyDefault.OrientationFactPolynomA;
                polynomB=trolleyDefault.OrientationFactPolynomB;
                polynomC=trolleyDefault.OrientationFactPolynomC;
                tribrach = trolleyDefault.Tribrach;
                lateralOffset=trolleyDefault.DeltaRightAdapterLateralOffset;
                heightOffset = trolleyDefault.DeltaRightAdapterHeightOffset;
                stationOffset = trolleyDefault.DeltaRightAdapterStationOffset;
            }




            newTrolley_.Init(
                name,
                heightBottom,
                heightTop,
                stationBottom,
                stationTop,
                heightLowTower,
                heightLevel,
                heightCup,
                ppmCurrent,
                tribrach,
                polynomA,
                polynomB,
                polynomC,
                lateralOffset,
                heightOffset,
                stationOffset,
                version);

            return b;
        }
    }
}

/*
 * Computes tunnel profile geometry. A directory of station ranges, each tied to a regular profile
 * of lines, arcs and numbered points read from .pdt text, is searched by station. Points are then
 * converted between abwicklung, profile coordinates, tunnel coordinates and 3D. CPrjt sits on top:
 * it asks a CSollProfilverzeichnis for profile coordinates and passes tunnel coordinates to a
 * CTrasse for 3D. Inside a range one CRegelprofil answers; in the gap between two ranges the
 * result is blended by station weight, found iteratively, or taken from an interpolated profile
 * built with clcMergeProfiles and clcProfileCalculateProfile. The static fields of CProfil are
 * shared by every instance, so loading a directory and each projection change state that later
 * calls read, and call order matters.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Toolbox;
using System.Globalization;
using System.IO;
using IxmeTix;

namespace IxmeTix.Berechnung
{
    public class CProfil
    {
        #region "constantes"
        /// <summary>
        /// Element kinds stored in CElementProfil.art. LeseRegelProfil(string) assigns them from
        /// the shape of each .pdt line, and every geometry routine switches on them; numbered
        /// points (PROFILPUNKT) have no length and are never hit by the outline searches.
        /// </summary>
        private const int GERADE = 0;
        private const int KREIS = 1;
        private const int PROFILPUNKT = 99;
        /// <summary>
        /// Values for typAufwUmform, which picks the branch of the LINEAR transition in
        /// DoUmformung: STANDARD refines an abwicklung iteratively on the blended outline,
        /// GEWICHTET_MITTELN averages the projections onto both profiles by station weight.
        /// </summary>
        private const int TYP_AUFW_UMFORM_STANDARD = 0;
        private const int TYP_AUFW_UMFORM_GEWICHTET_MITTELN = 1;
        /// <summary>
        /// Extension appended to each profile name from the directory to find its regular profile
        /// beside the directory file.
        /// </summary>
        private const string sPdtFileExt = ".pdt";
        #endregion

        #region "variables"
        /// <summary>
        /// Station limits of the directory loaded last. They are static, so every CProfil and
        /// CSollProfilverzeichnis sees the values of whichever directory any instance loaded last;
        /// both stay 0 until a load that yields at least one range.
        /// </summary>
        protected static double minStation;
        protected static double maxStation;
        /// <summary>
        /// Set from the header of a directory file. Its enum value, +1 or -1, is cast to int and
        /// used as a sign factor in GetStationBauwerk and GetStation.
        /// </summary>
        protected static VORTRIEBSRICHTUNG iVortriebsrichtung;
        /// <summary>
        /// Static and reachable through the berechnungSenkGrad property; CPrjt reads its own int
        /// field of the same name instead of this one.
        /// </summary>
        protected static TRANSFORMATION iBerechnungSenkGrad;
        /// <summary>
        /// Rotation and offsets of the profile last used. CSollProfilverzeichnis.DoUmformung writes
        /// the rotation on every found station and the offsets inside a range and in NONE mode, and
        /// CRegelprofil.BerechnePunkt starts its search ray from these offsets. A projection
        /// therefore changes the result of later point calculations on every instance.
        /// </summary>
        protected static double dProfildrehung;
        protected static double dOffsetHorizontal;
        protected static double dOffsetVertikal;
        /// <summary>
        /// Station of the build start, read from the directory header; GetStationBauwerk and
        /// GetStation measure from it.
        /// </summary>
        protected static double dBauwerksbeginn;
        protected static double dRadialversatz;
        protected static double dAbrueckung;
        #endregion

        #region "properties"
        /// <summary>
        /// Read-only views of the static station limits set by the directory loaders.
        /// </summary>
        public double kleinsteStation
        {
            get { return minStation; }
        }
        public double groessteStation
        {
            get { return maxStation; }
        }
        /// <summary>
        /// Instance properties over static fields: setting a value through one object changes it
        /// for all objects, including the profile directories.
        /// </summary>
        public VORTRIEBSRICHTUNG vortriebsrichtung
        {
            get { return iVortriebsrichtung; }
            set { iVortriebsrichtung = value; }
        }
        public TRANSFORMATION berechnungSenkGrad
        {
            get { return iBerechnungSenkGrad; }
            set { iBerechnungSenkGrad = value; }
        }
        public double profildrehung
        {
            get { return dProfildrehung; }
            set { dProfildrehung = value; }
        }
        public double offsetHorizontal
        {
            get { return dOffsetHorizontal; }
            set { dOffsetHorizontal = value; }
        }
        public double offsetVertikal
        {
            get { return dOffsetVertikal; }
            set { dOffsetVertikal = value; }
        }
        public double bauwerksbeginn
        {
            get { return dBauwerksbeginn; }
            set { dBauwerksbeginn = value; }
        }
        public double radialversatz
        {
            get { return dRadialversatz; }
            set { dRadialversatz = value; }
        }
        public double abrueckung
        {
            get { return dAbrueckung; }
            set { dAbrueckung = value; }
        }
        #endregion

        #region "enumerations"
        /// <summary>
        /// Two conversion choices of the alignment. CPrjt does not use this enum; it selects the
        /// SenkGrad routines through a nonzero int flag.
        /// </summary>
        public enum TRANSFORMATION
        {
            SENKRECHT = 0,
            LOTRECHT = 1,
        }
        /// <summary>
        /// The values +1 and -1 let the enum be cast to int and multiplied in. Example: GEGEN turns
        /// a station 50 past the build start into -50 before the sign is applied again.
        /// </summary>
        public enum VORTRIEBSRICHTUNG
        {
            IN = 1,
            GEGEN = -1,
        }
        /// <summary>
        /// Direction of the search ray for a profile point. CPrjt.berechnePunkt receives it as an
        /// int and casts it, so callers must pass 10, 12, 14 or 15; KEINE (11) and any other value
        /// end in ABORT in CSollProfilverzeichnis.BerechnePunkt.
        /// </summary>
        public enum richtung
        {
            LINKS = 10,
            KEINE = 11,
            RECHTS = 12,
            OBEN = 14,
            UNTEN = 15,
        }
        /// <summary>
        /// Transition modes for a station in a gap between two ranges. NONE uses the earlier
        /// profile alone, LINEAR blends results from both profiles by station weight, LINEARANY
        /// builds an interpolated profile with getVerzugsProfil and works on that.
        /// </summary>
        public enum verzugsberechnungtyp
        {
            NONE = 0,
            LINEAR = 1,
            LINEARANY = 2,
        }
        #endregion

        #region "methodes"
        public CProfil()
        {
        }
        #endregion

        #region "sub class"
        /// <summary>
        /// Has no members; CPrjt only holds a field of this type.
        /// </summary>
        public class CBlockfugenverzeichnis
        {
        }
        #endregion

        #region "sub class"
        /// <summary>
        /// Couples an alignment (CTrasse) with two directories: spv for outline-based points and
        /// projections, punktspv for numbered profile points. Every conversion back to 3D goes
        /// through berechnePunktIntern, whose choice between the SenkGrad and the plain CTrasse
        /// routines depends on the int field berechnungSenkGrad. The CATS methods override that
        /// field for one call and put the old value back.
        /// </summary>
        public class CPrjt
        {
            #region "constantes"
            /// <summary>
            /// IN/GEGEN are the values for the vortriebsrichtung field and NEIN/JA for the int
            /// flags. berechnungSenkGrad is only compared with NEIN, so any nonzero value selects
            /// the SenkGrad routines.
            /// </summary>
            public const int IN_ACHSRICHTUNG = 1;
            public const int GEGEN_ACHSRICHTUNG = -1;
            public const int NEIN = 0;
            public const int JA = 1;
            #endregion

            #region "variables"
            protected CTrasse trasse;
            protected CSollProfilverzeichnis spv;
            protected CSollProfilverzeichnis punktspv;
            protected CBlockfugenverzeichnis bfv;
            protected double nullstation;
            /// <summary>
            /// These int fields belong to each CPrjt object and are independent of the static
            /// CProfil fields behind properties with similar names.
            /// </summary>
            protected int vortriebsrichtung;
            protected int berechnungSenkGrad;
            protected int bfvBeruecksichtigen;
            protected int bfvGeladen;
            #endregion

            #region "variables"
            private const long leicaKZDefaultDef = 999;
            private CCommon.Coo3D p000 = new CCommon.Coo3D();
            private long LeicaZyklus = -1;
            private long leicaKZNullmess = leicaKZDefaultDef;
            #endregion


            #region "constructor methods"
            /// <summary>
            /// Starts with a fresh alignment and two directories without ranges; point calculations
            /// need ranges, which this constructor does not load.
            /// </summary>
            public CPrjt()
            {
                this.nullstation = 0;
                this.vortriebsrichtung = IN_ACHSRICHTUNG;
                this.berechnungSenkGrad = NEIN;
                this.bfvBeruecksichtigen = NEIN;
                this.bfvGeladen = NEIN;

                this.p000 = new CCommon.Coo3D();
                this.p000.dEast = 0.0;
                this.p000.dNorth = 0.0;
                this.p000.dHeight = 0.0;

                this.trasse = new CTrasse();
                this.punktspv = new CSollProfilverzeichnis();
                this.spv = new CSollProfilverzeichnis();
            }

            /// <summary>
            /// The directories are classes and are stored by reference, so loading ranges into them
            /// later is seen by this project, and several projects may share one directory.
            /// </summary>
            public CPrjt(CTrasse Trasse, CSollProfilverzeichnis PunktSPV, CSollProfilverzeichnis SPV)
            {
                this.nullstation = 0;
                this.vortriebsrichtung = IN_ACHSRICHTUNG;
                this.berechnungSenkGrad = NEIN;
                this.bfvBeruecksichtigen = NEIN;
                this.bfvGeladen = NEIN;

                this.p000 = new CCommon.Coo3D();
                this.p000.dEast = 0.0;
                this.p000.dNorth = 0.0;
                this.p000.dHeight = 0.0;

                this.trasse = Trasse;
                this.punktspv = PunktSPV;
                this.spv = SPV;
            }
            #endregion

            /** @brief berechnet die dreidimensionalen Soll-Koordinaten eines Profilpunktes.
    
             @warning Die Umwandlung Tunnelkoordinaten-PUnktekoordinaten findet auf der Senkrechten statt.
             @fn berechnePunkt(double station, double delta, int richtung, double ueber, Coo3D p)
             @param station Station des zu berechnenden Punktes.
             @param delta Profilabstand des zu berechnenden Punktes.
             @param richtung Richtung des Lotes auf dem Sollprofil.
             @param ueber die Überspannung der LIG.
             @param p 3D-Koordinaten des zu berechnenden Punktes.
             */
            /// <summary>
            /// berechnet die Soll-Koordinaten eines Profilpunktes.
            /// </summary>
            /// <remarks>
            /// Die Umwandlung Tunnelkoordinaten-PUnktekoordinaten findet auf der Senkrechten statt.
            /// </remarks>
            /// <param name="station">Station des zu berechnenden Punktes.</param>
            /// <param name="delta">Profilabstand des zu berechnenden Punktes.</param>
            /// <param name="richtung">Richtung des Lotes auf dem Sollprofil.</param>
            /// <param name="ueber">die Überspannung der LIG.</param>
            /// <param name="p">Soll-Koordinaten des zu berechnenden Punktes.</param>
            public int berechnePunkt(double station, double delta, int richtung,
                                    double ueber, CCommon.Coo3D p)
            {

                double dy = double.NaN;
                double dz = double.NaN;
                string profilName = string.Empty;
                // The int is cast without a range check. CSollProfilverzeichnis.BerechnePunkt
                // rejects every value except OBEN, UNTEN, LINKS and RECHTS with ABORT.
                CProfil.richtung r = (CProfil.richtung)richtung;

                // First the directory gives dy and dz in profile coordinates for the station; only
                // then does berechnePunktIntern turn them into 3D. Any directory failure becomes
                // ABORT, whatever code it returned.
                if (spv.BerechnePunkt(station, delta, r, ueber, ref dy, ref dz, ref profilName) != RETURNCODE.OK)
                    return (int)RETURNCODE.ABORT;

                return berechnePunktIntern(station, dy, dz, p);
            }
            /** @brief berechnet die dreidimensionalen Soll-Koordinaten eines Profilpunktes.
             * Die Umwandlung Tunnelkoordinaten-PUnktekoordinaten findet senkrecht statt.
             @fn berechnePunkt(double station,double abwick,double ueber,Coo3D p)
             @param station Station des zu berechnenden Punktes.
             @param abwick Abwicklung auf dem Sollprofil.
             @param ueber Uerberprofil.
             @param p 3D-Koordinaten des zu berechnenden Punktes.
             @return	int returnCode
             */
            /// <remarks>
            /// Die Umwandlung Tunnelkoordinaten-PUnktekoordinaten findet senkrecht statt.
            /// </remarks>
            /// <param name="station">Station des zu berechnenden Punktes.</param>
            /// <param name="abwick">Abwicklung auf dem Sollprofil.</param>
            /// <param name="ueber">Uerberprofil.</param>
            /// <param name="p">Soll-Koordinaten des zu berechnenden Punktes.</param>
            public int berechnePunkt(double station, double abwick, double ueber, CCommon.Coo3D p)
            {
                double y = double.NaN;
                double z = double.NaN;

                // Same two steps as the ray form, but the point is found by distance along the
                // outline (abwicklung) plus overprofile, which also adds the station's horizontal
                // offset to dy.
                if (spv.BerechnePunkt(station, abwick, ueber, ref y, ref z) != RETURNCODE.OK)
                    return (int)RETURNCODE.ABORT;

                return berechnePunktIntern(station, y, z, p);
            }
            /** @brief berechnet die dreidimensionalen Soll-Koordinaten eines Profilpunktes.
             * Die Umwandlung Tunnelkoordinaten-PUnktekoordinaten findet senkrecht statt.
             * @fn berechnePunkt(double station,double dy, double dz,Coo3D p)
             * @param station Station des zu berechnenden Punktes.
             * @param p 3D-Koordinaten des zu berechnenden Punktes.
             * @return	int returnCode
             */
            /// <remarks>
            /// Die Umwandlung Tunnelkoordinaten-PUnktekoordinaten findet senkrecht statt.
            /// </remarks>
            /// <param name="station">Station des zu berechnenden Punktes.</param>
            /// <param name="p">Soll-Koordinaten des zu berechnenden Punktes.</param>
            public int berechnePunktOhneSollprofil(double station, double dy, double dz, CCommon.Coo3D p)
            {
                // Skips the directories and converts given tunnel coordinates directly, using the
                // project's current berechnungSenkGrad.
                return berechnePunktIntern(station, dy, dz, p);
            }

            public int berechnePunktTK(double station, double abwick, double ueber,
                                   ref double dy, ref double dz)
            {
                // Returns only the profile coordinates; the directory's RETURNCODE is cast to int
                // as it is, not mapped to ABORT.
                return (int)spv.BerechnePunkt(station, abwick, ueber, ref dy, ref dz);
            }
            /// <summary>
            /// berechnet die dreidimensionalen Soll-Koordinaten eines Profilpunktes.
            /// <para>Die Umwandlung von Trasse auf Punktekoordinaten findet nach CATS statt.</para>
            /// </summary>
            /// <param name="station">Station der zu berechnenden Punktes.</param>
            /// <param name="nr">Nr des zu berechnenden Punktes.</param>
            /// <param name="abstHor">Abstand von der Trasse.</param>
            /// <param name="abstVer">Abstand von der Trasse.</param>
            public int berechnePunktCATS(double station, long nr,
                                        double abstHor, double abstVer, double abstRad,
                                        int senkGrad,
                                        ref CCommon.Coo3D p, ref double pDy, ref double pDz)
            {
                double dy = 0, dz = 0;
                // p is replaced by a new object preset to NaN, so after an early ABORT the caller
                // holds NaN coordinates, not its previous object.
                p = new CCommon.Coo3D();
                p.dEast = double.NaN;
                p.dNorth = double.NaN;
                p.dHeight = double.NaN;
                // Looks up point nr by number in punktspv. In a gap the number must exist in both
                // neighbouring profiles, otherwise the lookup aborts.
                if (punktspv.BerechnePunkt(station, nr, ref dy, ref dz) != RETURNCODE.OK)
                    return (int)RETURNCODE.ABORT;

                // A nonzero radial offset moves the point along the direction spv.DoUmformung
                // reports for it. That projection also overwrites the shared CProfil rotation, and
                // inside a range the shared offsets, which later ray calculations read.
                if (!CCommon.isNull(abstRad))
                {
                    double riwi = 0;
                    double dyt = 0, dzt = 0;
                    CCommon.Coo3D c = new CCommon.Coo3D();
                    CCommon.Coo3D v = new CCommon.Coo3D();

                    c.dEast = dy;
                    c.dNorth = dz;
                    c.dHeight = 0;

                    v.dEast = 0;
                    v.dNorth = 0;
                    v.dHeight = 0;

                    if (spv.DoUmformung(station, dy, dz, ref dyt, ref dzt, ref riwi) != RETURNCODE.OK)
                        return (int)RETURNCODE.ABORT;

                    // Only the direction riwi of the projection is used; dyt and dzt are
                    // discarded. The step is by the negated abstRad, so the sign of abstRad
                    // decides the side.
                    CCalc.polarAnhaengen2D(c, riwi, -1.0 * abstRad, ref v);
                    dy = v.dEast;
                    dz = v.dNorth;
                }

                // Horizontal and vertical offsets are subtracted after the radial step, in the
                // unrotated profile axes. Example: dy 2.0, dz 3.5, abstHor 0.1, abstVer -0.2 give
                // 1.9 and 3.7.
                dy -= abstHor;
                dz -= abstVer;

                // senkGrad overrides the project's choice of alignment conversion for this one
                // call. The previous value is put back before returning, so later calls keep the
                // project's own setting.
                int myintern = berechnungSenkGrad;
                berechnungSenkGrad = senkGrad;
                int intReturn = berechnePunktIntern(station, dy, dz, p);
                berechnungSenkGrad = myintern;
                // pDy and pDz report the tunnel coordinates actually converted, after all offsets.
                pDy = dy;
                pDz = dz;

                return intReturn;
            }

            /// <summary>
            /// Applies the same radial, horizontal and vertical offsets as berechnePunktCATS to an
            /// existing 3D point. The point is taken into station and profile coordinates with
            /// umformung, without extra overprofile, shifted, and converted back with the project's
            /// own berechnungSenkGrad.
            /// </summary>
            public int AnbringenAbstiche(CCommon.Coo3D p, double abstHor, double abstVer, double abstRad, ref CCommon.Coo3D pRet, ref double pDy, ref double pDz)
            {
                double dy = 0.0, dz = 0.0;
                pRet = new CCommon.Coo3D();
                pRet.dEast = double.NaN;
                pRet.dNorth = double.NaN;
                pRet.dHeight = double.NaN;
                double ueberprofil = double.NaN;
                CTrasse.PRJT_ERG_UMFORM erg = new CTrasse.PRJT_ERG_UMFORM();

                // erg.dy and erg.dz are the profile coordinates of the foot point on the target
                // profile. They replace the tunnel coordinates umformung wrote into dy and dz.
                umformung(p, ref erg, 0, ref dy, ref dz, ref ueberprofil);
                double station = erg.station;
                dy = erg.dy;
                dz = erg.dz;

                if (!CCommon.isNull(abstRad))
                {
                    double riwi = 0;
                    double dyt = 0, dzt = 0;
                    CCommon.Coo3D c = new CCommon.Coo3D();
                    CCommon.Coo3D v = new CCommon.Coo3D();

                    c.dEast = dy;
                    c.dNorth = dz;
                    c.dHeight = 0;

                    v.dEast = 0;
                    v.dNorth = 0;
                    v.dHeight = 0;

                    if (spv.DoUmformung(station, dy, dz, ref dyt, ref dzt, ref riwi) != RETURNCODE.OK)
                        return (int)RETURNCODE.ABORT;

                    CCalc.polarAnhaengen2D(c, riwi, -1.0 * abstRad, ref v);
                    dy = v.dEast;
                    dz = v.dNorth;
                }

                dy -= abstHor;
                dz -= abstVer;

                int myintern = berechnungSenkGrad;
                // The conversion back uses the project's current berechnungSenkGrad; the value
                // saved before is written back afterwards.
                int intret = berechnePunktIntern(station, dy, dz, pRet);
                berechnungSenkGrad = myintern;
                pDy = dy;
                pDz = dz;

                return intret;
            }

            /// <summary>
            /// Variant of berechnePunktCATS that starts from an abwicklung on spv instead of a
            /// numbered point. The radial offset is negated and passed to spv as overprofile, so
            /// the directory applies it along the outline normal; the horizontal and vertical
            /// offsets follow as in the other CATS methods.
            /// </summary>
            public int berechnePunktCATS_1(double station, double abwick,
                double abstHor, double abstVer, double abstRad,
                int senkGrad, CCommon.Coo3D p, ref double pDy, ref double pDz)
            {
                double dy = double.NaN, dz = double.NaN;

                // Example: abstRad 0.3 is handed to spv.BerechnePunkt as overprofile -0.3.
                abstRad = -1.0 * abstRad;

                if (spv.BerechnePunkt(station, abwick, abstRad, ref dy, ref dz) != RETURNCODE.OK)
                    return (int)RETURNCODE.ABORT;

                dy -= abstHor;
                dz -= abstVer;

                int myintern = berechnungSenkGrad;
                berechnungSenkGrad = senkGrad;

                int intret = berechnePunktIntern(station, dy, dz, p);

                berechnungSenkGrad = myintern;

                pDy = dy;
                pDz = dz;

                return intret;
            }

            /// <summary>
            /// transformiert einen beliebigen Punkt aus der Tunnelkoordinatenebene in das Punkteverzeichnis.
            /// </summary>
            public int umformung(CCommon.Coo3D p,
                     ref CTrasse.PRJT_ERG_UMFORM erg, double ueber,
                     ref double dyOrg, ref double dzOrg, ref double ueberProf)
            {
                double dyTK = double.NaN;
                double dzTK = double.NaN;
                double dyPK = double.NaN;
                double dzPK = double.NaN;
                double riwi = double.NaN;
                double sinTP = double.NaN;
                double cosTP = double.NaN;
                string profilName = string.Empty;
                int element = -1;
                // All result fields are reset to NaN first, so after an ABORT the fields that were
                // not reached stay NaN.
                erg.station = double.NaN;
                erg.dy = double.NaN;
                erg.dz = double.NaN;
                erg.abrueck = double.NaN;
                erg.t = double.NaN;
                erg.ueber = double.NaN;
                erg.tGrad = double.NaN;
                erg.abwick = double.NaN;
                // A nonzero berechnungSenkGrad selects the SenkGrad variant of the alignment
                // conversion, otherwise the plain one. Both return the station, tunnel dy/dz and
                // an angle riwi, which ends up in erg.t.
                if (berechnungSenkGrad != NEIN)
                {

                    if (trasse.umformungSenkGrad(p, ref erg.station, ref dyTK, ref dzTK, ref riwi) != RETURNCODE.OK)
                        return (int)RETURNCODE.ABORT;
                }
                else
                {
                    if (trasse.umformung(p, ref erg.station, ref dyTK, ref dzTK, ref riwi) != RETURNCODE.OK)
                        return (int)RETURNCODE.ABORT;
                }

                // erg.abrueck is fixed at 0, so the subtraction that follows leaves dyTK
                // unchanged.
                erg.abrueck = 0;
                dyTK -= erg.abrueck;
                // Projects the tunnel coordinates onto the target profile of that station. It
                // returns the foot point (dyPK, dzPK), its overprofile erg.ueber, the abwicklung
                // and the direction erg.tGrad. It also rewrites the shared CProfil rotation and,
                // inside a range, the shared offsets.
                if (spv.DoUmformung(erg.station, dyTK, dzTK, ref dyPK, ref dzPK, ref erg.ueber, ref erg.abwick, ref erg.tGrad, ref profilName, ref element) != RETURNCODE.OK)
                    return (int)RETURNCODE.ABORT;

                // An extra overprofile moves both the foot point and the tunnel coordinates along
                // erg.tGrad, with the sine feeding y and the cosine feeding z. Example: tGrad 0
                // and ueber 0.2 raise both z values by 0.2 and keep y; tGrad π/2 shifts y by 0.2
                // instead.
                if (!CCommon.isNull(ueber))
                {
                    sinTP = Math.Sin(erg.tGrad);
                    cosTP = Math.Cos(erg.tGrad);

                    dyPK = (dyPK + ueber * sinTP);
                    dzPK = (dzPK + ueber * cosTP);

                    dyTK = (dyTK + ueber * sinTP);
                    dzTK = (dzTK + ueber * cosTP);
                }


                erg.t = riwi;
                erg.dy = dyPK;
                erg.dz = dzPK;
                dyOrg = dyTK;
                dzOrg = dzTK;
                // The reported overprofile is the projected one plus the extra one, e.g. 0.05 +
                // 0.2 = 0.25.
                ueberProf = erg.ueber + ueber;

                return (int)RETURNCODE.OK;
            }

            #region "PROTECTED METHODS"
            /// <summary>
            /// The only step from station and tunnel coordinates to 3D in CPrjt. rechtsVersatz is
            /// 0, so dy passes unchanged, and the linksVersatz the alignment reports is dropped.
            /// </summary>
            protected int berechnePunktIntern(double station, double dy, double dz, CCommon.Coo3D p)
            {
                double rechtsVersatz = 0.0;
                double linksVersatz = double.NaN;

                /* Berechnung des entsprechenden Punktes. */
                if (berechnungSenkGrad != NEIN)
                {
                    if (trasse.berechnePunktSenkGrad(station, dy + rechtsVersatz, dz, ref linksVersatz, p) != RETURNCODE.OK)
                        return (int)RETURNCODE.ABORT;
                }
                else
                {
                    if (trasse.berechnePunkt(station, dy + rechtsVersatz, dz, p, ref linksVersatz) != RETURNCODE.OK)
                        return (int)RETURNCODE.ABORT;
                }
                return (int)RETURNCODE.OK;
            }
            #endregion
        }
        #endregion

        #region "sub class"
        /// <summary>
        /// Directory of station ranges (itemProfilList), each with a regular profile. SucheProfil
        /// returns one range or the two ranges around a gap, and the BerechnePunkt, DoUmformung,
        /// GetAbrueckung and GetAbwicklung families all branch on that result: inside a range they
        /// use the single CRegelprofil, in a gap they follow artVerzugsBerechnung. It derives from
        /// CProfil and so reads and writes the same static fields as every other instance.
        /// </summary>
        public class CSollProfilverzeichnis : CProfil
        {
            #region constant
            /// <summary>
            /// Gon per radian (200/π). pdtelement angles are in gon and CElementProfil angles in
            /// radians; multiplying by RHO400 converts radians to gon and dividing converts back.
            /// </summary>
            public const double RHO400 = 63.66197723675813;
            /// <summary>
            /// Tolerances: FASTNULL for zero lengths and for comparing split angles, MATHNULL for
            /// the station denominator of the interpolation and the end tolerance of a line in
            /// clcProfileGetProfileData.
            /// </summary>
            public const double FASTNULL = 1e-10;
            public const double MATHNULL = 1e-8;
            #endregion

            #region "variables"
            /// <summary>
            /// Picks the branch of the LINEAR transition in DoUmformung. It is 0 (STANDARD) on a
            /// new object, and both loaders end by setting GEWICHTET_MITTELN.
            /// </summary>
            private int typAufwUmform;
            public List<CElementProfilVerzeichnis> itemProfilList = new List<CElementProfilVerzeichnis>();
            /// <summary>
            /// Public and LINEAR by default, so callers can change the transition mode between
            /// calls; every gap calculation reads it at call time.
            /// </summary>
            public verzugsberechnungtyp artVerzugsBerechnung = verzugsberechnungtyp.LINEAR;
            #endregion

            public CSollProfilverzeichnis()
            {
            }

            /// <summary>
            /// liest ein schon übertragenes SPV ein.
            /// </summary>
            public RETURNCODE LeseSollProfilverzeichnis(List<CElementProfilVerzeichnis> ElementProfilverzeichnis)
            {
                int iret = -1;

                this.typAufwUmform = TYP_AUFW_UMFORM_STANDARD;
                this.typAufwUmform = TYP_AUFW_UMFORM_GEWICHTET_MITTELN;
                // Items are appended to the existing list, so a second load extends the directory
                // instead of replacing it.
                foreach (CElementProfilVerzeichnis item in ElementProfilverzeichnis)
                {
                    this.itemProfilList.Add(item);
                    iret = 1;
                }

                // The limits come from the first stationVon and the last stationBis, which
                // presumes the items are in ascending order. They are written into the static
                // fields shared by all instances.
                if (this.itemProfilList.Count > 0)
                {
                    CProfil.minStation = this.itemProfilList[0].stationVon;
                    CProfil.maxStation = this.itemProfilList[this.itemProfilList.Count - 1].stationBis;
                }

                // An empty input list returns UNDEFINED and leaves the limits as they were.
                if (iret > 0)
                {
                    return RETURNCODE.OK;
                }

                return RETURNCODE.UNDEFINED;
            }

            /// <summary>
            /// Reads a comma-separated directory: a first line that is skipped, a header, then one
            /// range per line with 4 or 5 fields. Each range loads &lt;profilname&gt;.pdt from the
            /// folder of the directory. A missing or unreadable profile or an unparsable number
            /// ends the load with an error code. The ranges appended so far are kept, but the
            /// station limits are not updated.
            /// </summary>
            public RETURNCODE LeseSollProfilverzeichnis(string sSollprfVerzDatei)
            {
                string path = "";
                if (!File.Exists(sSollprfVerzDatei))
                {
                    return RETURNCODE.FILE_NOT_FOUND;
                }

                // Folder of the directory file without trailing delimiter; every profile file is
                // looked for there.
                path = Toolbox.CFile.ExcludeTrailingPathDelimiter(Toolbox.CFile.ExtractFilePath(sSollprfVerzDatei));

                typAufwUmform = TYP_AUFW_UMFORM_STANDARD;
                typAufwUmform = TYP_AUFW_UMFORM_GEWICHTET_MITTELN;


                // Text is decoded with Encoding.Default, whose code page depends on the runtime
                // and the system, which matters for profile names with non-ASCII letters.
                StreamReader sr = new StreamReader(sSollprfVerzDatei, Encoding.Default);

                try
                {
                    string line = "";

                    // The first line is read and dropped.
                    if (sr.Peek() > -1)
                    {
                        line = sr.ReadLine();
                    }

                    if (sr.Peek() > -1)
                    {
                        line = sr.ReadLine();
                        string[] data = line.Split(new char[] { ',' });
                        // The header is used only when it has exactly four fields. Field 0 is the
                        // build start; a field 1 of exactly "1" selects GEGEN and anything else
                        // IN. Example: "1250.0,1,0,0" sets bauwerksbeginn to 1250.0 and
                        // vortriebsrichtung to GEGEN. A header with another field count leaves
                        // both statics unchanged.
                        if (data.Length == 4)
                        {
                            dBauwerksbeginn = Convert.ToDouble(CCommon.ConvToDecSep(data[0]));
                            if (data[1] == "1")
                            {
                                iVortriebsrichtung = VORTRIEBSRICHTUNG.GEGEN;
                            }
                            else
                            {
                                iVortriebsrichtung = VORTRIEBSRICHTUNG.IN;
                            }
                        }
                    }

                    while (sr.Peek() > -1)
                    {
                        line = sr.ReadLine();
                        line = line.Trim();
                        // Removes double quotes that follow the first character, so a quoted
                        // profile name in the last field arrives without them.
                        while (line.IndexOf('"') > 0)
                        {
                            line = line.Remove(line.IndexOf('"'), 1);
                        }
                        string[] data = line.Split(new char[] { ',' });
                        // Only lines with 4 or 5 fields become ranges; other lines, including
                        // empty ones, are skipped without error. The layout is stationVon,
                        // stationBis, horizontal offset, then either the profile name or a
                        // rotation followed by the name.
                        if (data.Length == 4 || data.Length == 5)
                        {
                            CElementProfilVerzeichnis item = new CElementProfilVerzeichnis();
                            try
                            {
                                item.stationVon = Convert.ToDouble(CCommon.ConvToDecSep(data[0]));
                                item.stationBis = Convert.ToDouble(CCommon.ConvToDecSep(data[1]));
                                item.abrueckunghorizontal = Convert.ToDouble(CCommon.ConvToDecSep(data[2]));
                                // The file has no vertical offset column, so every range read here
                                // has a vertical offset of 0.
                                item.abrueckungvertikal = 0.0;
                                if (data.Length == 5)
                                {
                                    item.drehwinkel = Convert.ToDouble(CCommon.ConvToDecSep(data[3]));
                                    item.profilname = data[4];
                                }
                                else
                                {
                                    // Without a rotation field, drehwinkel is zero, i.e. the
                                    // profile is not rotated.
                                    item.drehwinkel = 0.0;
                                    item.profilname = data[3].Trim();
                                    if (item.profilname.StartsWith("\""))
                                    {
                                        item.profilname = item.profilname.Remove(0, 1);
                                    }
                                    if (item.profilname.EndsWith("\""))
                                    {
                                        item.profilname = item.profilname.Remove(item.profilname.Length - 1, 1);
                                    }
                                }

                                // Example: profile name R1 makes the loader look for R1.pdt in the
                                // directory's folder.
                                string pdtfile = CFile.IncludeTrailingPathDelimiter(path) + item.profilname + sPdtFileExt;

                                if (File.Exists(pdtfile))
                                {
                                    // A profile that fails to parse ends the whole load with
                                    // FILE_READ_ERROR.
                                    if (item.profil.LeseRegelProfil(pdtfile) != RETURNCODE.OK)
                                    {
                                        return RETURNCODE.FILE_READ_ERROR;
                                    }
                                }
                                else
                                {
                                    return RETURNCODE.FILE_NOT_FOUND;
                                }

                                this.itemProfilList.Add(item);
                            }
                            catch
                            {
                                return RETURNCODE.ELEMENT_MISSMATCH;
                            }
                        }
                    }

                    if (this.itemProfilList.Count > 0)
                    {
                        CProfil.minStation = this.itemProfilList[0].stationVon;
                        CProfil.maxStation = this.itemProfilList[this.itemProfilList.Count - 1].stationBis;
                    }

                    return RETURNCODE.OK;
                }
                finally
                {
                    // The reader is closed on every exit, including the early returns inside the
                    // loop.
                    sr.Close();
                }
            }

            /// <summary>
            /// Linear scan over the ranges in list order. A station inside [stationVon, stationBis]
            /// returns that range as both sp1 and sp2. A station strictly between the previous
            /// range's end and the current range's start returns the previous range as sp1 and the
            /// current one as sp2. Example with A [0,100] and B [120,200]: 100 gives A,A; 110 gives
            /// A,B; 250 gives ABORT with both null. Ranges are expected in ascending order.
            /// </summary>
            public RETURNCODE SucheProfil(double station, ref CElementProfilVerzeichnis sp1, ref CElementProfilVerzeichnis sp2)
            {
                CElementProfilVerzeichnis sp1a = null;
                CElementProfilVerzeichnis sp2a = null;
                int intPtr = 0;

                // An empty directory returns ABORT without touching sp1 and sp2.
                if (this.itemProfilList.Count < 1)
                    return RETURNCODE.ABORT;

                sp1a = this.itemProfilList[0];
                while (sp1a != null)
                {
                    if (station >= sp1a.stationVon && station <= sp1a.stationBis)
                    {
                        sp1 = sp1a;
                        sp2 = sp1a;
                        return RETURNCODE.OK;
                    }
                    if (sp2a != null)
                    {
                        if (station > sp2a.stationBis && station < sp1a.stationVon)
                        {
                            sp1 = sp2a;
                            sp2 = sp1a;
                            return RETURNCODE.OK;
                        }
                    }
                    sp2a = sp1a;
                    intPtr++;
                    // The scan ends when indexing past the last range throws; the catch sets sp1a
                    // to null.
                    try
                    {
                        sp1a = this.itemProfilList[intPtr];
                    }
                    catch
                    {
                        sp1a = null;
                    }
                }

                sp1 = sp2 = null;
                return RETURNCODE.ABORT;
            }

            /// <summary>
            /// berechnet den Profilpunkt im Abstand profilabstand in Richtung richtung und
            /// mit der Überspannung ueberprofil.
            /// <para>Im Verzugsbereich wird iterativ (höchstens 200-mal) auf das Sollprofil transformiert.</para>
            /// </summary>
            /// <param name="station">Station des Profilpunktes im Tunnelkoordinatensystem.</param>
            /// <param name="profilabstand">Profilabstand des Profilpunktes.</param>
            /// <param name="richtung">Richtung des Lots auf dem Sollprofil.</param>
            /// <param name="ueberprofil">Überspannung der LIG.</param>
            /// <param name="dy">Abstand des Profilpunktes im Koordinatensystem des Sollprofils.</param>
            /// <param name="dz">Abstand des Profilpunktes im Koordinatensystem des Sollprofils.</param>
            public RETURNCODE BerechnePunkt(double station, double profilabstand,
                                             CProfil.richtung richtung, double ueberprofil,
                                             ref double dy, ref double dz, ref string profilName)
            {
                CElementProfilVerzeichnis sp1 = null;
                CElementProfilVerzeichnis sp2 = null;
                double dySP1 = 0;
                double dzSP1 = 0;
                double dySP2 = 0;
                double dzSP2 = 0;
                double dyN = 0;
                double dzN = 0;
                double dyK = 0;
                double dzK = 0;
                double stationsp1 = 0;
                double stationSP1SP2 = 0;
                double intyP = 0;
                double intxP = 0;
                double rechtsLinks = 0;
                int counter = 0;

                /* Fehlermeldungen prüfen und bei Irrungen aus der Funktion heraus */
                if (richtung != CProfil.richtung.OBEN && richtung != CProfil.richtung.UNTEN && richtung != CProfil.richtung.LINKS && richtung != CProfil.richtung.RECHTS)
                    return RETURNCODE.ABORT;

                // Stations before the first range or after the last fail here. The list must hold
                // at least one range, since its first element is read directly.
                if (station < this.itemProfilList[0].stationVon)    /* Tunnel ganz am Anfang */
                    return RETURNCODE.ABORT;

                if (station > this.itemProfilList[this.itemProfilList.Count - 1].stationBis)
                { /* Tunnel ganz am Ende */
                    return RETURNCODE.ABORT;
                }

                if (SucheProfil(station, ref sp1, ref sp2) != RETURNCODE.OK)
                    return RETURNCODE.ABORT;

                // sp1 == sp2 means the station is inside a range. A gap whose length
                // CCommon.isNull accepts as zero is handled the same way, with sp1 only.
                if (sp1 == sp2 || CCommon.isNull(sp2.stationVon - sp1.stationBis))
                { /* Tunnel hat nur ein einziges Profil */
                    profilName = sp1.profilname;
                    // Inside a range the regular profile applies the range's rotation to the ray
                    // and the requested overprofile; no horizontal offset is added afterwards in
                    // this case.
                    if (sp1.profil.BerechnePunkt(profilabstand, richtung, sp1.drehwinkel, ueberprofil, ref dySP1, ref dzSP1) != RETURNCODE.OK)
                        return RETURNCODE.ABORT;

                    dy = dySP1;
                    dz = dzSP1;
                    return RETURNCODE.OK;
                }

                /* ab hier gültig nur noch bei Verzugsprofilen. */
                profilName = "Verzug";

                /* Start: Berechnung in den "falschen" Profilen. */
                if (sp1.profil.BerechnePunkt(profilabstand, richtung, 0.0, ref dySP1, ref dzSP1) != RETURNCODE.OK)
                    return RETURNCODE.ABORT;

                if (sp2.profil.BerechnePunkt(profilabstand, richtung, 0.0, ref dySP2, ref dzSP2) != RETURNCODE.OK)
                    return RETURNCODE.ABORT;
                /* Ende: Berechnung in den "falschen" Profilen. */

                stationsp1 = (sp2.stationVon - station);
                // Weights: the value of sp1 is paired with the distance from the station to sp2's
                // start, and the value of sp2 with the distance from sp1's end. Example: gap from
                // 100 to 120, station 105: sp1 gets weight 15, sp2 weight 5, the nearer profile
                // getting the larger weight.
                stationSP1SP2 = (station - sp1.stationBis);

                dyN = CCalc.gewichtetesMittel(dySP1, stationsp1, dySP2, stationSP1SP2);
                dzN = CCalc.gewichtetesMittel(dzSP1, stationsp1, dzSP2, stationSP1SP2);

                // Start values large enough that the first convergence test cannot pass.
                intyP = 999.999;
                intxP = 999.9;
                counter = 1;
                // Alternates two steps: project the current point onto the transition with
                // DoUmformung, the horizontal offset added first, then set the coordinate along
                // the search direction back to profilabstand. The test reads the difference of the
                // previous pass, so the loop ends one pass after a difference below 0.00001. More
                // than 200 passes give ABORT.
                while (true)
                {
                    if (DoUmformung(station, dyN + GetAbrueckung(station), dzN, ref dyK, ref dzK, ref rechtsLinks) != RETURNCODE.OK)
                        return RETURNCODE.ABORT;
                    dyN = dyK;
                    dzN = dzK;
                    // OBEN and UNTEN keep y fixed at profilabstand and measure the change of y;
                    // LINKS and RECHTS do the same with z.
                    switch (richtung)
                    {
                        case CProfil.richtung.OBEN:
                        case CProfil.richtung.UNTEN:
                            intyP = dyN - profilabstand;
                            dyN = profilabstand;
                            break;

                        case CProfil.richtung.LINKS:
                        case CProfil.richtung.RECHTS:
                            intyP = dzN - profilabstand;
                            dzN = profilabstand;
                            break;
                    }
                    if (Math.Abs(intxP) < 0.00001)
                        break;

                    intxP = intyP;
                    if (counter > 200)
                        return RETURNCODE.ABORT;

                    counter++;
                }

                // rechtsLinks is the direction the last projection returned. The overprofile is
                // applied along it, then the station's horizontal offset is added to dy.
                CCalc.polarAnhaengen2D(dyN, dzN, rechtsLinks, ueberprofil, ref dy, ref dz);	/* Ueberprofil */
                dy = dy + GetAbrueckung(station);

                return RETURNCODE.OK;
            }

            /// <summary>
            /// Point at a given abwicklung (distance along the outline) plus overprofile. Inside a
            /// range the regular profile is used directly; in a gap the transition mode decides how
            /// the two profiles combine. Every successful branch adds the station's horizontal
            /// offset to dy.
            /// </summary>
            public RETURNCODE BerechnePunkt(double station, double abw,
                                             double ueberprofil,
                                             ref double dy, ref double dz, ref string profilName)
            {
                CElementProfilVerzeichnis sp1 = null;
                CElementProfilVerzeichnis sp2 = null;
                CElementProfilVerzeichnis sp3 = null;
                double dySP1 = 0;
                double dzSP1 = 0;
                double dySP2 = 0;
                double dzSP2 = 0;
                double stationsp1 = 0;
                double stationSP1SP2 = 0;
                double abwSP1 = 0;
                double abwSP2 = 0;
                double dyN = 0;
                double dzN = 0;
                double riw3 = 0;
                double yT = 0;
                double zT = 0;
                double riw1 = 0;
                double riw2 = 0;

                CCommon.Coo3D pAchs1 = new CCommon.Coo3D();
                CCommon.Coo3D pAchs2 = new CCommon.Coo3D();
                CCommon.Coo3D p3 = new CCommon.Coo3D();
                CCommon.Coo3D pErg = new CCommon.Coo3D();
                CCommon.Coo3D pSP = new CCommon.Coo3D();

                if (SucheProfil(station, ref sp1, ref sp2) != RETURNCODE.OK)
                    return RETURNCODE.ABORT;

                if (sp1 == sp2 || CCommon.isNull(sp2.stationVon - sp1.stationBis))
                { /* Tunnel hat nur ein einziges Profil */
                    profilName = sp1.profilname;
                    if (sp1.profil.BerechnePunkt(abw, ueberprofil, ref dy, ref dz) != RETURNCODE.OK)
                        return RETURNCODE.ABORT;

                    dy = dy + GetAbrueckung(station);
                    return RETURNCODE.OK;
                }

                /* ab hier gültig nur noch bei Verzugsprofilen. */
                profilName = "Verzug";
                // profilName is set to "Verzug" before the switch; only NONE replaces it with
                // sp1's name.
                switch (artVerzugsBerechnung)
                {
                    case verzugsberechnungtyp.NONE:
                        profilName = sp1.profilname;
                        if (sp1.profil.BerechnePunkt(abw, ueberprofil, ref dy, ref dz) != RETURNCODE.OK)
                            return RETURNCODE.ABORT;
                        dy = dy + GetAbrueckung(station);
                        break;
                    case verzugsberechnungtyp.LINEAR:
                        stationsp1 = (sp2.stationVon - station);
                        stationSP1SP2 = (station - sp1.stationBis);

                        // abw is scaled to each profile's own circumference in proportion to the
                        // transition circumference from GetAbwicklung. Example: circumferences 30
                        // and 34 with a transition circumference of 32 map abw 16 to 15 on sp1 and
                        // 17 on sp2, the same half of each outline.
                        abwSP1 = (sp1.profil.GetUmfangGesamt() * abw / GetAbwicklung(station));
                        abwSP2 = (sp2.profil.GetUmfangGesamt() * abw / GetAbwicklung(station));

                        if (sp1.profil.BerechnePunkt(abwSP1, 0.0, ref dySP1, ref dzSP1) != RETURNCODE.OK)
                            return RETURNCODE.ABORT;

                        if (sp2.profil.BerechnePunkt(abwSP2, 0.0, ref dySP2, ref dzSP2) != RETURNCODE.OK)
                            return RETURNCODE.ABORT;

                        // The two foot points, taken without overprofile, are blended by station
                        // weight into p3.
                        dyN = CCalc.gewichtetesMittel(dySP1, stationsp1, dySP2, stationSP1SP2);
                        dzN = CCalc.gewichtetesMittel(dzSP1, stationsp1, dzSP2, stationSP1SP2);

                        pAchs1.dEast = dySP1;
                        pAchs1.dNorth = dzSP1;
                        pAchs1.dHeight = 0.0;
                        pAchs2.dEast = dySP2;
                        pAchs2.dNorth = dzSP2;
                        pAchs2.dHeight = 0.0;
                        p3.dEast = dyN;
                        p3.dNorth = dzN;
                        p3.dHeight = 0.0;

                        // A second point 20.0 off each outline at the same abwicklung, together
                        // with the foot point, gives the direction of the outline normal there
                        // (riw1, riw2).
                        if (sp1.profil.BerechnePunkt(abwSP1, 20.0, ref yT, ref zT) != RETURNCODE.OK)
                            return RETURNCODE.ABORT;
                        pSP.dEast = yT;
                        pSP.dNorth = zT;
                        riw1 = CCalc.Riwi(pAchs1, pSP);

                        if (sp2.profil.BerechnePunkt(abwSP2, 20.0, ref yT, ref zT) != RETURNCODE.OK)
                            return RETURNCODE.ABORT;
                        pSP.dEast = yT;
                        pSP.dNorth = zT;
                        riw2 = CCalc.Riwi(pAchs2, pSP);

                        // The normal directions are blended with the same weights as the points,
                        // and the requested overprofile is applied from p3 along the blended
                        // direction.
                        riw3 = CCalc.gewichtetesMittel(riw1, stationsp1, riw2, stationSP1SP2);
                        CCalc.polarAnhaengen2D(p3, riw3, ueberprofil, ref pErg);

                        dy = pErg.dEast + GetAbrueckung(station);
                        dz = pErg.dNorth;
                        break;
                    case verzugsberechnungtyp.LINEARANY:
                        // liefert das verzugsprofil zurück, oder null bei ungültigen Daten
                        sp3 = getVerzugsProfil(sp1, sp2, sp1.stationBis, sp2.stationVon, station);
                        // null means the two profiles could not be split into element lists of
                        // equal length; the calculation then ends in ABORT.
                        if (sp3 == null)
                        {
                            return RETURNCODE.ABORT;
                        }

                        if (sp3.profil.BerechnePunkt(abw, ueberprofil, ref dy, ref dz) != RETURNCODE.OK)
                            return RETURNCODE.ABORT;

                        dy = dy + GetAbrueckung(station);
                        break;
                    // An unknown mode gives IVPARAM; profilName has already been set to "Verzug"
                    // by then.
                    default:
                        return RETURNCODE.IVPARAM;
                }

                return RETURNCODE.OK;
            }

            public RETURNCODE BerechnePunkt(double station, double abw,
                                     double ueberprofil,
                                     ref double dy, ref double dz)
            {
                string s = "";
                // Drops the profile name the full overload reports.
                return BerechnePunkt(station, abw, ueberprofil, ref dy, ref dz, ref s);
            }

            public RETURNCODE BerechnePunkt(double y, double z, double t,
                                     double ueberprofil,
                                     ref double dy, ref double dz)
            {
                // Steps from (y, z) along the direction π + t by -ueberprofil. No directory lookup
                // is involved, so the station plays no part.
                return CCalc.polarAnhaengen2D(y, z, Math.PI + t, -ueberprofil, ref dy, ref dz);
            }

            /// <summary>
            /// Point lookup by number: the point nr is taken from both sp1 and sp2, blended by
            /// station weight and shifted by the station's horizontal offset. Inside a range sp1
            /// and sp2 are the same profile, so both lookups give the same coordinates. A number
            /// missing from either profile gives ABORT.
            /// </summary>
            public RETURNCODE BerechnePunkt(double station, long nr, ref double dy, ref double dz)
            {
                CElementProfilVerzeichnis sp1 = null;
                CElementProfilVerzeichnis sp2 = null;
                double dySP1 = double.NaN;
                double dzSP1 = double.NaN;
                double dySP2 = double.NaN;
                double dzSP2 = double.NaN;
                double stationsp1 = 0;
                double stationSP1SP2 = 0;

                if (SucheProfil(station, ref sp1, ref sp2) != RETURNCODE.OK)
                    return RETURNCODE.ABORT;

                if (sp1.profil.SuchePunkt(nr, ref dySP1, ref dzSP1) != RETURNCODE.OK)
                    return RETURNCODE.ABORT;

                if (sp2.profil.SuchePunkt(nr, ref dySP2, ref dzSP2) != RETURNCODE.OK)
                    return RETURNCODE.ABORT;

                stationsp1 = (sp2.stationVon - station);
                stationSP1SP2 = (station - sp1.stationBis);

                dy = CCalc.gewichtetesMittel(dySP1, stationsp1, dySP2, stationSP1SP2);
                dz = CCalc.gewichtetesMittel(dzSP1, stationsp1, dzSP2, stationSP1SP2);
                dy = dy + GetAbrueckung(station);

                return RETURNCODE.OK;
            }

            /// <summary>
            /// Projection with an extra radial offset added to the overprofile afterwards; a NaN
            /// radialversatz is skipped. abrueckung is set to 0 before use, so yTK passes through
            /// unchanged and the caller receives 0.
            /// </summary>
            public RETURNCODE DoUmformung(double station,
                double yTK, double zTK, double radialversatz,
                                   ref double yPK, ref double zPK,
                                    ref double abrueckung, ref double ueber, ref double abwicklung,
                                   ref double tAufw,
                                   ref string profilname, ref int element)
            {
                abrueckung = 0.0;
                if (DoUmformung(station, yTK - abrueckung, zTK, ref yPK, ref zPK, ref ueber, ref abwicklung, ref tAufw, ref profilname, ref element) != RETURNCODE.OK)
                    return RETURNCODE.ABORT;

                if (!double.IsNaN(radialversatz))
                {
                    ueber += radialversatz;
                }

                return RETURNCODE.OK;
            }

            /// <summary>
            /// liefert Name, Drehung und Station der beiden Sollprofile an einer Station.
            /// </summary>
            public RETURNCODE GetProfilInfoSP1undSP2(double station, ref string sp1Name, ref string sp2Name, ref double sp1Drehung, ref double sp2Drehung,
                ref double sp1Station, ref double sp2Station)
            {
                CElementProfilVerzeichnis sp1 = null;
                CElementProfilVerzeichnis sp2 = null;

                // Inside a range both sides report the same range, with its stationBis as
                // sp1Station and its stationVon as sp2Station.
                if (SucheProfil(station, ref sp1, ref sp2) != RETURNCODE.OK)
                    return RETURNCODE.ABORT;

                sp1Name = sp1.profilname;
                sp1Drehung = sp1.drehwinkel;
                sp1Station = sp1.stationBis;
                sp2Name = sp2.profilname;
                sp2Drehung = sp2.drehwinkel;
                sp2Station = sp2.stationVon;
                return RETURNCODE.OK;
            }

            /// <summary>
            /// Bekommt die zu einer TK-Koordinate gehörenden Profilinformationen.
            /// Die Funktion arbeitet folgendermaßen:
            /// -suche aktuelles Profil
            /// -rechne in Profilkoordinaten um
            /// -benutze im Verzug lin. Interpolation 
            /// </summary>
            /// <remarks>
            /// Da die Profilpunkte auf einer Ebene definiert sind - die Darstellung im PDT-File ist zweidimensional -
            /// muß die Überspannung nach der Transformation des (y,x) übertragen werden.
            /// </remarks>
            public RETURNCODE DoUmformung(double station, double dy, double dx,
                    ref double dyN, ref double dxN,
                                   ref double ueber, ref double abwick,
                                   ref double tAufw,
                                   ref string profilname, ref int Element)
            {
                CElementProfilVerzeichnis sp1 = null;
                CElementProfilVerzeichnis sp2 = null;
                CElementProfilVerzeichnis sp3 = null;

                double dySP1 = 0;
                double dySP2 = 0;
                double dzSP1 = 0;
                double dzSP2 = 0;
                double ueberSP1 = 0;
                double ueberSP2 = 0;
                double tAufwSP1 = 0;
                double tAufwSP2 = 0;
                double abwick3 = 0;
                double abwickSP1 = 0;
                double abwickSP2 = 0;
                double UmfangSP1 = 0;
                double UmfangSP2 = 0;
                double abwickV = 0;

                CCommon.Coo3D pY = new CCommon.Coo3D();
                CCommon.Coo3D p3 = new CCommon.Coo3D();
                CCommon.Coo3D pAchs2 = new CCommon.Coo3D();

                double riwi = 0;
                double yT = 0;
                double zT = 0;
                double intxP = 0;
                double ueber3 = 0;
                double stationsp1 = 0;
                double stationSP1SP2 = 0;
                double dyMittel = 0;
                double dxMittel = 0;
                double ueberV = 0;
                double abwickMittel = 0;
                double riwiMittel = 0;

                if (SucheProfil(station, ref sp1, ref sp2) != RETURNCODE.OK)
                    return RETURNCODE.ABORT;

                // Inside a range the range's rotation and offsets are written into the shared
                // CProfil statics before projecting, so CRegelprofil.BerechnePunkt calls made
                // later start their rays from these offsets.
                if (sp1 == sp2 || CCommon.isNull(sp2.stationVon - sp1.stationBis))
                { /* Tunnel hat nur ein einziges Profil */
                    profilname = sp1.profilname;
                    profildrehung = sp1.drehwinkel;
                    offsetHorizontal = sp1.abrueckunghorizontal;
                    offsetVertikal = sp1.abrueckungvertikal;
                    // The point is projected onto the regular profile as given. The foot point
                    // then has the offsets removed and is rotated by minus the range's rotation
                    // about the origin.
                    if (sp1.profil.DoUmformung(dy, dx, ref dyN, ref dxN, ref ueber, ref abwick, ref tAufw, ref Element) != RETURNCODE.OK)
                        return RETURNCODE.ABORT;

                    dyN = dyN - sp1.abrueckunghorizontal;
                    dxN = dxN - sp1.abrueckungvertikal;

                    CProfil.CSollProfilverzeichnis.CRegelprofil.rotationpunkt(0, 0, -profildrehung, dyN, dxN, ref dyN, ref dxN);

                    /* Abwicklung auf Element normieren */
                    abwickV = abwick;
                    UmfangSP1 = sp1.profil.GetUmfangGesamt();
                    // Brings the abwicklung into [0, circumference]. Example with circumference
                    // 30: -2 becomes 28 and 31 becomes 1.
                    while (abwickV < 0.0)
                    {
                        abwickV = abwickV + UmfangSP1;
                    }
                    while (abwickV > UmfangSP1)
                    {
                        abwickV = abwickV - UmfangSP1;
                    }
                    abwick = abwickV;
                    // The regular profile returns a tangent direction. Turning it back by a
                    // quarter turn gives the normal, which for an arc is the direction from centre
                    // to point.
                    tAufw = CCalc.AnpassungWinkel(tAufw - 0.5 * Math.PI);
                    return RETURNCODE.OK;
                }

                /* ab hier gültig nur noch bei Verzugsprofilen. */
                profilname = "Verzug";

                // deltaAbwSP is the gap length and deltaAbwSt the distance from sp1's end into the
                // gap.
                double deltaAbwSP = Math.Abs(sp2.stationVon - sp1.stationBis);
                double deltaAbwSt = Math.Abs(station - sp1.stationBis);

                double DrehSP1 = sp1.drehwinkel;
                double DrehSP2 = sp2.drehwinkel;

                // Both rotations are raised by 2π together until neither is negative, which keeps
                // their difference. Example: -0.2 and 0.1 become about 6.083 and 6.383, still 0.3
                // apart.
                while (DrehSP1 < 0)
                {
                    DrehSP1 += 2.0 * Math.PI;
                    DrehSP2 += 2.0 * Math.PI;
                }

                while (DrehSP2 < 0)
                {
                    DrehSP2 += 2.0 * Math.PI;
                    DrehSP1 += 2.0 * Math.PI;
                }

                double DeltaDrehSP = DrehSP2 - DrehSP1;

                // The shared rotation is interpolated linearly across the gap from sp1's rotation.
                // Example: rotations 0.1 and 0.3, gap 20, station 5 into the gap: 0.1 + 5 × 0.2 /
                // 20 = 0.15. The half-difference value stays only when the gap length is not
                // positive. This write happens for every gap mode.
                profildrehung = 0.5 * (DeltaDrehSP);
                if (deltaAbwSP > 0)
                {
                    profildrehung = sp1.drehwinkel + deltaAbwSt * (DeltaDrehSP / deltaAbwSP);
                }

                switch (artVerzugsBerechnung)
                {
                    // NONE projects onto sp1 alone and publishes sp1's rotation and offsets. The
                    // foot point is returned as the regular profile gives it, and the abwicklung
                    // is wrapped into sp1's circumference.
                    case verzugsberechnungtyp.NONE:
                        profilname = sp1.profilname;
                        profildrehung = sp1.drehwinkel;
                        offsetHorizontal = sp1.abrueckunghorizontal;
                        offsetVertikal = sp1.abrueckungvertikal;
                        if (sp1.profil.DoUmformung(dy, dx, ref dyN, ref dxN, ref ueber, ref abwick, ref tAufw, ref Element)
                            != RETURNCODE.OK)
                            return RETURNCODE.ABORT;

                        /* Abwicklung auf Element normieren */
                        abwickV = abwick;
                        UmfangSP1 = sp1.profil.GetUmfangGesamt();
                        while (abwickV < 0.0)
                        {
                            abwickV = abwickV + UmfangSP1;
                        }
                        while (abwickV > UmfangSP1)
                        {
                            abwickV = abwickV - UmfangSP1;
                        }
                        abwick = abwickV;
                        tAufw = CCalc.AnpassungWinkel(tAufw - 0.5 * Math.PI);
                        break;
                    // LINEAR projects onto both profiles first. Their foot points, overprofiles
                    // and abwicklungen feed the typAufwUmform branch, and Element ends up as the
                    // index found on sp2.
                    case verzugsberechnungtyp.LINEAR:
                        if (sp1.profil.DoUmformung(dy, dx, ref dySP1, ref dzSP1, ref ueberSP1, ref abwickSP1, ref tAufwSP1, ref Element)
                            != RETURNCODE.OK)
                            return RETURNCODE.ABORT;

                        UmfangSP1 = sp1.profil.GetUmfangGesamt();

                        if (sp2.profil.DoUmformung(dy, dx, ref dySP2, ref dzSP2, ref ueberSP2, ref abwickSP2, ref tAufwSP2, ref Element)
                            != RETURNCODE.OK)
                            return RETURNCODE.ABORT;

                        UmfangSP2 = sp2.profil.GetUmfangGesamt();

                        abwickV = GetAbwicklung(station);
                        // abwick3 starts as the mean of both abwicklungen, each rescaled from its
                        // own circumference to the transition circumference abwickV. Example:
                        // abwickV 32 with 15 of 30 and 17 of 34 scales both to 16, so the start is
                        // 16.
                        abwick3 = CCalc.gewichtetesMittel(abwickV * abwickSP1 / UmfangSP1, 1.0, abwickV * abwickSP2 / UmfangSP2, 1.0);

                        switch (typAufwUmform)
                        {
                            // Refines abwick3 on the blended outline. Each pass computes the
                            // transition point p3 at abwick3 and a point 10.0 further out, takes
                            // their direction riwi, and lets diffPunktGerade2D give intxP, added
                            // to abwick3, and ueber3, kept as overprofile. The loop stops when
                            // intxP falls to 0.00001 or below and gives ABORT after more than 200
                            // passes.
                            case TYP_AUFW_UMFORM_STANDARD:
                                pY.dEast = dy;
                                pY.dNorth = dx;
                                pY.dHeight = 0.0;

                                intxP = 999.999;
                                int counter = 1;
                                while (Math.Abs(intxP) > 0.00001)
                                {
                                    if (BerechnePunkt(station, abwick3, 0.0, ref yT, ref zT) != RETURNCODE.OK)
                                        return RETURNCODE.ABORT;

                                    // BerechnePunkt adds the station's horizontal offset; removing
                                    // it keeps p3 in the same frame as the input point.
                                    p3.dEast = yT - GetAbrueckung(station);
                                    p3.dNorth = zT;

                                    if (BerechnePunkt(station, abwick3, 10.0, ref yT, ref zT) != RETURNCODE.OK)
                                        return RETURNCODE.ABORT;
                                    pAchs2.dEast = yT - GetAbrueckung(station);
                                    pAchs2.dNorth = zT;

                                    riwi = CCalc.Riwi(p3, pAchs2);

                                    CCalc.diffPunktGerade2D(p3, riwi, pY, ref intxP, ref ueber3);
                                    abwick3 += intxP;
                                    if (counter > 200)
                                        return RETURNCODE.ABORT;
                                    counter++;
                                }

                                dyN = p3.dEast;
                                dxN = p3.dNorth;
                                // Wraps the result into [0, abwickV]. Example with abwickV 32: -1
                                // becomes 31.
                                while (abwick3 < 0.0)
                                    abwick3 += abwickV;

                                while (abwick3 > abwickV)
                                    abwick3 -= abwickV;

                                abwick = abwick3;
                                ueber = ueber3;
                                tAufw = riwi;
                                break;
                            // Blends the two projections by station weight: foot point,
                            // overprofile and abwicklung. The input point itself is not projected
                            // again.
                            case TYP_AUFW_UMFORM_GEWICHTET_MITTELN:
                                stationsp1 = (sp2.stationVon - station);
                                stationSP1SP2 = (station - sp1.stationBis);
                                dyMittel = CCalc.gewichtetesMittel(dySP1, stationsp1, dySP2, stationSP1SP2);
                                dxMittel = CCalc.gewichtetesMittel(dzSP1, stationsp1, dzSP2, stationSP1SP2);
                                ueberV = CCalc.gewichtetesMittel(ueberSP1, stationsp1, ueberSP2, stationSP1SP2);

                                // When one abwicklung lies in the first fifth and the other in the
                                // last fifth of its outline, the late one is moved back by a
                                // circumference, so the mean falls near the start instead of
                                // mid-profile. Example with both circumferences 30: 1 and 29
                                // become 1 and -1, and equal weights give 0, not 15.
                                if (abwickSP1 < 0.2 * UmfangSP1 && abwickSP2 > 0.8 * UmfangSP2)
                                {
                                    abwickSP2 -= UmfangSP2;
                                }
                                if (abwickSP1 > 0.8 * UmfangSP1 && abwickSP2 < 0.2 * UmfangSP2)
                                {
                                    abwickSP1 -= UmfangSP1;
                                }

                                abwickMittel = CCalc.gewichtetesMittel(abwickSP1, stationsp1, abwickSP2, stationSP1SP2);

                                /* Winkel wird aus der Verbindung beider Punkte bestimmt */
                                riwiMittel = CCalc.Riwi2(dyMittel, dxMittel, dy, dx);

                                // The direction runs from the blended foot point to the input
                                // point, which points inward when the point lies on the
                                // negative-overprofile side. Turning it by π then gives the same
                                // sense as for a positive overprofile.
                                if (ueberV < 0)
                                {
                                    riwiMittel = CCalc.AnpassungWinkel(riwiMittel - Math.PI);
                                }

                                // Hands back the blended foot point and, wrapped into [0,
                                // abwickV], the blended abwicklung.
                                if (dyN != double.NaN)
                                {
                                    dyN = dyMittel;
                                }
                                if (dxN != double.NaN)
                                {
                                    dxN = dxMittel;
                                }

                                if (abwick != double.NaN) /* nach Abwicklung fragen */
                                {
                                    while (abwickMittel < 0.0)
                                        abwickMittel += abwickV;

                                    while (abwickMittel > abwickV)
                                        abwickMittel -= abwickV;

                                    abwick = abwickMittel;
                                }

                                ueber = ueberV;
                                tAufw = riwiMittel;
                                break;
                            default:
                                return RETURNCODE.ABORT;
                        }
                        break;
                    // LINEARANY builds the interpolated profile for this station and projects onto
                    // it like the single-profile case. The shared rotation and offsets are not
                    // rewritten here, and the foot point is returned without removing offsets or
                    // rotating.
                    case verzugsberechnungtyp.LINEARANY:
                        // liefert das verzugsprofil zurück, oder null bei ungültigen Daten
                        sp3 = getVerzugsProfil(sp1, sp2, sp1.stationBis, sp2.stationVon, station);
                        if (sp3 == null)
                        {
                            return RETURNCODE.ABORT;
                        }

                        if (sp3.profil.DoUmformung(dy, dx, ref dyN, ref dxN, ref ueber, ref abwick, ref tAufw, ref Element)
                            != RETURNCODE.OK)
                            return RETURNCODE.ABORT;

                        /* Abwicklung auf Element normieren */
                        abwickV = abwick;
                        UmfangSP1 = sp3.profil.GetUmfangGesamt();
                        while (abwickV < 0.0)
                        {
                            abwickV = abwickV + UmfangSP1;
                        }
                        while (abwickV > UmfangSP1)
                        {
                            abwickV = abwickV - UmfangSP1;
                        }
                        abwick = abwickV;
                        tAufw = CCalc.AnpassungWinkel(tAufw - 0.5 * Math.PI);
                        break;
                    default:
                        return RETURNCODE.IVPARAM;
                }

                return RETURNCODE.OK;
            }

            /// <summary>
            /// Linear interpolation: the x value at yN on the line through (yA, xA) and (yB, xB),
            /// NaN when yA equals yB. Example: (0, 10) and (4, 20) with yN 1 give 10 + 10 × 0.25 =
            /// 12.5.
            /// </summary>
            private double interpolate(double yA, double xA, double yB, double xB, double yN)
            {
                if (Math.Abs(yB - yA) == 0)
                {
                    return double.NaN;

                }
                return xA + (xB - xA) * ((yN - yA) / (yB - yA));
            }

            /// <summary>
            /// Convenience overloads that fill in the outputs the caller does not need. Each one
            /// ends in the ten-argument DoUmformung and so also updates the shared rotation and,
            /// inside a range, the shared offsets.
            /// </summary>
            public RETURNCODE DoUmformung(double station, double dy, double dx,
                    ref double dyN, ref double dxN,
                                   ref double ueber, ref double abwick,
                                   ref double tAufw,
                                   ref string profilname)
            {
                int element = -1;
                return DoUmformung(station, dy, dx, ref dyN, ref dxN, ref ueber, ref abwick, ref tAufw, ref profilname, ref element);
            }

            public RETURNCODE DoUmformung(double station, double dy, double dx,
                    ref double dyN, ref double dxN,
                                   ref double tAufw,
                                   ref string profilname)
            {
                double ueber = 0.0;
                double abwick = 0.0;
                return DoUmformung(station, dy, dx, ref dyN, ref dxN, ref ueber, ref abwick, ref tAufw, ref profilname);
            }

            public RETURNCODE DoUmformung(double station, double dy, double dx,
                    ref double dyN, ref double dxN,
                                   ref double tAufw)
            {
                double ueber = 0.0;
                double abwick = 0.0;
                string profilname = "";
                return DoUmformung(station, dy, dx, ref dyN, ref dxN, ref ueber, ref abwick, ref tAufw, ref profilname);
            }

            /// <summary>
            /// Horizontal offset at a station. Inside a range it is that range's value; in a gap it
            /// is weighted by station like the profile points. Returns NaN for a NaN station, and 0
            /// outside all ranges.
            /// </summary>
            public double GetAbrueckung(double station)
            {
                CElementProfilVerzeichnis sp1 = null;
                CElementProfilVerzeichnis sp2 = null;
                double deltaAbwSp1 = 0.0;
                double deltaAbwSp2 = 0.0;

                if (double.IsNaN(station))
                    return double.NaN;

                if (SucheProfil(station, ref sp1, ref sp2) != RETURNCODE.OK)
                    return 0;

                if (sp1 == sp2 || CCommon.isNull(sp2.stationVon - sp1.stationBis))
                { /* Tunnel hat nur ein einziges Profil */
                    return sp1.abrueckunghorizontal;
                }

                // Example: gap from 100 to 120, station 105, offsets 0.0 and 0.4: sp1's offset
                // gets weight 15 and sp2's weight 5.
                deltaAbwSp1 = (sp2.stationVon - station);
                deltaAbwSp2 = (station - sp1.stationBis);
                return CCalc.gewichtetesMittel(sp1.abrueckunghorizontal, deltaAbwSp1, sp2.abrueckunghorizontal, deltaAbwSp2);
            }

            /// <summary>
            /// Bestimmt die Abwicklung je nach eingestellter Verzugsberechnung in den Profilen
            /// </summary>
            public double GetAbwicklung(double station)
            {
                CElementProfilVerzeichnis sp1 = null;
                CElementProfilVerzeichnis sp2 = null;
                double deltaAbwSp1 = 0.0;
                double deltaAbwSp2 = 0.0;
                double AbwicklungSP1;
                double AbwicklungSP2;
                double abwickV = double.NaN;

                if (SucheProfil(station, ref sp1, ref sp2) != RETURNCODE.OK)
                    return 0;

                if (sp1 == sp2 || CCommon.isNull(sp2.stationVon - sp1.stationBis))
                { /* Tunnel hat nur ein einziges Profil */
                    // Inside a range the transition circumference is the profile's own
                    // circumference.
                    return sp1.profil.GetUmfangGesamt();
                }

                deltaAbwSp1 = sp2.stationVon - station;
                deltaAbwSp2 = station - sp1.stationBis;

                // NONE uses sp1's circumference, LINEAR the station-weighted mean of both
                // circumferences, LINEARANY the circumference of a freshly built interpolated
                // profile. An unknown mode returns NaN, and a failed lookup or LINEARANY build
                // returns 0.
                switch (artVerzugsBerechnung)
                {
                    case verzugsberechnungtyp.NONE:
                        abwickV = sp1.profil.GetUmfangGesamt();
                        break;
                    case verzugsberechnungtyp.LINEAR:
                        AbwicklungSP1 = sp1.profil.GetUmfangGesamt();
                        AbwicklungSP2 = sp2.profil.GetUmfangGesamt();

                        abwickV = CCalc.gewichtetesMittel(AbwicklungSP1, deltaAbwSp1, AbwicklungSP2, deltaAbwSp2);
                        break;
                    case verzugsberechnungtyp.LINEARANY:
                        // liefert das verzugsprofil zurück, oder null bei ungültigen Daten
                        sp1 = getVerzugsProfil(sp1, sp2, sp1.stationBis, sp2.stationVon, station);
                        if (sp1 == null)
                        {
                            return 0;
                        }

                        abwickV = sp1.profil.GetUmfangGesamt();

                        break;
                }

                return abwickV;
            }

            public double GetStationBauwerk(double station)
            {
                // Station relative to the build start, signed by vortriebsrichtung. Example:
                // bauwerksbeginn 1000, GEGEN (-1), station 950 gives -1 × (950 - 1000) = 50.
                return ((int)vortriebsrichtung * (station - bauwerksbeginn));
            }

            public double GetStation(double stationbauwerk)
            {
                // Inverse of GetStationBauwerk. Example: bauwerksbeginn 1000, GEGEN, 50 gives 1000
                // - 50 = 950.
                return (bauwerksbeginn + ((int)vortriebsrichtung * stationbauwerk));
            }

            /// <summary>
            /// prüft ob eine übergebene station innerhalb der tunnel-grenzen liegt.
            /// </summary>
            public bool isStationInBereich(double station)
            {
                // Uses the static limits, so the answer refers to the directory loaded last by any
                // instance. Before any load both limits are 0, and only station 0 counts as
                // inside.
                if (station >= minStation && station <= maxStation)
                {
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Radius of the element of sp1's profile at that abwicklung; in a gap this is the
            /// earlier profile. It returns 0 when the station or the abwicklung lies outside. A
            /// line read from a .pdt file also has radius 0, since the reader resets it.
            /// </summary>
            public double getRadiusOfElement(double station, double abwicklung)
            {
                CElementProfilVerzeichnis sp1 = null;
                CElementProfilVerzeichnis sp2 = null;
                int element;

                if (SucheProfil(station, ref sp1, ref sp2) != RETURNCODE.OK)
                    return 0;


                element = sp1.profil.GetElementByAbwicklung(abwicklung);
                if (element < 0)
                {
                    return 0;
                }

                return sp1.profil.Element[element].dRadius;
            }

            #region "verzugsprofil"
            /// <summary>
            /// Total length of a gon-based outline: arcs add π·r·Δ/200 with the angle span
            /// normalised to [0, 400], lines add their length, other types add nothing. Example:
            /// radius 5 from 0 to 100 gon gives π·5·100/200 ≈ 7.854, a quarter circle.
            /// </summary>
            public double calcCircumference(List<pdtelement> pdt)
            {
                double circumference = 0.0;

                for (int i = 0; i < pdt.Count; i++)
                {
                    switch (pdt[i].type)
                    {
                        case ElementType.Arc:
                            circumference += Math.PI * pdt[i].radius * clcAngleNorm400(pdt[i].angleEnd - pdt[i].angleStart) / 200.0;
                            break;
                        case ElementType.Line:
                            circumference += _hypot(pdt[i].lineStartY - pdt[i].lineEndY, pdt[i].lineStartX - pdt[i].lineEndX);
                            break;
                    }
                }
                return circumference;
            }

            /// <summary>
            /// Length of all elements before index, computed the same way as calcCircumference;
            /// index 0 gives 0.
            /// </summary>
            public double calcCircumferenceAtElementStart(List<pdtelement> pdt, int index)
            {
                double circumference = 0.0;

                for (int i = 0; i < index; i++)
                {
                    switch (pdt[i].type)
                    {
                        case ElementType.Arc:
                            circumference += Math.PI * pdt[i].radius * clcAngleNorm400(pdt[i].angleEnd - pdt[i].angleStart) / 200.0;
                            break;
                        case ElementType.Line:
                            circumference += _hypot(pdt[i].lineStartY - pdt[i].lineEndY, pdt[i].lineStartX - pdt[i].lineEndX);
                            break;
                    }
                }
                return circumference;
            }

            /// <summary>
            /// Returns the first element whose running end is greater than the given length, or -1
            /// past the end. A length exactly on a boundary belongs to the next element. Example:
            /// lengths 3 and 4 with length 3 give 1.
            /// </summary>
            public int getElementByCircumference(List<pdtelement> pdt, double circumference)
            {
                double sum = 0.0;

                for (int i = 0; i < pdt.Count; i++)
                {
                    switch (pdt[i].type)
                    {
                        case ElementType.Arc:
                            sum += Math.PI * pdt[i].radius * clcAngleNorm400(pdt[i].angleEnd - pdt[i].angleStart) / 200.0;
                            break;
                        case ElementType.Line:
                            sum += _hypot(pdt[i].lineStartY - pdt[i].lineEndY, pdt[i].lineStartX - pdt[i].lineEndX);
                            break;
                    }

                    if (sum > circumference)
                    {
                        return i;
                    }
                }
                return -1;
            }

            /// <summary>
            /// Turns an outline of arcs and lines into a closed polygon of short lines. It samples
            /// each element about every interval, adds each element's exact end point, joins
            /// consecutive points, skipping coincident ones, and closes back to the first point.
            /// Example: a single line of length 2.5 with interval 1 gives points at 0, 1, 2 and 2.5
            /// and four lines including the closing one.
            /// </summary>
            public List<pdtelement> splitIntoLines(List<pdtelement> pdt, double interval)
            {
                List<pdtelement> lines = new List<pdtelement>();
                double stationCumu = 0.0;
                double stationAkt = 0.0;
                point3D point;
                List<point3D> points = new List<point3D>();
                double length = double.NaN;
                int i;
                double t;

                for (i = 0; i < pdt.Count; i++)
                {
                    switch (pdt[i].type)
                    {
                        case ElementType.Arc:
                            // After the first element, sampling starts one interval past the
                            // element start, because that start equals the end point of the
                            // previous element, already added. Arcs count stationAkt along the
                            // whole outline; lines restart it at the element start.
                            if (i > 0)
                            {
                                stationAkt = stationCumu + interval;
                            }
                            length = Math.PI * pdt[i].radius * clcAngleNorm400(pdt[i].angleEnd - pdt[i].angleStart) / 200.0;
                            for (; stationAkt < stationCumu + length; stationAkt += interval)
                            {
                                // angleStart is in gon and converted to radians, and (stationAkt -
                                // stationCumu) / radius is the angle travelled along the arc in
                                // radians. Example: radius 5 and 1.0 along the arc add 0.2 rad.
                                point.y = pdt[i].arcmidY + pdt[i].radius * Math.Sin(pdt[i].angleStart * (Math.PI / 200.0) + (stationAkt - stationCumu) / pdt[i].radius);
                                point.x = pdt[i].arcmidX + pdt[i].radius * Math.Cos(pdt[i].angleStart * (Math.PI / 200.0) + (stationAkt - stationCumu) / pdt[i].radius);
                                point.z = 0.0;
                                point.s = stationAkt;
                                points.Add(point);
                            }
                            stationCumu += length;
                            // Adding the exact end point closes each element, so the last step on
                            // an element can be shorter than interval.
                            point.y = pdt[i].arcmidY + pdt[i].radius * Math.Sin((pdt[i].angleStart + (pdt[i].angleEnd - pdt[i].angleStart)) * (Math.PI / 200.0));
                            point.x = pdt[i].arcmidX + pdt[i].radius * Math.Cos((pdt[i].angleStart + (pdt[i].angleEnd - pdt[i].angleStart)) * (Math.PI / 200.0));
                            point.z = 0.0;
                            point.s = stationCumu;
                            points.Add(point);
                            break;
                        case ElementType.Line:
                            if (i > 0)
                            {
                                stationAkt = interval;
                            }
                            length = _hypot(pdt[i].lineStartY - pdt[i].lineEndY, pdt[i].lineStartX - pdt[i].lineEndX);
                            t = double.NaN;
                            // t is the line's direction in gon from clcBearingDistance; the sine
                            // goes to y and the cosine to x, the same convention as the arcs.
                            clcBearingDistance(pdt[i].lineStartY, pdt[i].lineStartX, pdt[i].lineEndY, pdt[i].lineEndX, ref t);
                            for (; stationAkt < length; stationAkt += interval)
                            {
                                point.y = pdt[i].lineStartY + stationAkt * Math.Sin(t * (Math.PI / 200.0));
                                point.x = pdt[i].lineStartX + stationAkt * Math.Cos(t * (Math.PI / 200.0));
                                point.z = 0.0;
                                point.s = stationAkt + stationCumu;
                                points.Add(point);
                            }
                            stationCumu += _hypot(pdt[i].lineStartY - pdt[i].lineEndY, pdt[i].lineStartX - pdt[i].lineEndX);
                            point.y = pdt[i].lineEndY;
                            point.x = pdt[i].lineEndX;
                            point.z = 0.0;
                            point.s = stationCumu;
                            points.Add(point);
                            break;
                    }
                }

                // Consecutive points closer than FASTNULL produce no line, so a sample that
                // coincides with an element end leaves no zero-length line.
                for (i = 0; i < points.Count - 1; i++)
                {
                    if (!(_hypot(points[i].y - points[i + 1].y, points[i].x - points[i + 1].x) <= FASTNULL))
                    {
                        pdtelement line = initPdtElement();
                        line.type = ElementType.Line;
                        line.lineStartY = points[i].y;
                        line.lineStartX = points[i].x;
                        line.lineEndY = points[i + 1].y;
                        line.lineEndX = points[i + 1].x;
                        lines.Add(line);
                    }
                }

                // The closing line makes the polygon closed. The input needs at least one Arc or
                // Line element, since this reads the first and last sample points.
                pdtelement lastLine = initPdtElement();
                lastLine.type = ElementType.Line;
                lastLine.lineStartY = points[points.Count - 1].y;
                lastLine.lineStartX = points[points.Count - 1].x;
                lastLine.lineEndY = points[0].y;
                lastLine.lineEndX = points[0].x;
                lines.Add(lastLine);
                return lines;
            }

            /// <summary>
            /// Samples the outline at equal spacing from 0 while below maxcircumference, finding
            /// the element with getElementByCircumference and the distance into it. Element end
            /// points are not inserted, so the point count equals the number of stations. Example:
            /// maxcircumference 10 with interval 2.5 gives stations 0, 2.5, 5 and 7.5 and four
            /// lines including the closing line.
            /// </summary>
            public List<pdtelement> splitIntoLinesByInterval(List<pdtelement> pdt, double maxcircumference, double interval)
            {
                List<pdtelement> lines = new List<pdtelement>();
                double station = 0.0;
                point3D point;
                List<point3D> points = new List<point3D>();
                int index;
                double distance;
                double t;

                for (; station < maxcircumference; station += interval)
                {
                    // As long as maxcircumference does not exceed the outline's total length,
                    // every station here lies before the end and an element is found.
                    index = getElementByCircumference(pdt, station);
                    distance = station - calcCircumferenceAtElementStart(pdt, index);
                    switch (pdt[index].type)
                    {
                        case ElementType.Arc:
                            point.y = pdt[index].arcmidY + pdt[index].radius * Math.Sin(pdt[index].angleStart * (Math.PI / 200.0) + distance / pdt[index].radius);
                            point.x = pdt[index].arcmidX + pdt[index].radius * Math.Cos(pdt[index].angleStart * (Math.PI / 200.0) + distance / pdt[index].radius);
                            point.z = 0.0;
                            point.s = station;
                            points.Add(point);
                            break;
                        case ElementType.Line:
                            t = double.NaN;
                            clcBearingDistance(pdt[index].lineStartY, pdt[index].lineStartX, pdt[index].lineEndY, pdt[index].lineEndX, ref t);
                            point.y = pdt[index].lineStartY + distance * Math.Sin(t * (Math.PI / 200.0));
                            point.x = pdt[index].lineStartX + distance * Math.Cos(t * (Math.PI / 200.0));
                            point.z = 0.0;
                            point.s = station;
                            points.Add(point);
                            break;
                    }
                }

                for (int i = 0; i < points.Count - 1; i++)
                {
                    if (!(_hypot(points[i].y - points[i + 1].y, points[i].x - points[i + 1].x) <= FASTNULL))
                    {
                        pdtelement line = initPdtElement();
                        line.type = ElementType.Line;
                        line.lineStartY = points[i].y;
                        line.lineStartX = points[i].x;
                        line.lineEndY = points[i + 1].y;
                        line.lineEndX = points[i + 1].x;
                        lines.Add(line);
                    }
                }

                pdtelement lastLine = initPdtElement();
                lastLine.type = ElementType.Line;
                lastLine.lineStartY = points[points.Count - 1].y;
                lastLine.lineStartX = points[points.Count - 1].x;
                lastLine.lineEndY = points[0].y;
                lastLine.lineEndX = points[0].x;
                lines.Add(lastLine);
                return lines;
            }

            /// <summary>
            /// Drops elements from the end, at most as many as the list holds.
            /// </summary>
            public void reduceElements(ref List<pdtelement> profil, int countelementsminus)
            {
                for (int i = 0; i < countelementsminus && profil.Count > 0; i++)
                {
                    profil.RemoveAt(profil.Count - 1);
                }
            }

            /// <summary>
            /// Replaces both outlines by line polygons with equal counts. The longer outline is
            /// split at interval with its element ends kept, and the shorter one is sampled at its
            /// circumference divided by that line count; surplus lines are cut from the end.
            /// Example: lengths 20 and 15 with 20 lines on the first give spacing 0.75 on the
            /// second. Both ref lists are replaced by new lists.
            /// </summary>
            public void clcProfileCalculateProfileEx(ref List<pdtelement> profil1, ref List<pdtelement> profil2, double interval)
            {
                List<pdtelement> lines1 = new List<pdtelement>();
                List<pdtelement> lines2 = new List<pdtelement>();
                double circumference1 = calcCircumference(profil1);
                double circumference2 = calcCircumference(profil2);

                if (circumference1 >= circumference2)
                {
                    lines1 = splitIntoLines(profil1, interval);
                    int count1 = lines1.Count;
                    lines2 = splitIntoLinesByInterval(profil2, circumference2, circumference2 / count1);
                }
                else
                {
                    lines2 = splitIntoLines(profil2, interval);
                    int count2 = lines2.Count;
                    lines1 = splitIntoLinesByInterval(profil1, circumference1, circumference1 / count2);
                }

                if (lines1.Count > lines2.Count)
                {
                    reduceElements(ref lines1, lines1.Count - lines2.Count);
                }
                else if (lines2.Count > lines1.Count)
                {
                    reduceElements(ref lines2, lines2.Count - lines1.Count);
                }

                profil1 = lines1;
                profil2 = lines2;
            }

            /// <summary>
            /// Interpolates two element lists of matching length and types to stationVerzug with
            /// the factor f = (stationVerzug - station1) / (station2 - station1); station1 and
            /// station2 must differ. Example: stations 100 and 120 at 105 give f = 0.25, so a start
            /// y of 2 on the first and 6 on the second becomes 3. Elements other than Line and Arc
            /// are left out.
            /// </summary>
            public List<pdtelement> getVerzugsProfil(List<pdtelement> profil1, List<pdtelement> profil2, double station1, double station2, double stationVerzug)
            {
                List<pdtelement> retList = new List<pdtelement>();

                // Mismatched counts or element types throw instead of returning an error code.
                if (profil1.Count != profil2.Count)
                {
                    throw new Exception("Anzahl Elemente stimmt nicht überein.");
                }

                bool typesMatch = true;
                for (int i = 0; i < profil1.Count; i++)
                {
                    if (profil1[i].type != profil2[i].type)
                    {
                        typesMatch = false;
                    }
                }

                if (!typesMatch)
                {
                    throw new Exception("Elemente stimmen nicht überein.");
                }

                for (int i = 0; i < profil1.Count; i++)
                {
                    pdtelement neu = initPdtElement();
                    if (profil1[i].type == ElementType.Line)
                    {
                        neu.type = ElementType.Line;
                        neu.lineStartY = (stationVerzug - station1) / (station2 - station1) * (profil2[i].lineStartY - profil1[i].lineStartY) + profil1[i].lineStartY;
                        neu.lineStartX = (stationVerzug - station1) / (station2 - station1) * (profil2[i].lineStartX - profil1[i].lineStartX) + profil1[i].lineStartX;
                        neu.lineEndY = (stationVerzug - station1) / (station2 - station1) * (profil2[i].lineEndY - profil1[i].lineEndY) + profil1[i].lineEndY;
                        neu.lineEndX = (stationVerzug - station1) / (station2 - station1) * (profil2[i].lineEndX - profil1[i].lineEndX) + profil1[i].lineEndX;
                        retList.Add(neu);
                    }
                    if (profil1[i].type == ElementType.Arc)
                    {
                        neu.type = ElementType.Arc;
                        // Arc angles, centre and radius are interpolated value by value with the
                        // same factor; the angles are in gon.
                        neu.angleStart = profil1[i].angleStart + (profil2[i].angleStart - profil1[i].angleStart) * ((stationVerzug - station1) / (station2 - station1));
                        neu.angleEnd = profil1[i].angleEnd + (profil2[i].angleEnd - profil1[i].angleEnd) * ((stationVerzug - station1) / (station2 - station1));
                        neu.arcmidY = profil1[i].arcmidY + (profil2[i].arcmidY - profil1[i].arcmidY) * ((stationVerzug - station1) / (station2 - station1));
                        neu.arcmidX = profil1[i].arcmidX + (profil2[i].arcmidX - profil1[i].arcmidX) * ((stationVerzug - station1) / (station2 - station1));
                        neu.radius = profil1[i].radius + (profil2[i].radius - profil1[i].radius) * ((stationVerzug - station1) / (station2 - station1));
                        retList.Add(neu);
                    }
                }
                return retList;
            }

            /// <summary>
            /// liefert das verzugsprofil zurück, oder null bei ungültigen Daten
            /// </summary>
            public CElementProfilVerzeichnis getVerzugsProfil(CElementProfilVerzeichnis sp1, CElementProfilVerzeichnis sp2, double station1, double station2, double station)
            {
                List<pdtelement> profil1 = new List<pdtelement>();
                List<pdtelement> profil2 = new List<pdtelement>();
                List<pdtelement> verzug = new List<pdtelement>();
                CElementProfilVerzeichnis item;

                for (int i = 0; i < sp1.profil.Element.Count; i++)
                {
                    pdtelement el = initPdtElement();
                    switch (sp1.profil.Element[i].art)
                    {
                        case GERADE:
                            el.type = ElementType.Line;
                            el.lineStartY = sp1.profil.Element[i].p1.dEast;
                            el.lineStartX = sp1.profil.Element[i].p1.dNorth;
                            el.lineEndY = sp1.profil.Element[i].p2.dEast;
                            el.lineEndX = sp1.profil.Element[i].p2.dNorth;
                            break;
                        case KREIS:
                            el.type = ElementType.Arc;
                            el.radius = sp1.profil.Element[i].dRadius;
                            // Radians from the regular profile become gon, the unit the pdtelement
                            // helpers expect. Elements of other kinds, such as numbered points,
                            // keep type None.
                            el.angleStart = sp1.profil.Element[i].dRiwiStart * RHO400;
                            el.angleEnd = sp1.profil.Element[i].dRiwiEnde * RHO400;
                            el.arcmidY = sp1.profil.Element[i].pM.dEast;
                            el.arcmidX = sp1.profil.Element[i].pM.dNorth;
                            break;
                    }
                    profil1.Add(el);
                }

                for (int i = 0; i < sp2.profil.Element.Count; i++)
                {
                    pdtelement el = initPdtElement();
                    switch (sp2.profil.Element[i].art)
                    {
                        case GERADE:
                            el.type = ElementType.Line;
                            el.lineStartY = sp2.profil.Element[i].p1.dEast;
                            el.lineStartX = sp2.profil.Element[i].p1.dNorth;
                            el.lineEndY = sp2.profil.Element[i].p2.dEast;
                            el.lineEndX = sp2.profil.Element[i].p2.dNorth;
                            break;
                        case KREIS:
                            el.type = ElementType.Arc;
                            el.radius = sp2.profil.Element[i].dRadius;
                            el.angleStart = sp2.profil.Element[i].dRiwiStart * RHO400;
                            el.angleEnd = sp2.profil.Element[i].dRiwiEnde * RHO400;
                            el.arcmidY = sp2.profil.Element[i].pM.dEast;
                            el.arcmidX = sp2.profil.Element[i].pM.dNorth;
                            break;
                    }
                    profil2.Add(el);
                }

                // clcMergeProfiles splits elements of both lists in place. If that does not give
                // equal counts, the transition cannot be paired element by element and null is
                // returned.
                clcMergeProfiles(profil1, profil2);

                if (profil1.Count != profil2.Count)
                {
                    return null;
                }

                verzug = clcProfileCalculateProfile(profil1, profil2, station1, station2, station);

                // The new range spans the whole gap and carries the name "Verzug", no rotation and
                // no offsets. LINEARANY callers use its profile directly.
                item = new CElementProfilVerzeichnis();
                item.stationVon = station1;
                item.stationBis = station2;
                item.profilname = "Verzug";
                item.drehwinkel = 0.0;
                item.abrueckunghorizontal = 0.0;
                item.abrueckungvertikal = 0.0;

                for (int i = 0; i < verzug.Count; i++)
                {
                    // None and Point elements are dropped here, so numbered points of the original
                    // profiles do not reach the transition profile.
                    if (verzug[i].type != ElementType.Arc && verzug[i].type != ElementType.Line)
                        continue;
                    // dTStart, dTEnd and dWBrech keep their default 0 here, while
                    // LeseRegelProfil(string) sets dWBrech to π. CRegelprofil.DoUmformung only
                    // tries its corner branches when dWBrech differs from π.
                    CRegelprofil.CElementProfil el = new CRegelprofil.CElementProfil();
                    if (verzug[i].type == ElementType.Arc)
                    {
                        el.art = KREIS;
                        el.p1.dEast = double.NaN;
                        el.p1.dNorth = double.NaN;
                        el.p1.dHeight = double.NaN;
                        el.p2.dEast = double.NaN;
                        el.p2.dNorth = double.NaN;
                        el.p2.dHeight = double.NaN;
                        el.dRadius = verzug[i].radius;
                        // Gon back to radians, the unit CRegelprofil works in.
                        el.dRiwiStart = verzug[i].angleStart * (Math.PI / 200.0);
                        el.dRiwiEnde = verzug[i].angleEnd * (Math.PI / 200.0);
                        el.pM.dEast = verzug[i].arcmidY;
                        el.pM.dNorth = verzug[i].arcmidX;
                        el.p.dEast = double.NaN;
                        el.p.dNorth = double.NaN;
                        el.p.dHeight = double.NaN;
                        el.nr = 0;
                    }
                    else
                    {
                        el.art = GERADE;
                        el.p1.dEast = verzug[i].lineStartY;
                        el.p1.dNorth = verzug[i].lineStartX;
                        el.p1.dHeight = double.NaN;
                        el.p2.dEast = verzug[i].lineEndY;
                        el.p2.dNorth = verzug[i].lineEndX;
                        el.p2.dHeight = double.NaN;
                        el.dRadius = double.NaN;
                        el.dRiwiStart = double.NaN;
                        el.dRiwiEnde = double.NaN;
                        el.pM.dEast = double.NaN;
                        el.pM.dNorth = double.NaN;
                        el.p.dEast = double.NaN;
                        el.p.dNorth = double.NaN;
                        el.p.dHeight = double.NaN;
                        el.nr = 0;
                    }
                    item.profil.Element.Add(el);
                }
                return item;
            }
            #endregion

            #region regelprofil functions

            /// <summary>
            /// Type None with all numbers NaN, so any geometry a caller does not set stays NaN
            /// instead of looking like a valid 0.
            /// </summary>
            public static pdtelement initPdtElement()
            {
                pdtelement item;

                item.type = ElementType.None;
                item.radius = double.NaN;
                item.arcmidY = double.NaN;
                item.arcmidX = double.NaN;
                item.angleStart = double.NaN;
                item.angleEnd = double.NaN;
                item.lineStartY = double.NaN;
                item.lineStartX = double.NaN;
                item.lineEndY = double.NaN;
                item.lineEndX = double.NaN;
                item.rStation = double.NaN;
                item.bProfileCalc = false;
                item.rProfileGapRadial = double.NaN;
                item.rProfileStation = double.NaN;
                item.rProfileTangent = double.NaN;
                item.rMaxProfileStation = double.NaN;
                item.rRadEcc = double.NaN;
                return item;
            }

            /// <summary>
            /// Expresses point (yp, xp) in the frame of the line from (ya, xa) to (ye, xe). x is
            /// the distance along the line from its start, y the perpendicular offset, and distalt
            /// the line length. Example: the line from (0, 0) to (0, 10) and point (2, 3) give y 2,
            /// x 3 and length 10. A zero-length line has no direction here; umf2Punkte guards that
            /// case.
            /// </summary>
            public void clcLinearTrans(double ya, double xa, double ye, double xe, double yp, double xp, ref double y, ref double x, ref double distalt)
            {
                double dy = ye - ya;
                double dx = xe - xa;


                y = double.NaN;
                x = double.NaN;

                distalt = Math.Sqrt(dy * dy + dx * dx);

                double ny = -1.0 * dy / distalt;
                double nx = dx / distalt;

                y = ny * (xp - xa) + nx * (yp - ya);
                x = nx * (xp - xa) - ny * (yp - ya);	/* wichtig für Radialversatz */
            }

            /// <summary>
            /// Overload for callers that only need the direction.
            /// </summary>
            public void clcBearingDistance(double ya, double xa, double ye, double xe, ref double t)
            {
                double dist = 0;

                clcBearingDistance(ya, xa, ye, xe, ref t, ref dist);
            }

            /// <summary>
            /// Direction in gon from the first point to the second, measured from +x toward +y and
            /// kept in 0 to 400, plus the distance. Examples with (dy, dx): (1, 1) gives 50, (1,
            /// -1) gives 150, (-1, -1) gives 250, (-1, 1) gives 350. A point straight along +y
            /// gives 100.
            /// </summary>
            public void clcBearingDistance(double ya, double xa, double ye, double xe, ref double t, ref double dist)
            {
                double dy = 0.0;
                double dx = 0.0;

                try
                {
                    dy = ye - ya;
                    dx = xe - xa;
                    dist = Math.Sqrt(dy * dy + dx * dx);

                    // A zero-length vector gets direction 0.
                    if (Math.Abs(dist) <= FASTNULL)
                    {
                        t = 0.0;
                    }
                    else if (Math.Abs(dx) <= FASTNULL && dy > 0.0)
                    {
                        t = 100.0;
                    }
                    else if (Math.Abs(dx) <= FASTNULL && dx <= 0.0)
                    {
                        t = 300.0;
                    }
                    else
                    {
                        // Atan alone covers -100 to 100 gon; the two corrections move the result
                        // into 0 to 400 by quadrant. Example: (-1, 1) gives -50, plus 400 is 350.
                        t = Math.Atan(dy / dx) * RHO400;

                        if (dx > 0.0 && dy < 0)
                            t += 400;

                        if (dx < 0.0)
                            t += 200;
                    }
                }
                catch
                {
                    t = 0.0;
                }
            }

            /// <summary>
            /// Brings a gon angle into [0, 400]; 400 itself stays 400. Example: -50 becomes 350 and
            /// 450 becomes 50.
            /// </summary>
            public double clcAngleNorm400(double angle)
            {
                while (angle > 400)
                    angle = angle - 400;
                while (angle < 0)
                    angle = angle + 400;
                return angle;
            }

            /// <summary>
            /// Finds the element of an outline nearest to ProfilePoint.lineStart. For it, the
            /// method records the signed gap (rProfileGapRadial), the station of the foot point
            /// along the outline (rProfileStation), a direction in gon (rProfileTangent) and the
            /// outline's total length. The first candidate is always accepted because bProfileCalc
            /// starts false; after that only a smaller absolute gap replaces it.
            /// </summary>
            public int clcProfileGetProfileData(List<pdtelement> station, ref pdtelement ProfilePoint)
            {
                int index;

                double dGapRadial = double.MaxValue;
                double dStation = double.MaxValue;
                double dStationCumu = 0.0;
                double dDrtn = 0.0;
                double nx = 0.0;
                double ny = 0.0;
                double nbet = 0.0;

                ProfilePoint.bProfileCalc = false;

                for (index = 0; index < station.Count; index++)
                {
                    double ndistal, ParamX, ndist, ParamL, ParamLNeu;
                    pdtelement stationData = station[index];
                    switch (stationData.type)
                    {
                        case ElementType.Arc:
                            ParamX = double.NaN;
                            ndist = double.NaN;
                            ParamL = double.NaN;
                            ParamLNeu = double.NaN;

                            ParamL = stationData.angleStart;
                            ParamLNeu = stationData.angleEnd;

                            // Unwraps the arc so that its end angle is not below its start.
                            // Example: 380 to 20 becomes 380 to 420.
                            if (ParamLNeu < ParamL)
                            {
                                ParamLNeu += 400.0;
                            }

                            // Arc length from the angle span in gon: span / RHO400 gives radians,
                            // times the radius.
                            dDrtn = clcAngleNorm400(ParamLNeu - ParamL) / RHO400 * stationData.radius;

                            clcBearingDistance(stationData.arcmidY, stationData.arcmidX,
                                                ProfilePoint.lineStartY, ProfilePoint.lineStartX,
                                                ref ParamX, ref ndist);

                            // The point's direction from the centre is unwrapped the same way, so
                            // a direction of 10 gon on an arc from 380 to 420 becomes 410 and
                            // counts as inside.
                            if (ParamX < ParamL)
                            {
                                ParamX += 400.0;
                            }

                            if (ParamX < ParamLNeu)
                            {
                                // nx is the arc length from the start to the foot point. ny =
                                // radius - distance, and the stored gap is its negative, so points
                                // outside the circle get a positive gap.
                                nx = clcAngleNorm400(ParamX - ParamL) / RHO400 * stationData.radius;
                                ny = stationData.radius - ndist;
                                if (Math.Abs(ny) < Math.Abs(dGapRadial) || !ProfilePoint.bProfileCalc)
                                {
                                    dGapRadial = -ny;
                                    dStation = dStationCumu + nx;
                                    ProfilePoint.bProfileCalc = true;
                                    nbet = ParamX;
                                }
                            }
                            dStationCumu += dDrtn;
                            break;
                        case ElementType.Line:
                            dDrtn = _hypot(stationData.lineStartX - stationData.lineEndX, stationData.lineStartY - stationData.lineEndY);
                            ndistal = 0.0;

                            // Splits the point into an along-line distance nx and a perpendicular
                            // offset ny relative to this line.
                            clcLinearTrans(stationData.lineStartY, stationData.lineStartX, stationData.lineEndY, stationData.lineEndX,
                                ProfilePoint.lineStartY, ProfilePoint.lineStartX, ref ny, ref nx, ref ndistal);

                            // The foot point counts as on the line within MATHNULL of either end.
                            // The recorded direction is the line's direction turned back by 100
                            // gon.
                            if (nx >= -MATHNULL && nx <= dDrtn + MATHNULL)
                            {
                                /* Lot innerhalb der Linie */
                                if (Math.Abs(dGapRadial) > Math.Abs(ny) || !ProfilePoint.bProfileCalc)
                                {
                                    dGapRadial = ny;
                                    dStation = dStationCumu + nx;
                                    ProfilePoint.bProfileCalc = true;
                                    clcBearingDistance(stationData.lineStartY, stationData.lineStartX, stationData.lineEndY, stationData.lineEndX, ref nbet);
                                    nbet = clcAngleNorm400(nbet - 100.0);
                                }
                            }
                            else if (nx < 0.0)
                            {
                                // Foot point before the line start: the gap is the distance to the
                                // start point, signed like the perpendicular offset. The direction
                                // runs from the start point to the point, turned by 200 gon for a
                                // negative sign.
                                double normiereGrad = 1.0;

                                if (ny < 0.0)
                                {
                                    normiereGrad = -1.0;
                                }

                                ny = _hypot(stationData.lineStartX - ProfilePoint.lineStartX, stationData.lineStartY - ProfilePoint.lineStartY) * normiereGrad;

                                if (Math.Abs(dGapRadial) > Math.Abs(ny) || !ProfilePoint.bProfileCalc)
                                {
                                    dGapRadial = ny;
                                    dStation = dStationCumu;
                                    ProfilePoint.bProfileCalc = true;
                                    clcBearingDistance(stationData.lineStartY, stationData.lineStartX, ProfilePoint.lineStartY, ProfilePoint.lineStartX, ref nbet);
                                    nbet = clcAngleNorm400(nbet + (normiereGrad > 0.0 ? 0.0 : 200.0));
                                }
                            }
                            else if (nx > dDrtn)
                            {
                                // Foot point past the line end: same rule as before the start,
                                // measured from the end point, with the station at the element's
                                // end.
                                double normiereGrad = 1.0;

                                if (ny < 0.0)
                                {
                                    normiereGrad = -1.0;
                                }

                                ny = _hypot(stationData.lineEndX - ProfilePoint.lineStartX, stationData.lineEndY - ProfilePoint.lineStartY) * normiereGrad;

                                if (Math.Abs(dGapRadial) > Math.Abs(ny) || !ProfilePoint.bProfileCalc)
                                {
                                    dGapRadial = ny;
                                    dStation = dStationCumu + dDrtn;
                                    ProfilePoint.bProfileCalc = true;
                                    clcBearingDistance(stationData.lineEndY, stationData.lineEndX, ProfilePoint.lineStartY, ProfilePoint.lineStartX, ref nbet);
                                    nbet = clcAngleNorm400(nbet + (normiereGrad > 0.0 ? 0.0 : 200.0));
                                }
                            }

                            dStationCumu = dStationCumu + dDrtn;
                            break;
                    }
                }
                // Results are written only when some element was found; otherwise the point keeps
                // the NaN results from initPdtElement.
                if (ProfilePoint.bProfileCalc)
                {
                    ProfilePoint.rProfileGapRadial = dGapRadial;
                    ProfilePoint.rProfileStation = dStation;
                    ProfilePoint.rProfileTangent = nbet;
                    ProfilePoint.rMaxProfileStation = dStationCumu;
                    // rRadEcc is 0, so the following adjustments change neither the gap nor the
                    // point.
                    ProfilePoint.rRadEcc = 0;

                    ProfilePoint.rProfileGapRadial += ProfilePoint.rRadEcc;

                    ProfilePoint.lineStartY += Math.Sin(ProfilePoint.rProfileTangent / RHO400) * ProfilePoint.rRadEcc;
                    ProfilePoint.lineStartX += Math.Cos(ProfilePoint.rProfileTangent / RHO400) * ProfilePoint.rRadEcc;
                }
                // Always returns 0; whether a nearest element was found is reported in
                // bProfileCalc.
                return 0;
            }

            public double _hypot(double x, double y)
            {
                // Length of the vector (x, y). Example: (3, 4) gives 5.
                return Math.Sqrt((x * x) + (y * y));
            }

            /// <summary>
            /// Makes two outlines split-compatible in place. The start of every element on one
            /// outline is projected onto the other. Projections that match a start already present
            /// on the other outline within 0.01 are dropped in pairs. At each remaining projected
            /// station the element of the other outline that contains it strictly inside is split
            /// in two. The goal is one element on each outline for each matching piece, which
            /// getVerzugsProfil checks by count.
            /// </summary>
            public void clcMergeProfiles(List<pdtelement> profil1, List<pdtelement> profil2)
            {
                List<pdtelement> p1AddProfil2Data = new List<pdtelement>();
                List<pdtelement> p2AddProfil1Data = new List<pdtelement>();

                int n = 0;
                double dTotalStation = 0.0;

                // Step one: for each element of profil1, record its start station on profil1
                // (rStation) and where its start point falls on profil2 (rProfileStation).
                for (n = 0; n < profil1.Count; n++)
                {
                    pdtelement ProfilePoint = initPdtElement();
                    double drtn = 0;


                    switch (profil1[n].type)
                    {
                        case ElementType.Arc:
                            // An arc's start point comes from its centre, radius and start angle,
                            // with the sine feeding y and the cosine feeding x.
                            ProfilePoint.lineStartY = profil1[n].arcmidY + (Math.Sin(profil1[n].angleStart / RHO400) * profil1[n].radius);
                            ProfilePoint.lineStartX = profil1[n].arcmidX + (Math.Cos(profil1[n].angleStart / RHO400) * profil1[n].radius);

                            clcProfileGetProfileData(profil2, ref ProfilePoint);
                            ProfilePoint.rStation = dTotalStation;

                            p1AddProfil2Data.Add(ProfilePoint);


                            double ls = profil1[n].angleStart;
                            double le = profil1[n].angleEnd;

                            if (le < ls)
                            {
                                le = le + 400.0;
                            }

                            drtn = clcAngleNorm400(le - ls) / RHO400 * profil1[n].radius;
                            break;
                        case ElementType.Line:
                            ProfilePoint.lineStartX = profil1[n].lineStartX;
                            ProfilePoint.lineStartY = profil1[n].lineStartY;

                            clcProfileGetProfileData(profil2, ref ProfilePoint);
                            ProfilePoint.rStation = dTotalStation;

                            p1AddProfil2Data.Add(ProfilePoint);
                            drtn = _hypot(profil1[n].lineStartX - profil1[n].lineEndX, profil1[n].lineStartY - profil1[n].lineEndY);

                            break;
                        case ElementType.Point:
                            break;
                    }
                    dTotalStation += drtn;
                }

                // Step two: the same in the other direction, profil2 element starts projected onto
                // profil1.
                dTotalStation = 0.0;

                for (n = 0; n < profil2.Count; n++)
                {
                    pdtelement ProfilePoint = initPdtElement();
                    double drtn = 0;

                    switch (profil2[n].type)
                    {
                        case ElementType.Arc:

                            ProfilePoint.lineStartY = profil2[n].arcmidY + (Math.Sin(profil2[n].angleStart / RHO400) * profil2[n].radius);
                            ProfilePoint.lineStartX = profil2[n].arcmidX + (Math.Cos(profil2[n].angleStart / RHO400) * profil2[n].radius);

                            clcProfileGetProfileData(profil1, ref ProfilePoint);
                            ProfilePoint.rStation = dTotalStation;

                            p2AddProfil1Data.Add(ProfilePoint);

                            double ls = profil2[n].angleStart;
                            double le = profil2[n].angleEnd;

                            if (le < ls)
                            {
                                le = le + 400.0;
                            }

                            drtn = clcAngleNorm400(le - ls) / RHO400 * profil2[n].radius;
                            break;
                        case ElementType.Line:
                            ProfilePoint.lineStartY = profil2[n].lineStartY;
                            ProfilePoint.lineStartX = profil2[n].lineStartX;

                            clcProfileGetProfileData(profil1, ref ProfilePoint);
                            ProfilePoint.rStation = dTotalStation;

                            p2AddProfil1Data.Add(ProfilePoint);
                            drtn = _hypot(profil2[n].lineStartX - profil2[n].lineEndX, profil2[n].lineStartY - profil2[n].lineEndY);
                            break;
                        case ElementType.Point:
                            break;
                    }
                    dTotalStation += drtn;
                }

                // Step three: when a profil2 start matches the projection of a profil1 start
                // within 0.01, or the other way round, both entries are removed, since neither
                // outline needs a new break there. n is stepped back so the entry moved into slot
                // n is not skipped.
                for (n = 0; n < p2AddProfil1Data.Count; n++)
                {
                    int n2 = 0;

                    for (n2 = 0; n2 < p1AddProfil2Data.Count; n2++)
                    {
                        if (Math.Abs(
                            p2AddProfil1Data[n].rStation - p1AddProfil2Data[n2].rProfileStation
                            ) < 0.01
                            ||
                            Math.Abs(
                            p2AddProfil1Data[n].rProfileStation - p1AddProfil2Data[n2].rStation
                            ) < 0.01)
                        {
                            p2AddProfil1Data.RemoveAt(n);
                            p1AddProfil2Data.RemoveAt(n2);
                            n--;
                            break;
                        }
                    }
                }

                // Step four: each remaining profil1 start is turned into a break on profil2. The
                // station is located by walking profil2 from its start, since earlier splits
                // change the list.
                for (n = 0; n < p1AddProfil2Data.Count; n++)
                {
                    double station = p1AddProfil2Data[n].rProfileStation;

                    dTotalStation = 0.0;

                    double nForLoop = 0;
                    int n2;
                    bool break2 = false;
                    for (n2 = 0; n2 < profil2.Count; n2++)
                    {
                        nForLoop = 0.0;

                        switch (profil2[n2].type)
                        {
                            case ElementType.Arc:

                                double lsUER = profil2[n2].angleStart;
                                double leUER = profil2[n2].angleEnd;

                                if (leUER < lsUER)
                                {
                                    leUER = leUER + 400.0;
                                }

                                nForLoop = clcAngleNorm400(leUER - lsUER) / RHO400 * profil2[n2].radius;

                                // Only a station strictly inside an element splits it; a station
                                // on an element boundary needs no split.
                                if (dTotalStation < station && dTotalStation + nForLoop > station)
                                {
                                    // The split angle in gon from the arc length. Example: radius
                                    // 5 and 1.0 into the arc give 1.0 / 5 × RHO400 ≈ 12.73 gon.
                                    double nAngle = (station - dTotalStation) / profil2[n2].radius * RHO400;

                                    pdtelement nST1NeuesElement = profil2[n2];
                                    nST1NeuesElement.angleEnd = nST1NeuesElement.angleStart + nAngle;

                                    pdtelement nST1Repl = profil2[n2];
                                    // The first piece is inserted before the shortened remainder
                                    // only when the cut angle actually differs from the original
                                    // angles by FASTNULL or more.
                                    if (!(Math.Abs(nST1Repl.angleStart - nST1NeuesElement.angleStart) < FASTNULL) ||
                                        !(Math.Abs(nST1Repl.angleEnd - nST1NeuesElement.angleEnd) < FASTNULL))
                                    {
                                        nST1Repl.angleStart = nST1NeuesElement.angleEnd;
                                        profil2[n2] = nST1Repl;

                                        //insert the new arrayvariable
                                        profil2.Insert(n2, nST1NeuesElement);
                                        break2 = true;
                                    }
                                }
                                break;
                            case ElementType.Line:
                                nForLoop = _hypot(profil2[n2].lineStartX - profil2[n2].lineEndX, profil2[n2].lineStartY - profil2[n2].lineEndY);

                                if (dTotalStation < station && dTotalStation + nForLoop > station)
                                {
                                    pdtelement nST1NeuesElement = profil2[n2];
                                    double nMoveValue = station - dTotalStation;

                                    // The split point lies nMoveValue along the line. Example:
                                    // line from (0, 0) to (0, 10) split at 4 gives (0, 4); the
                                    // first piece ends there and the remainder starts there.
                                    double nStationY = nST1NeuesElement.lineStartY + (profil2[n2].lineEndY - profil2[n2].lineStartY) / nForLoop * nMoveValue;
                                    double nStationX = nST1NeuesElement.lineStartX + (profil2[n2].lineEndX - profil2[n2].lineStartX) / nForLoop * nMoveValue;

                                    pdtelement nST1Repl = profil2[n2];
                                    nST1Repl.lineStartY = nStationY;
                                    nST1Repl.lineStartX = nStationX;

                                    profil2[n2] = nST1Repl;


                                    nST1NeuesElement.lineEndY = nStationY;
                                    nST1NeuesElement.lineEndX = nStationX;

                                    //insert the new arrayvariable
                                    profil2.Insert(n2, nST1NeuesElement);

                                    break2 = true;
                                }
                                break;
                            case ElementType.Point:
                                break;
                        }

                        if (break2)
                        {
                            break;
                        }

                        dTotalStation += nForLoop;
                    }
                }

                // Step five: the same splitting applied to profil1 at the remaining projections of
                // profil2 starts.
                for (n = 0; n < p2AddProfil1Data.Count; n++)
                {
                    double station = p2AddProfil1Data[n].rProfileStation;

                    dTotalStation = 0.0;

                    double nForLoop = 0;
                    int n2;
                    bool break2 = false;
                    for (n2 = 0; n2 < profil1.Count; n2++)
                    {
                        nForLoop = 0.0;

                        switch (profil1[n2].type)
                        {
                            case ElementType.Arc:

                                double lsUER = profil1[n2].angleStart;
                                double leUER = profil1[n2].angleEnd;

                                if (leUER < lsUER)
                                {
                                    leUER = leUER + 400.0;
                                }

                                nForLoop = clcAngleNorm400(leUER - lsUER) / RHO400 * profil1[n2].radius;

                                if (dTotalStation < station && dTotalStation + nForLoop > station)
                                {
                                    double nAngle = (station - dTotalStation) / profil1[n2].radius * RHO400;

                                    pdtelement nST1NeuesElement = profil1[n2];
                                    nST1NeuesElement.angleEnd = nST1NeuesElement.angleStart + nAngle;

                                    pdtelement nST1Repl = profil1[n2];
                                    if (!(Math.Abs(nST1Repl.angleStart - nST1NeuesElement.angleStart) < FASTNULL) ||
                                        !(Math.Abs(nST1Repl.angleEnd - nST1NeuesElement.angleEnd) < FASTNULL))
                                    {
                                        nST1Repl.angleStart = nST1NeuesElement.angleEnd;
                                        profil1[n2] = nST1Repl;

                                        //insert the new arrayvariable
                                        profil1.Insert(n2, nST1NeuesElement);
                                        break2 = true;
                                    }
                                }
                                break;
                            case ElementType.Line:
                                nForLoop = _hypot(profil1[n2].lineStartX - profil1[n2].lineEndX, profil1[n2].lineStartY - profil1[n2].lineEndY);

                                if (dTotalStation < station && dTotalStation + nForLoop > station)
                                {
                                    pdtelement nST1NeuesElement = profil1[n2];
                                    double nMoveValue = station - dTotalStation;

                                    double nStationY = nST1NeuesElement.lineStartY + (profil1[n2].lineEndY - profil1[n2].lineStartY) / nForLoop * nMoveValue;
                                    double nStationX = nST1NeuesElement.lineStartX + (profil1[n2].lineEndX - profil1[n2].lineStartX) / nForLoop * nMoveValue;

                                    pdtelement nST1Repl = profil1[n2];
                                    nST1Repl.lineStartY = nStationY;
                                    nST1Repl.lineStartX = nStationX;

                                    profil1[n2] = nST1Repl;


                                    nST1NeuesElement.lineEndY = nStationY;
                                    nST1NeuesElement.lineEndX = nStationX;

                                    //insert the new arrayvariable
                                    profil1.Insert(n2, nST1NeuesElement);

                                    break2 = true;
                                }
                                break;
                            case ElementType.Point:
                                break;
                        }

                        if (break2)
                        {
                            break;
                        }

                        dTotalStation += nForLoop;
                    }
                }
            }

            /// <summary>
            /// Angle in gon from winkel1 forward to winkel2. Example: 380 to 20 gives 20 + 400 -
            /// 380 = 40.
            /// </summary>
            public double clcAngleDiff(double winkel1, double winkel2)
            {
                if (winkel2 < winkel1)
                    winkel2 += 400;

                return winkel2 - winkel1;
            }

            #region "newProfile methode and helper"
            /// <summary>
            /// Interpolates two element lists of equal pairing to Station. Lines are interpolated
            /// point by point. Arcs are rebuilt through interpolated start, middle and end points
            /// with kd3p. A line paired with an arc becomes an arc through the blended points, or a
            /// line when no circle fits or the arc is nearly flat.
            /// </summary>
            public List<pdtelement> clcProfileCalculateProfile(List<pdtelement> PrevStation,
                                            List<pdtelement> NextStation,
                                            double StationPrev, double StationNext, double Station)
            {
                int n = 0;
                double nPrevStationFact;
                List<pdtelement> retList = new List<pdtelement>();

                // f = (Station - StationPrev) / (StationNext - StationPrev), or 0 when both
                // stations coincide within MATHNULL. Example: 100 and 120 at 105 give 0.25.
                if (Math.Abs(StationNext - StationPrev) > MATHNULL)
                {
                    nPrevStationFact = (Station - StationPrev) / (StationNext - StationPrev);
                }
                else
                {
                    nPrevStationFact = 0.0;
                }


                // Runs over NextStation, so PrevStation needs at least as many elements.
                for (n = 0; n < NextStation.Count; n++)
                {
                    pdtelement p1;
                    pdtelement p2;
                    pdtelement neu = initPdtElement();


                    p1 = PrevStation[n];
                    p2 = NextStation[n];
                    neu.type = p1.type;

                    switch (p1.type)
                    {
                        case ElementType.Arc:
                            /* P2 ist LINIE im Arc aus P1 */
                            if (p2.type == ElementType.Line)
                            {
                                // Arc paired with a line: start, end and middle of the arc each
                                // move toward the matching point of the line by the factor.
                                double startY1 = p1.arcmidY + Math.Sin(p1.angleStart / RHO400) * p1.radius;
                                double startX1 = p1.arcmidX + Math.Cos(p1.angleStart / RHO400) * p1.radius;
                                double endY1 = p1.arcmidY + Math.Sin(p1.angleEnd / RHO400) * p1.radius;
                                double endX1 = p1.arcmidX + Math.Cos(p1.angleEnd / RHO400) * p1.radius;
                                double midAngle1 = p1.angleStart + clcAngleDiff(p1.angleStart, p1.angleEnd) / 2.0;
                                double midY1 = p1.arcmidY + Math.Sin(midAngle1 / RHO400) * p1.radius;
                                double midX1 = p1.arcmidX + Math.Cos(midAngle1 / RHO400) * p1.radius;
                                double midY2 = (p2.lineStartY + p2.lineEndY) / 2.0;
                                double midX2 = (p2.lineStartX + p2.lineEndX) / 2.0;

                                double startY = startY1 + (p2.lineStartY - startY1) * nPrevStationFact;
                                double startX = startX1 + (p2.lineStartX - startX1) * nPrevStationFact;
                                double endY = endY1 + (p2.lineEndY - endY1) * nPrevStationFact;
                                double endX = endX1 + (p2.lineEndX - endX1) * nPrevStationFact;
                                double midY = midY1 + (midY2 - midY1) * nPrevStationFact;
                                double midX = midX1 + (midX2 - midX1) * nPrevStationFact;

                                double radius = double.NaN;
                                double arcY = double.NaN;
                                double arcX = double.NaN;

                                // When kd3p finds no circle, for example for three collinear
                                // points, the result becomes a line between the blended end
                                // points.
                                if (!kd3p(startY, startX, midY, midX, endY, endX, ref arcY, ref arcX, ref radius))
                                {
                                    neu.type = ElementType.Line;
                                    neu.lineStartY = startY;
                                    neu.lineStartX = startX;
                                    neu.lineEndY = endY;
                                    neu.lineEndX = endX;
                                }
                                else
                                {
                                    neu.type = ElementType.Arc;
                                    neu.arcmidY = arcY;
                                    neu.arcmidX = arcX;
                                    neu.radius = radius;
                                    neu.angleStart = clcAngleNorm400(Math.Atan2(startY - neu.arcmidY, startX - neu.arcmidX) * RHO400);
                                    neu.angleEnd = clcAngleNorm400(Math.Atan2(endY - neu.arcmidY, endX - neu.arcmidX) * RHO400);

                                    /* Pfeilhöhe zu klein: als Linie behandeln */
                                    double angleDiff = clcAngleDiff(neu.angleStart, neu.angleEnd);
                                    // Sagitta test: (1 - cos(Δ/2)) · r is the height of the arc
                                    // over its chord. Below 0.001 the arc is replaced by its
                                    // chord. Example: r 100 and Δ 1 gon give about 0.0031, so it
                                    // stays an arc.
                                    if (Math.Abs((1.0 - Math.Cos(angleDiff / RHO400 / 2.0)) * neu.radius) < 0.001)
                                    {
                                        neu.type = ElementType.Line;
                                        neu.lineStartY = startY;
                                        neu.lineStartX = startX;
                                        neu.lineEndY = endY;
                                        neu.lineEndX = endX;
                                    }
                                }
                            }
                            else if (p2.type == ElementType.Arc)
                            {
                                // Two arcs: start, end and middle points are blended separately
                                // and a circle is fitted through them.
                                double y1 = p1.arcmidY + Math.Sin(p1.angleStart / RHO400) * p1.radius;
                                double x1 = p1.arcmidX + Math.Cos(p1.angleStart / RHO400) * p1.radius;
                                double y2 = p2.arcmidY + Math.Sin(p2.angleStart / RHO400) * p2.radius;
                                double x2 = p2.arcmidX + Math.Cos(p2.angleStart / RHO400) * p2.radius;
                                double startY = y1 + (y2 - y1) * nPrevStationFact;
                                double startX = x1 + (x2 - x1) * nPrevStationFact;

                                y1 = p1.arcmidY + Math.Sin(p1.angleEnd / RHO400) * p1.radius;
                                x1 = p1.arcmidX + Math.Cos(p1.angleEnd / RHO400) * p1.radius;
                                y2 = p2.arcmidY + Math.Sin(p2.angleEnd / RHO400) * p2.radius;
                                x2 = p2.arcmidX + Math.Cos(p2.angleEnd / RHO400) * p2.radius;
                                double endY = y1 + (y2 - y1) * nPrevStationFact;
                                double endX = x1 + (x2 - x1) * nPrevStationFact;

                                double midAngle;
                                // The middle angle of an arc that passes 0 gon is taken after
                                // adding 400 to the start side. Example: 380 to 20 gives a middle
                                // of 400, the same direction as 0.
                                if (p1.angleStart > p1.angleEnd)
                                {
                                    midAngle = (p1.angleStart + 400.0 + p1.angleEnd) / 2.0;
                                }
                                else
                                {
                                    midAngle = (p1.angleStart + p1.angleEnd) / 2.0;
                                }
                                y1 = p1.arcmidY + Math.Sin(midAngle / RHO400) * p1.radius;
                                x1 = p1.arcmidX + Math.Cos(midAngle / RHO400) * p1.radius;

                                if (p2.angleStart > p2.angleEnd)
                                {
                                    midAngle = (p2.angleStart + 400.0 + p2.angleEnd) / 2.0;
                                }
                                else
                                {
                                    midAngle = (p2.angleStart + p2.angleEnd) / 2.0;
                                }
                                y2 = p2.arcmidY + Math.Sin(midAngle / RHO400) * p2.radius;
                                x2 = p2.arcmidX + Math.Cos(midAngle / RHO400) * p2.radius;
                                double midY = y1 + (y2 - y1) * nPrevStationFact;
                                double midX = x1 + (x2 - x1) * nPrevStationFact;

                                double radius = double.NaN;
                                double arcY = double.NaN;
                                double arcX = double.NaN;

                                // When no circle fits here, the element keeps type Arc with the
                                // NaN geometry from initPdtElement.
                                if (kd3p(startY, startX, endY, endX, midY, midX, ref arcY, ref arcX, ref radius))
                                {
                                    neu.arcmidY = arcY;
                                    neu.arcmidX = arcX;
                                    neu.radius = radius;
                                    neu.angleStart = clcAngleNorm400(Math.Atan2(startY - neu.arcmidY, startX - neu.arcmidX) * RHO400);
                                    neu.angleEnd = clcAngleNorm400(Math.Atan2(endY - neu.arcmidY, endX - neu.arcmidX) * RHO400);
                                }
                            }
                            break;
                        case ElementType.Line:
                            if (p2.type == ElementType.Line)
                            {
                                // Two lines: each end point moves from the first outline toward
                                // the second by the factor.
                                neu.lineStartY = p1.lineStartY + (p2.lineStartY - p1.lineStartY) * nPrevStationFact;
                                neu.lineStartX = p1.lineStartX + (p2.lineStartX - p1.lineStartX) * nPrevStationFact;
                                neu.lineEndY = p1.lineEndY + (p2.lineEndY - p1.lineEndY) * nPrevStationFact;
                                neu.lineEndX = p1.lineEndX + (p2.lineEndX - p1.lineEndX) * nPrevStationFact;
                            }
                            else if (p2.type == ElementType.Arc)
                            {
                                // Line paired with an arc: the mirror of the arc-and-line case,
                                // blending from the line's points toward the arc's points.
                                double startY2 = p2.arcmidY + Math.Sin(p2.angleStart / RHO400) * p2.radius;
                                double startX2 = p2.arcmidX + Math.Cos(p2.angleStart / RHO400) * p2.radius;
                                double endY2 = p2.arcmidY + Math.Sin(p2.angleEnd / RHO400) * p2.radius;
                                double endX2 = p2.arcmidX + Math.Cos(p2.angleEnd / RHO400) * p2.radius;
                                double midAngle2 = p2.angleStart + clcAngleDiff(p2.angleStart, p2.angleEnd) / 2.0;
                                double midY2 = p2.arcmidY + Math.Sin(midAngle2 / RHO400) * p2.radius;
                                double midX2 = p2.arcmidX + Math.Cos(midAngle2 / RHO400) * p2.radius;
                                double midY1 = (p1.lineStartY + p1.lineEndY) / 2.0;
                                double midX1 = (p1.lineStartX + p1.lineEndX) / 2.0;

                                double startY = p1.lineStartY + (startY2 - p1.lineStartY) * nPrevStationFact;
                                double startX = p1.lineStartX + (startX2 - p1.lineStartX) * nPrevStationFact;
                                double endY = p1.lineEndY + (endY2 - p1.lineEndY) * nPrevStationFact;
                                double endX = p1.lineEndX + (endX2 - p1.lineEndX) * nPrevStationFact;
                                double midY = midY1 + (midY2 - midY1) * nPrevStationFact;
                                double midX = midX1 + (midX2 - midX1) * nPrevStationFact;

                                double radius = double.NaN;
                                double arcY = double.NaN;
                                double arcX = double.NaN;

                                if (!kd3p(startY, startX, midY, midX, endY, endX, ref arcY, ref arcX, ref radius))
                                {
                                    neu.type = ElementType.Line;
                                    neu.lineStartY = startY;
                                    neu.lineStartX = startX;
                                    neu.lineEndY = endY;
                                    neu.lineEndX = endX;
                                }
                                else
                                {
                                    neu.type = ElementType.Arc;
                                    neu.arcmidY = arcY;
                                    neu.arcmidX = arcX;
                                    neu.radius = radius;
                                    neu.angleStart = clcAngleNorm400(Math.Atan2(startY - neu.arcmidY, startX - neu.arcmidX) * RHO400);
                                    neu.angleEnd = clcAngleNorm400(Math.Atan2(endY - neu.arcmidY, endX - neu.arcmidX) * RHO400);

                                    /* Pfeilhöhe zu klein: als Linie behandeln */
                                    double angleDiff = clcAngleDiff(neu.angleStart, neu.angleEnd);
                                    if (Math.Abs((1.0 - Math.Cos(angleDiff / RHO400 / 2.0)) * neu.radius) < 0.001)
                                    {
                                        neu.type = ElementType.Line;
                                        neu.lineStartY = startY;
                                        neu.lineStartX = startX;
                                        neu.lineEndY = endY;
                                        neu.lineEndX = endX;
                                    }
                                }
                            }
                            break;
                    }
                    retList.Add(neu);
                }
                return retList;
            }

            /// <summary>
            /// bestimmt den Kreis durch drei Punkte.
            /// </summary>
            public bool kd3p(double y1, double x1,
                            double y2, double x2,
                            double y3, double x3,
                           ref double ym, ref double xm, ref double radius)
            {
                // Fits the circle through three points by solving c - 2·ym·y - 2·xm·x = -(y² + x²)
                // for c, ym and xm, one row per point, in a 3×4 row-major matrix.
                double[] y = new double[3];
                double[] x = new double[3];
                double[] cc = new double[12];

                int i;
                int i1;

                y[0] = y1;
                y[1] = y2;
                y[2] = y3;
                x[0] = x1;
                x[1] = x2;
                x[2] = x3;

                for (i = 0; i < 3; i++)
                {
                    // Any NaN coordinate gives false before solving.
                    if (double.IsNaN(y[i]) || double.IsNaN(x[i]))
                        return false;
                }

                for (i = 0; i < 3; i++)
                {
                    i1 = i * 4;
                    cc[i1 + 0] = 1.0;
                    cc[i1 + 1] = -2.0 * y[i];
                    cc[i1 + 2] = -2.0 * x[i];
                    cc[i1 + 3] = -y[i] * y[i] - x[i] * x[i];
                }

                GLSL(3, 4, ref cc);

                // After the elimination the diagonal entries at indices 0, 5 and 10 must be
                // exactly 1. They are not when a pivot stayed 0, which happens for collinear or
                // repeated points.
                for (i = 0; i < 12; i += 5)
                {
                    if (cc[i] != 1.0)
                        return false;
                }

                // The solution column gives ym, xm and c, and r = √(ym² + xm² - c). Example: (0,
                // 1), (1, 0) and (0, -1) give centre (0, 0), c = -1 and radius 1.
                ym = cc[7];
                xm = cc[11];
                radius = Math.Sqrt(ym * ym + xm * xm - cc[3]);
                return true;
            }

            #endregion
            /// <summary>
            /// Gauss-Jordan elimination on a row-major nz × ns matrix in place. Each column is
            /// normalised by its pivot and cleared from every other row, so a solvable system ends
            /// with the identity on the left and the solution in the last column.
            /// </summary>
            public void GLSL(int nz, int ns, ref double[] m)
            {
                int naa;
                int i;
                double mm;
                /*m[nz][ns]*/
                for (i = 0; i < ns - 1; i++)
                {
                    int n;
                    mm = m[i * ns + i];
                    // A zero pivot is repaired by adding the first later row with a nonzero entry
                    // in that column. If none exists the row is not normalised, which kd3p
                    // detects.
                    if (mm == 0)
                    {
                        for (naa = i + 1; naa < nz; naa++)
                        {
                            if (m[naa * ns + i] != 0.0)
                            {
                                for (n = 0; n < ns; n++)
                                {
                                    m[i * ns + n] += m[naa * ns + n];
                                }
                                mm = m[i * ns + i];
                                break;
                            }
                        }
                    }

                    if (mm != 0.0)
                    {
                        for (n = 0; n < ns; n++)
                        {
                            m[i * ns + n] = m[i * ns + n] / mm;
                        }
                    }

                    for (naa = 0; naa < nz; naa++)
                    {
                        if (naa != i)
                        {
                            mm = m[naa * ns + i];
                            for (n = 0; n < ns; n++)
                            {
                                m[naa * ns + n] -= mm * m[i * ns + n];
                            }
                        }
                    }
                }
            }
            #endregion

            #region berechnung von Regelprofil *.PDT

            /// <summary>
            /// write a *.pdt file. it's used to merge profiles.
            /// it's not originally designed to be part of the operative system.
            /// </summary>
            public void writeProfil(List<pdtelement> pdt, string file)
            {
                // The culture created from an empty name is the invariant culture, so numbers are
                // written with a decimal point whatever the system settings.
                CultureInfo ci = new CultureInfo("", false);

                List<string> toFile = new List<string>();

                // Header: the quoted file name without extension, then the element count.
                // LeseRegelProfil(string) skips this line.
                toFile.Add("\"" + Path.ChangeExtension(Path.GetFileName(file), "").TrimEnd(new char[] { '.' }) + "\"," + pdt.Count.ToString());

                for (int i = 0; i < pdt.Count; i++)
                {
                    switch (pdt[i].type)
                    {
                        case ElementType.Line:
                            // A line is written with radius 0 followed by its start and end
                            // points, the layout the reader recognises as a line.
                            toFile.Add(string.Format(ci, "{0,10:F4},{1,10:F4},{2,10:F4},{3,10:F4},{4,10:F4}", new object[]{
                                0.0,
                                 pdt[i].lineStartY,
                                 pdt[i].lineStartX,
                                 pdt[i].lineEndY,
                                 pdt[i].lineEndX}));
                            break;
                        case ElementType.Arc:
                            // An arc is written as radius, start and end angle in gon, and centre,
                            // which the reader converts back to radians.
                            toFile.Add(string.Format(ci, "{0,10:F4},{1,10:F4},{2,10:F4},{3,10:F4},{4,10:F4}", new object[]{
                                pdt[i].radius,
                                pdt[i].angleStart,
                                 pdt[i].angleEnd,
                                 pdt[i].arcmidY,
                                 pdt[i].arcmidX}));
                            break;
                    }
                }
                // Terminator row with 999 in the first field, where the reader stops.
                toFile.Add(" +999.0000,   +0.0000,   +0.0000,   +0.0000,   +0.0000");

                // StreamWriter with only a path overwrites any existing file and writes UTF-8.
                StreamWriter sw = new StreamWriter(file);
                try
                {
                    foreach (string s in toFile)
                    {
                        sw.WriteLine(s);
                    }
                }
                finally
                {
                    sw.Close();
                }
            }
            #endregion berechnung von Regelprofil *.PDT

            #region "sub class"
            /// <summary>
            /// One regular profile as an ordered list of lines, arcs and numbered points.
            /// Abwicklung is measured along the elements in list order, and points add no length.
            /// BerechnePunkt and DoUmformung convert between abwicklung plus overprofile and
            /// profile coordinates, and the ray form of BerechnePunkt intersects the outline from
            /// the shared offsets.
            /// </summary>
            public class CRegelprofil
            {
                #region "variables"
                private List<CElementProfil> element = new List<CElementProfil>();
                #endregion

                #region "properties"
                public List<CElementProfil> Element
                {
                    get { return this.element; }
                    // The setter replaces the list reference; the old list is not copied.
                    set { this.element = value; }
                }
                #endregion

                public CRegelprofil()
                {
                }

                #region "methodes"
                /// <summary>
                /// Appends the given elements by reference; an empty list gives UNDEFINED.
                /// </summary>
                public RETURNCODE LeseRegelProfil(List<CElementProfil> elementList)
                {
                    int iret = -1;
                    foreach (CElementProfil item in elementList)
                    {
                        this.element.Add(item);
                        iret = 1;
                    }

                    if (iret > 0)
                    {
                        return RETURNCODE.OK;
                    }
                    return RETURNCODE.UNDEFINED;
                }

                /// <summary>
                /// Rotates (y, x) about a centre by drehwinkel. With the zero centre every call
                /// here uses: yn = y·cos w + x·sin w and xn = x·cos w - y·sin w. Example: w = π/2
                /// turns (1, 0) into (0, -1). y and x are passed by value, so callers can pass the
                /// same variables as yn and xn to rotate in place.
                /// </summary>
                public static void rotationpunkt(double yzentrum, double xzentrum, double drehwinkel, double y, double x,
                    ref double yn, ref double xn)
                {
                    yn = (y - yzentrum) * Math.Cos(-1.0 * drehwinkel) - ((x - xzentrum) * Math.Sin(-1.0 * drehwinkel) - yzentrum);
                    xn = (y - yzentrum) * Math.Sin(-1.0 * drehwinkel) + ((x - xzentrum) * Math.Cos(-1.0 * drehwinkel) + xzentrum);

                }

                /// <summary>
                /// Brings a radian angle into [0, 2π]. Example: -π/2 becomes 3π/2.
                /// </summary>
                public static double winkelNorm(double winkel)
                {
                    while (winkel > 2.0 * Math.PI)
                    {
                        winkel -= 2.0 * Math.PI;
                    }
                    while (winkel < 0)
                    {
                        winkel += 2.0 * Math.PI;
                    }
                    return winkel;
                }

                /// <summary>
                /// Rotates the given elements about the origin by drehwinkel and appends them; the
                /// caller's element objects are changed, not copies.
                /// </summary>
                public RETURNCODE LeseRegelProfil(List<CElementProfil> elementList, double drehwinkel, double offsetHorizontal, double offsetVertikal)
                {
                    int iret = -1;
                    double dyzent = 0.0;
                    double dxzent = 0.0;

                    foreach (CElementProfil item in elementList)
                    {
                        switch (item.art)
                        {
                            // art: 0=Gerade, 1=Kreis, 99=Profilpunkt
                            case GERADE:
                                rotationpunkt(dyzent, dxzent, drehwinkel, item.p1.dEast,
                                    item.p1.dNorth, ref item.p1.dEast, ref item.p1.dNorth);
                                rotationpunkt(dyzent, dxzent, drehwinkel, item.p2.dEast,
                                    item.p2.dNorth, ref item.p2.dEast, ref item.p2.dNorth);
                                break;
                            case KREIS:
                                rotationpunkt(dyzent, dxzent, drehwinkel, item.pM.dEast,
                                    item.pM.dNorth, ref item.pM.dEast, ref item.pM.dNorth);

                                // For an arc, a point on the circle at dTStart is rotated with the
                                // centre, and dTStart becomes the new direction from the centre to
                                // that point. dTEnd is treated the same way.
                                double dyANG = item.pM.dEast + Math.Sin(item.dTStart) * item.dRadius;
                                double dxANG = item.pM.dNorth + Math.Cos(item.dTStart) * item.dRadius;

                                rotationpunkt(dyzent, dxzent, drehwinkel, dyANG, dxANG, ref dyANG, ref dxANG);
                                item.dTStart = winkelNorm(Math.Atan2(dyANG - item.pM.dEast, dxANG - item.pM.dNorth));

                                dyANG = item.pM.dEast + Math.Sin(item.dTEnd) * item.dRadius;
                                dxANG = item.pM.dNorth + Math.Cos(item.dTEnd) * item.dRadius;

                                rotationpunkt(dyzent, dxzent, drehwinkel, dyANG, dxANG, ref dyANG, ref dxANG);
                                item.dTEnd = winkelNorm(Math.Atan2(dyANG - item.pM.dEast, dxANG - item.pM.dNorth));
                                break;
                        }

                        this.element.Add(item);
                        iret = 1;
                    }

                    if (iret > 0)
                    {
                        return RETURNCODE.OK;
                    }
                    return RETURNCODE.UNDEFINED;
                }

                /// <summary>
                /// Reads a .pdt profile: a header line that is skipped, then rows of five numbers
                /// up to a row whose first number is 999. A row is a line when the first field is
                /// 0, a numbered point when both angle fields are 0, and an arc otherwise. Elements
                /// are appended to any already loaded.
                /// </summary>
                public RETURNCODE LeseRegelProfil(string datei)
                {

                    if (!File.Exists(datei))
                    {
                        return RETURNCODE.FILE_NOT_FOUND;
                    }


                    StreamReader sr = new StreamReader(datei);

                    try
                    {

                        if (sr.Peek() > -1)
                        {
                            //ignore the portein from the file it contains the filename for wich
                            //this profile is made
                            sr.ReadLine();
                        }

                        while (sr.Peek() > -1)
                        {
                            //var containing the readline
                            string line;
                            line = sr.ReadLine();
                            line = CCommon.delMoreLZ(line.Trim()); //Leerzeichen löschen
                            //seperated with commas
                            string[] data = line.Split(new char[] { ',' });
                            // A row with a field count other than five ends the read with
                            // LINE_MISSMATCH; elements added before it stay in the list.
                            if (data.Length == 5)
                            {
                                CElementProfil item = new CElementProfil();

                                try
                                {
                                    item.dRadius = System.Convert.ToDouble(CCommon.ConvToDecSep(data[0]));
                                    item.dRiwiStart = System.Convert.ToDouble(CCommon.ConvToDecSep(data[1]));
                                    item.dRiwiEnde = System.Convert.ToDouble(CCommon.ConvToDecSep(data[2]));
                                    item.pM.dEast = System.Convert.ToDouble(CCommon.ConvToDecSep(data[3]));
                                    item.pM.dNorth = System.Convert.ToDouble(CCommon.ConvToDecSep(data[4]));
                                }
                                catch
                                {
                                    return RETURNCODE.ELEMENT_MISSMATCH;
                                }

                                // The checks run in this order, so a first field of 999 ends the
                                // read before the line and point tests are made.
                                if (CCommon.isNull(item.dRadius - 999))
                                {
                                    break;
                                }
                                else if (CCommon.isNull(item.dRadius))
                                {
                                    // Line layout: fields 2 and 3 are the start point and fields 4
                                    // and 5 the end point, each as y then x.
                                    item.art = GERADE;     //Gerade
                                    item.p1.dEast = item.dRiwiStart;
                                    item.p1.dNorth = item.dRiwiEnde;
                                    item.p1.dHeight = double.NaN;
                                    item.p2.dEast = item.pM.dEast;
                                    item.p2.dNorth = item.pM.dNorth;
                                    item.p2.dHeight = double.NaN;

                                    item.dRadius = 0.0;
                                    item.dRiwiStart = 0.0;
                                    item.dRiwiEnde = 0.0;
                                    item.pM.dEast = 0.0;
                                    item.pM.dNorth = 0.0;
                                    item.p.dEast = 0.0;
                                    item.p.dNorth = 0.0;
                                    item.p.dHeight = 0.0;
                                    item.nr = 0;
                                }
                                else if (CCommon.isNull(item.dRiwiStart) && CCommon.isNull(item.dRiwiEnde))
                                {
                                    // Point layout: the first field is the point number and the
                                    // last two its y and x.
                                    item.art = PROFILPUNKT;     //Profilpunkt
                                    item.nr = (long)item.dRadius;
                                    item.p.dEast = item.pM.dEast;
                                    item.p.dNorth = item.pM.dNorth;
                                    item.p.dHeight = double.NaN;

                                    item.dRadius = 0.0;
                                    item.dRiwiStart = 0.0;
                                    item.dRiwiEnde = 0.0;
                                    item.pM.dEast = 0.0;
                                    item.pM.dNorth = 0.0;
                                    item.p1.dEast = 0.0;
                                    item.p1.dNorth = 0.0;
                                    item.p2.dEast = 0.0;
                                    item.p2.dNorth = 0.0;
                                }
                                else
                                {
                                    // Arc layout: radius, start and end angle in gon, converted
                                    // here to radians, then the centre as y and x.
                                    item.art = KREIS;     //Kreis
                                    item.dRiwiStart = CCommon.ConvGonToRad(item.dRiwiStart);
                                    item.dRiwiEnde = CCommon.ConvGonToRad(item.dRiwiEnde);
                                    item.pM.dHeight = double.NaN;

                                    item.p1.dEast = 0.0;
                                    item.p1.dNorth = 0.0;
                                    item.p2.dEast = 0.0;
                                    item.p2.dNorth = 0.0;
                                    item.p.dEast = 0.0;
                                    item.p.dNorth = 0.0;
                                    item.p.dHeight = 0.0;
                                    item.nr = 0;

                                }
                                // dWBrech π means no corner handling in DoUmformung, and dTStart
                                // and dTEnd start at 0 for every element read here.
                                item.dWBrech = Math.PI;
                                item.dTStart = 0.0;
                                item.dTEnd = 0.0;

                                this.element.Add(item);
                            }
                            else
                            {
                                return RETURNCODE.LINE_MISSMATCH;
                            }
                        }
                        return RETURNCODE.OK;
                    }
                    finally
                    {
                        sr.Close();
                    }
                }

                public List<CElementProfil> GetProfil()
                {
                    return this.element;
                }

                /// <summary>
                /// gibt die situative Abwicklung des Profils zurück
                /// </summary>
                /// <returns>Profilabwicklung</returns>
                public double GetUmfangGesamt()
                {
                    // Outline length: lines add their length, arcs add r times the angle span
                    // CCalc.AnpassungWinkel returns (the 2π factors cancel), and points add
                    // nothing.
                    double rUmfangGesamt = 0;

                    for (int i = 0; i < element.Count; i++)
                    {
                        switch (element[i].art)
                        {
                            case 0:
                                rUmfangGesamt += CCalc.Abstand2D(element[i].p1, element[i].p2);
                                break;
                            case 1:
                                rUmfangGesamt += ((2.0 * Math.PI) * element[i].dRadius * CCalc.AnpassungWinkel(element[i].dRiwiEnde - element[i].dRiwiStart) / (2.0 * Math.PI));
                                break;
                        }
                    }
                    return rUmfangGesamt;
                }

                /// <summary>
                /// berechnet das Element, auf dem die Abwicklung liegt.
                /// </summary>
                public int GetElementByAbwicklung(double abwicklung)
                {
                    double intAbwUmfangGesamt = 0;
                    int element;

                    for (element = 0; element < this.element.Count; element++)
                    {
                        switch (this.element[element].art)
                        {
                            case 0:
                                intAbwUmfangGesamt += CCalc.Abstand2D(this.element[element].p1, this.element[element].p2);
                                break;
                            case 1:
                                intAbwUmfangGesamt += ((2.0 * Math.PI) * this.element[element].dRadius * CCalc.AnpassungWinkel(this.element[element].dRiwiEnde - this.element[element].dRiwiStart) / (2.0 * Math.PI));
                                break;
                        }

                        if (intAbwUmfangGesamt >= abwicklung)
                            break;
                    }

                    if (element >= this.element.Count)
                        return -1;

                    return element;
                }

                public double GetLaengeElement(int lElement)
                {
                    // Length of one element, 0 for numbered points and unknown kinds.
                    switch (this.element[lElement].art)
                    {
                        case 0:
                            return CCalc.Abstand2D(this.element[lElement].p1, this.element[lElement].p2);
                        case 1:
                            return ((2.0 * Math.PI) * this.element[lElement].dRadius * CCalc.AnpassungWinkel(this.element[lElement].dRiwiEnde - this.element[lElement].dRiwiStart) / (2.0 * Math.PI));
                        case PROFILPUNKT:
                            return 0.0;
                        default:
                            return 0.0;
                    }
                }

                /// <summary>
                /// Projects (dy, dx) onto the outline and keeps the candidate with the smallest
                /// absolute signed distance. It returns the foot point, that distance as
                /// overprofile, the abwicklung wrapped into [0, circumference], the tangent
                /// direction and the element index. No candidate gives ABORT.
                /// </summary>
                public RETURNCODE DoUmformung(double dy, double dx,
                    ref double dProfilY, ref double dProfilX,
                    ref double ueber, ref double abwicklung, ref double t, ref int Element)
                {
                    CCommon.Coo3D vp = new CCommon.Coo3D();
                    CCommon.Coo3D lotHalbierende = new CCommon.Coo3D();
                    CCommon.Coo3D vpn = new CCommon.Coo3D();

                    vp.dEast = dy;
                    vp.dNorth = dx;
                    vp.dHeight = 0;
                    lotHalbierende.dEast = 0;
                    lotHalbierende.dNorth = 0;
                    lotHalbierende.dHeight = 0;
                    vpn.dEast = 0;
                    vpn.dNorth = 0;
                    vpn.dHeight = 0;

                    double uv = 0.0;
                    double vpKurzeAbwicklung = 0.0;
                    double dl = double.MaxValue;
                    double abwick = 0.0;
                    double tAufw = 0.0;
                    int cAnzLinien = 0;
                    int element;
                    double dWinkel = 0.0;
                    double umfanggesamt = 0.0;

                    for (element = 0; element < this.element.Count; element++)
                    {
                        if (this.element[element].art == GERADE)
                        {
                            // A line counts when the foot of the perpendicular lies between its
                            // end points, tested by both end distances not exceeding the line
                            // length.
                            if (CCalc.lotNach2D(this.element[element].p1, CCalc.Riwi(this.element[element].p1, this.element[element].p2), vp, ref lotHalbierende) == RETURNCODE.OK && CCalc.Abstand2D(this.element[element].p1, lotHalbierende) <= CCalc.Abstand2D(this.element[element].p1, this.element[element].p2) && CCalc.Abstand2D(this.element[element].p2, lotHalbierende) <= CCalc.Abstand2D(this.element[element].p1, this.element[element].p2))
                            {
                                uv = CCalc.Abstand2D(lotHalbierende, vp);

                                // The distance is negated when the point lies on the other side of
                                // the line, judged by the angle between the line's direction and
                                // the direction to the point exceeding π.
                                if (CCalc.AnpassungWinkel(CCalc.Riwi(this.element[element].p1, this.element[element].p2) - CCalc.Riwi(this.element[element].p1, vp)) > Math.PI)
                                {
                                    uv = -(uv);
                                }
                                // dl starts at double.MaxValue, so the first candidate always
                                // wins. The abwicklung is the length of all earlier elements plus
                                // the distance from p1 to the foot point.
                                if (Math.Abs(uv) < Math.Abs(dl))
                                {
                                    Element = element;
                                    abwick = vpKurzeAbwicklung + CCalc.Abstand2D(this.element[element].p1, lotHalbierende);
                                    vpn.dEast = lotHalbierende.dEast;
                                    vpn.dNorth = lotHalbierende.dNorth;
                                    dl = uv;
                                    tAufw = CCalc.Riwi(this.element[element].p1, this.element[element].p2);
                                    cAnzLinien++;
                                }
                            }
                            else if (this.element[element].dWBrech != Math.PI && CCalc.testeWinkel(this.element[element].dTStart, this.element[element].dTEnd, CCalc.Riwi(this.element[element].p2, vp)) == RETURNCODE.OK)
                            {
                                /* lotrechter Punkt liegt in Winkeleckenbreite */
                                uv = CCalc.Abstand2D(this.element[element].p2, vp);

                                // Corner case: the distance is to the line's end point p2, with
                                // the same sign rule, and the abwicklung is the end of the
                                // element.
                                if (CCalc.AnpassungWinkel(CCalc.Riwi(this.element[element].p1, this.element[element].p2) - CCalc.Riwi(this.element[element].p1, vp)) > Math.PI)
                                {
                                    uv = -uv;
                                }
                                if (Math.Abs(uv) < Math.Abs(dl))
                                {
                                    Element = element;
                                    abwick = vpKurzeAbwicklung + GetLaengeElement(element);  /* da kommt man ans Ende */
                                    vpn.dEast = lotHalbierende.dEast;
                                    vpn.dNorth = lotHalbierende.dNorth;
                                    dl = uv;
                                    tAufw = CCalc.Riwi(this.element[element].p1, this.element[element].p2);
                                    cAnzLinien++;
                                }
                            }
                        }
                        else if (this.element[element].art == KREIS)    // Kreis
                        {
                            // An arc counts when the direction from its centre to the point lies
                            // within the arc's angle range. The foot point is then on the circle
                            // along that direction.
                            if (CCalc.testeWinkel(this.element[element].dRiwiStart, this.element[element].dRiwiEnde, CCalc.Riwi(this.element[element].pM, vp)) == RETURNCODE.OK)
                            {
                                CCalc.polarAnhaengen2D(this.element[element].pM, CCalc.Riwi(this.element[element].pM, vp), this.element[element].dRadius, ref lotHalbierende);
                                // Positive outside the circle and negative inside. Example: radius
                                // 5 and a point 5.3 from the centre give 0.3.
                                uv = CCalc.Abstand2D(this.element[element].pM, vp) - this.element[element].dRadius;
                                if (Math.Abs(uv) < Math.Abs(dl))
                                {
                                    Element = element;
                                    dWinkel = CCalc.winkelDiff(this.element[element].dRiwiStart, CCalc.Riwi(this.element[element].pM, lotHalbierende));
                                    vpn.dEast = lotHalbierende.dEast;
                                    vpn.dNorth = lotHalbierende.dNorth;
                                    dl = uv;
                                    // The abwicklung adds r times the angle from the arc's start
                                    // to the foot point.
                                    abwick = vpKurzeAbwicklung + this.element[element].dRadius * dWinkel;
                                    // The arc's tangent is the radial direction turned by a
                                    // quarter turn.
                                    tAufw = CCalc.Riwi(this.element[element].pM, vp) + (Math.PI / 2.0);
                                    cAnzLinien++;
                                }
                            }
                            else if (this.element[element].dWBrech != Math.PI && CCalc.testeWinkel(this.element[element].dTStart, this.element[element].dTEnd, CCalc.Riwi(this.element[element].p2, vp)) == RETURNCODE.OK)
                            {
                                /* lotrechter Punkt liegt in Winkeleckenbreite */
                                CCalc.polarAnhaengen2D(this.element[element].pM, CCalc.Riwi(this.element[element].pM, vp), this.element[element].dRadius, ref lotHalbierende);
                                uv = CCalc.Abstand2D(this.element[element].pM, vp) - this.element[element].dRadius;
                                if (Math.Abs(uv) < Math.Abs(dl))
                                {
                                    Element = element;
                                    vpn.dEast = lotHalbierende.dEast;
                                    vpn.dNorth = lotHalbierende.dNorth;
                                    dl = uv;
                                    abwick = vpKurzeAbwicklung + GetLaengeElement(element);  /* da kommt man ans Ende */
                                    tAufw = CCalc.AnpassungWinkel(CCalc.Riwi(this.element[element].pM, vp) + (Math.PI / 2.0));
                                    cAnzLinien++;
                                }
                            }
                        }
                        // Every element, counted or not, advances the running length, so later
                        // abwicklungen stay correct.
                        vpKurzeAbwicklung += GetLaengeElement(element);
                    }
                    if (cAnzLinien == 0)
                    {
                        return RETURNCODE.ABORT;  /* Fehlermeldung */
                    }

                    dProfilY = vpn.dEast;
                    dProfilX = vpn.dNorth;
                    ueber = dl;
                    umfanggesamt = GetUmfangGesamt();

                    // Wraps the abwicklung into [0, circumference]. Example with circumference 30:
                    // -1 becomes 29.
                    while (abwick < 0.0)  /* Abwicklung positiv (auch wegen Profilmodifikationen und VERZUG) */
                        abwick += umfanggesamt;

                    while (abwick > umfanggesamt)
                        abwick -= umfanggesamt;

                    abwicklung = abwick;
                    t = CCalc.AnpassungWinkel(tAufw);
                    return RETURNCODE.OK;
                }

                /**
                 @fn umf2Punkte(double pay, double pax, double pey, double pex, double pny, double pnx, double* y, double* x, double* distalt)
                 @param pay Anfangspunkt der Linie.
                 @param pax Anfangspunkt der Linie.
                 @param pey Endpunkt der Linie.
                 @param pex Endpunkt der Linie.
                 @param pny Punkt, der transformiert wird.
                 @param pnx Punkt, der transformiert wird.
                 @param y Y-Koordinate in den Tunnelkoordinaten.
                 @param x X-Koordinate in den Tunnelkoordinaten.
                 @param distalt Länge der Linie.
                 @return false, falls die Linie die Länge 0 hat.
                 */
                public static bool umf2Punkte(double pay, double pax, double pey, double pex, double pny, double pnx,
                                        ref double y, ref double x, ref double distalt)
                {
                    double y0 = pey - pay;
                    double x0 = pex - pax;

                    y = double.NaN;
                    x = double.NaN;

                    distalt = Math.Sqrt(y0 * y0 + x0 * x0);
                    if (distalt == 0.0)
                        return false;

                    /* x: in Sollprofilachsenrichtung, 
                       y: lotrecht auf Sollprofilachse
                     */
                    double ny = -1.0 * y0 / distalt;
                    double nx = x0 / distalt;

                    y = ny * (pnx - pax) + nx * (pny - pay);
                    x = nx * (pnx - pax) - ny * (pny - pay);	/* wichtig für Radialversatz */

                    return true;
                }

                public RETURNCODE DoUmformung(double dy, double dx,
                    ref double dProfilY, ref double dProfilX,
                    ref double ueber, ref double abwicklung, ref double t)
                {
                    int element = -1;
                    return DoUmformung(dy, dx, ref dProfilY, ref dProfilX,
                        ref ueber, ref abwicklung, ref t, ref element);
                }

                public RETURNCODE BerechnePunkt(double profilabstand, CProfil.richtung richtung, ref double dy, ref double dz)
                {
                    // Ray without overprofile and without extra rotation.
                    return BerechnePunkt(profilabstand, richtung, 0.0, ref dy, ref dz);
                }

                /// <summary>
                /// Ray with overprofile but without extra rotation.
                /// </summary>
                public RETURNCODE BerechnePunkt(double profilabstand, CProfil.richtung richtung, double ueber, ref double dy, ref double dz)
                {
                    double profildrehung = 0.0;
                    return BerechnePunkt(profilabstand, richtung, profildrehung, ueber, ref dy, ref dz);
                }

                #region "funktionen, die teils nur mit polar-Funktion, teils mit Transformation arbeiten"
                /// <summary>
                /// Intersects a ray with the outline. The ray starts at the shared offsets, shifted
                /// by profilabstand across the search axis, and points in the chosen direction
                /// turned by profildrehung. Up to two hits are collected, each moved outward by the
                /// overprofile, and the one farthest in the search direction is returned. The
                /// profile elements themselves are not rotated.
                /// </summary>
                public RETURNCODE BerechnePunkt(double profilabstand, CProfil.richtung richtung,
                                          double profildrehung, double ueber,
                                          ref double dy, ref double dz)
                {
                    CCommon.Coo3D abrueck = new CCommon.Coo3D();
                    CCommon.Coo3D T = new CCommon.Coo3D();
                    CCommon.Coo3D P1 = new CCommon.Coo3D();
                    CCommon.Coo3D P2 = new CCommon.Coo3D();
                    CCommon.Coo3D S1 = new CCommon.Coo3D();
                    CCommon.Coo3D S2 = new CCommon.Coo3D();
                    CCommon.Coo3D[] tempCoo3D = new CCommon.Coo3D[2];
                    tempCoo3D[0] = new CCommon.Coo3D();
                    tempCoo3D[1] = new CCommon.Coo3D();
                    CCommon.Coo3D result = new CCommon.Coo3D();

                    // The start comes from the static offsets last written by
                    // CSollProfilverzeichnis.DoUmformung, so the result depends on which station
                    // was projected before.
                    abrueck.dEast = CProfil.dOffsetHorizontal;
                    abrueck.dNorth = CProfil.dOffsetVertikal;
                    abrueck.dHeight = 0.0;

                    int anzLinienGefunden = 0;
                    double lotRichtung;

                    // Directions in radians: OBEN 0, RECHTS π/2, UNDEN π, LINKS 3π/2, each plus
                    // profildrehung. OBEN and UNTEN shift the start along y, LINKS and RECHTS
                    // along z.
                    switch (richtung)
                    {
                        case CProfil.richtung.OBEN:
                            lotRichtung = 0.0 + profildrehung;
                            abrueck.dEast = abrueck.dEast + profilabstand;
                            break;
                        case CProfil.richtung.UNTEN:
                            lotRichtung = Math.PI + profildrehung;
                            abrueck.dEast = abrueck.dEast + profilabstand;
                            break;
                        case CProfil.richtung.LINKS:
                            lotRichtung = ((3.0 / 2.0) * Math.PI) + profildrehung;
                            abrueck.dNorth = abrueck.dNorth + profilabstand;
                            break;
                        case CProfil.richtung.RECHTS:
                            lotRichtung = (Math.PI / 2.0) + profildrehung;
                            abrueck.dNorth = abrueck.dNorth + profilabstand;
                            break;
                        default:
                            return RETURNCODE.ABORT;
                    }
                    /* Suche nach richtiger Gerade/Kreis, dort Punktangabe. */
                    for (int n = 0; n < element.Count; n++)
                    {
                        if (element[n].art == GERADE)
                        {
                            P1.dEast = element[n].p1.dEast;
                            P1.dNorth = element[n].p1.dNorth;
                            P2.dEast = element[n].p2.dEast;
                            P2.dNorth = element[n].p2.dNorth;
                            P1.dHeight = 0.0;
                            P2.dHeight = 0.0;
                            if (richtung == CProfil.richtung.OBEN || richtung == CProfil.richtung.UNTEN)
                            {
                                // For a vertical ray a line only counts when the start's y lies
                                // between the line's end y values; CCalc.geradeGerade then gives
                                // the crossing S1.
                                if (((abrueck.dEast >= P1.dEast) && (abrueck.dEast <= P2.dEast) || (abrueck.dEast >= P2.dEast) && (abrueck.dEast <= P1.dEast)) &&	/* y zwischen y0 und y1 */
                                 (CCalc.geradeGerade(abrueck, lotRichtung, 0.0, P1, CCalc.Riwi(P1, P2), 0.0, S1) == RETURNCODE.OK))
                                {
                                    // The hit moves by the overprofile along the line's direction
                                    // turned back by a quarter turn.
                                    CCalc.polarAnhaengen2D(S1, CCalc.Riwi(P1, P2) - (Math.PI / 2.0), ueber, ref tempCoo3D[anzLinienGefunden]);
                                    anzLinienGefunden += 1;
                                }
                            }
                            else if (((abrueck.dNorth >= P1.dNorth) && (abrueck.dNorth <= P2.dNorth) || (abrueck.dNorth >= P2.dNorth) && (abrueck.dNorth <= P1.dNorth)) && /* dy zwischen dy0 und dy1 */
                                     (CCalc.geradeGerade(abrueck, lotRichtung, 0.0, P1, CCalc.Riwi(P1, P2), 0.0, S1) == RETURNCODE.OK))
                            {
                                /* Lot innerhalb P0 und P1 */
                                CCalc.polarAnhaengen2D(S1, CCalc.Riwi(P1, P2) - (Math.PI / 2.0), ueber, ref tempCoo3D[anzLinienGefunden]);
                                anzLinienGefunden += 1;
                            }
                        }
                        else
                        {
                            T.dEast = element[n].pM.dEast;
                            T.dNorth = element[n].pM.dNorth;
                            T.dHeight = 0;
                            // A ray crossing a circle gives two points, S1 and S2. Each counts
                            // only if its direction from the centre lies within the arc's angle
                            // range, and each moves by the overprofile radially.
                            if (CCalc.kreisGerade(abrueck, lotRichtung, T, element[n].dRadius, S1, S2) == RETURNCODE.OK)
                            {
                                if (CCalc.testeWinkel(element[n].dRiwiStart, element[n].dRiwiEnde, CCalc.AnpassungWinkel(CCalc.Riwi(T, S1))) == RETURNCODE.OK)
                                {
                                    CCalc.polarAnhaengen2D(S1, CCalc.Riwi(T, S1), ueber, ref tempCoo3D[anzLinienGefunden]);
                                    anzLinienGefunden += 1;
                                }

                                // The check keeps S2 from being stored when S1 already filled the
                                // second slot.
                                if (anzLinienGefunden < 2 && CCalc.testeWinkel(element[n].dRiwiStart, element[n].dRiwiEnde, CCalc.AnpassungWinkel(CCalc.Riwi(T, S2))) == RETURNCODE.OK)
                                {
                                    double riwi = CCalc.Riwi(T, S2);

                                    CCalc.polarAnhaengen2D(S2, riwi, ueber, ref tempCoo3D[anzLinienGefunden]);
                                    anzLinienGefunden += 1;
                                }
                            }
                        }
                        /*Nur 2 Schnittpunkte sind zulässig*/
                        if (anzLinienGefunden == 2)
                        {
                            break;
                        }
                    }

                    if (anzLinienGefunden == 0)
                    {
                        return RETURNCODE.ABORT;
                    }
                    /* Bei 2 Schnittpunkten ist der richtige Schnittpunkt der Punkt, der in Richtung des Lots
                     * den größeren bzw. kleineren y- oder z-Wert hat.
                     */
                    if (anzLinienGefunden == 1)
                    {
                        result = tempCoo3D[0];
                    }
                    else
                    {
                        switch (richtung)
                        {
                            case CProfil.richtung.OBEN:
                                if (tempCoo3D[0].dNorth >= tempCoo3D[1].dNorth)
                                {
                                    result = tempCoo3D[0];
                                }
                                else
                                {
                                    result = tempCoo3D[1];
                                }
                                break;
                            case CProfil.richtung.UNTEN:
                                if (tempCoo3D[0].dNorth <= tempCoo3D[1].dNorth)
                                {
                                    result = tempCoo3D[0];
                                }
                                else
                                {
                                    result = tempCoo3D[1];
                                }
                                break;
                            case CProfil.richtung.LINKS:
                                if (tempCoo3D[0].dEast <= tempCoo3D[1].dEast)
                                {
                                    result = tempCoo3D[0];
                                }
                                else
                                {
                                    result = tempCoo3D[1];
                                }
                                break;
                            case CProfil.richtung.RECHTS:
                                if (tempCoo3D[0].dEast >= tempCoo3D[1].dEast)
                                {
                                    result = tempCoo3D[0];
                                }
                                else
                                {
                                    result = tempCoo3D[1];
                                }
                                break;
                        }
                    }
                    dy = result.dEast;
                    dz = result.dNorth;
                    return RETURNCODE.OK;
                }
                #endregion

                /// <summary>
                /// Point at an abwicklung along the outline, pushed out by ueber. The abwicklung is
                /// wrapped into [0, circumference). The element containing it is found, and the
                /// point is placed along a line and offset by a quarter turn, or on an arc at
                /// radius plus ueber.
                /// </summary>
                public RETURNCODE BerechnePunkt(double abwicklung, double ueber, ref double dy, ref double dx)
                {
                    double vpKurzeAbwicklung = 0.0;
                    double cSollUmfangGesamt = 0.0;
                    double vpDLange = 0.0;
                    CCommon.Coo3D lot = new CCommon.Coo3D();
                    CCommon.Coo3D St = new CCommon.Coo3D();

                    cSollUmfangGesamt = GetUmfangGesamt();
                    // Example with circumference 30: -5 becomes 25 and 30 becomes 0.
                    while (abwicklung < 0.0)
                    {
                        abwicklung += cSollUmfangGesamt;
                    }

                    while (abwicklung >= cSollUmfangGesamt)
                        abwicklung -= cSollUmfangGesamt;

                    for (int element = 0; element < this.element.Count; element++)
                    {
                        // Numbered points have length 0 and therefore never satisfy this test.
                        if ((vpKurzeAbwicklung + GetLaengeElement(element)) > abwicklung)
                        {
                            vpDLange = abwicklung - vpKurzeAbwicklung;

                            if (this.element[element].art == 0)   /* Gerade */
                            {
                                // From p1, step vpDLange along the line, then ueber along the
                                // line's direction turned back by a quarter turn.
                                CCalc.polarAnhaengen2D(this.element[element].p1, CCalc.Riwi(this.element[element].p1, this.element[element].p2), vpDLange, ref St);
                                CCalc.polarAnhaengen2D(St, CCalc.Riwi(this.element[element].p1, this.element[element].p2) - (Math.PI / 2.0), ueber, ref lot);
                            }
                            else    /* Kreis */
                            {
                                // The arc angle advances by vpDLange / r from the start. Example:
                                // radius 5 and 2.0 into the arc add 0.4 rad.
                                CCalc.polarAnhaengen2D(this.element[element].pM, this.element[element].dRiwiStart + (vpDLange / this.element[element].dRadius), this.element[element].dRadius + ueber, ref lot);
                            }

                            dy = lot.dEast;
                            dx = lot.dNorth;
                            return RETURNCODE.OK;
                        }
                        vpKurzeAbwicklung += GetLaengeElement(element);
                    }
                    // Reached only when the wrapped abwicklung lies beyond the summed element
                    // lengths.
                    return RETURNCODE.ABORT;

                }


                public RETURNCODE SuchePunkt(long nr, ref double dy, ref double dz)
                {
                    // The first point element with that number wins; no match gives ABORT and
                    // leaves dy and dz unchanged.
                    for (int n = 0; n < this.element.Count; n++)
                    {
                        if (this.element[n].art == PROFILPUNKT && this.element[n].nr == nr)
                        {
                            dy = this.element[n].p.dEast;
                            dz = this.element[n].p.dNorth;
                            return RETURNCODE.OK;
                        }
                    }
                    return RETURNCODE.ABORT;
                }
                #endregion

                #region "sub class"
                /// <summary>
                /// One element of a regular profile. art 0 uses p1 and p2, art 1 uses pM, dRadius
                /// and dRiwiStart/dRiwiEnde in radians, art 99 uses nr and p. dTStart, dTEnd and
                /// dWBrech drive the corner branches of DoUmformung.
                /// </summary>
                public class CElementProfil
                {
                    public int art;
                    public double dRadius;
                    public double dRiwiStart;
                    public double dRiwiEnde;
                    public long nr;
                    public double dTStart;
                    public double dTEnd;
                    public double dWBrech;
                    public CCommon.Coo3D pM = new CCommon.Coo3D();
                    public CCommon.Coo3D p1 = new CCommon.Coo3D();
                    public CCommon.Coo3D p2 = new CCommon.Coo3D();
                    public CCommon.Coo3D p = new CCommon.Coo3D();
                }
                #endregion
            }
            #endregion

            #region "sub class"

            /// <summary>
            /// One range of the directory: the profile applies from stationVon to stationBis, with
            /// a horizontal offset and a rotation in radians (zero when the file gave none).
            /// </summary>
            public class CElementProfilVerzeichnis
            {
                public long iCountElements;
                public double stationVon;
                public double stationBis;
                public double abrueckunghorizontal;
                public double abrueckungvertikal;
                public double drehwinkel;
                public string profilname = "";
                public CRegelprofil profil = new CRegelprofil();
            }
            #endregion

            /// <summary>
            /// Element kinds of the gon-based pdtelement helpers; Point elements are skipped by
            /// every calculation here.
            /// </summary>
            public enum ElementType
            {
                None = 0,
                Arc = 1,
                Line = 2,
                Point = 3
            }
            /// <summary>
            /// Element in gon-based helper form. An Arc uses radius, arcmid and
            /// angleStart/angleEnd, measured from +x toward +y; a Line uses its start and end. The
            /// remaining fields hold the results of clcProfileGetProfileData: rStation, the
            /// element's start on its own outline; rProfileStation and rProfileGapRadial, the
            /// station and signed gap of the nearest point on the other outline; rProfileTangent, a
            /// direction in gon.
            /// </summary>
            public struct pdtelement
            {
                public ElementType type;
                public double radius;
                public double arcmidY;
                public double arcmidX;
                public double angleStart;
                public double angleEnd;
                public double lineStartY;
                public double lineStartX;
                public double lineEndY;
                public double lineEndX;
                public double rStation;
                public bool bProfileCalc;
                public double rProfileGapRadial;
                public double rProfileStation;
                public double rProfileTangent;
                public double rMaxProfileStation;
                public double rRadEcc;
            }
            /// <summary>
            /// Sample point of splitIntoLines and splitIntoLinesByInterval: s is the distance along
            /// the outline, and z is set to 0 in both.
            /// </summary>
            public struct point3D
            {
                public double s;
                public double y;
                public double x;
                public double z;
            }
        }
        #endregion
    }
}
